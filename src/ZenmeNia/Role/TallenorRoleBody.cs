namespace ZenmeNia
{
    using System;
    using System.Collections.Generic;
    using Game;
    using UnityEngine;

    /// <summary>
    /// The role's model: its bones and body renderers by name (the Game enum names), and the
    /// dress renderers that join and leave it.
    /// </summary>
    public class TallenorRoleBody : MonoBehaviour, ITallenorRoleBodyProvider
    {
        [SerializeField] private List<Transform> m_Bones = new List<Transform>();
        [SerializeField] private List<SkinnedMeshRenderer> m_Renderers = new List<SkinnedMeshRenderer>();

        /// <summary>A dress renderer joined (true) or left (false) the body.</summary>
        public event Action<SkinnedMeshRenderer, bool> OnRendererChanged;

        /// <summary>Makes a bone and a renderer, each its own child, per name.</summary>
        internal void Init(List<string> boneNames, List<string> rendererNames)
        {
            foreach (string boneName in boneNames)
            {
                m_Bones.Add(CreateChild(boneName).transform);
            }
            foreach (string rendererName in rendererNames)
            {
                m_Renderers.Add(CreateChild(rendererName).AddComponent<SkinnedMeshRenderer>());
            }
        }

        public Transform GetBone(TallenorRoleBoneID boneId)
        {
            return GetBone(boneId.ToString());
        }

        public SkinnedMeshRenderer GetRenderer(TallenorRoleRendererID rendererId)
        {
            return GetRenderer(rendererId.ToString());
        }

        public Transform GetBone(string boneName)
        {
            return m_Bones.Find(bone => bone.name == boneName);
        }

        public SkinnedMeshRenderer GetRenderer(string rendererName)
        {
            return m_Renderers.Find(bodyRenderer => bodyRenderer.name == rendererName);
        }

        internal void ChangeRenderer(SkinnedMeshRenderer dressRenderer, bool joined)
        {
            if (OnRendererChanged != null)
            {
                OnRendererChanged(dressRenderer, joined);
            }
        }

        private GameObject CreateChild(string childName)
        {
            GameObject child = new GameObject(childName);
            child.transform.SetParent(transform, false);
            return child;
        }
    }
}
