namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>
    /// A role: on its root object, with its model (bones, body renderers, Animator and the dress
    /// it wears) and its shadow as children.
    /// </summary>
    public class TallenorRoleEntity : MonoBehaviour
    {
        [SerializeField] private TallenorRoleBody m_Body;
        [SerializeField] private TallenorRoleDress m_Dress;
        [SerializeField] private TallenorRoleAnimation m_Animation;
        [SerializeField] private TallenorRoleShadow m_Shadow;
        [SerializeField] private bool m_UnloadOnDestroy;

        public TallenorRoleBody Body => m_Body;

        public TallenorRoleDress Dress => m_Dress;

        public TallenorRoleAnimation Animation => m_Animation;

        public TallenorRoleShadow Shadow => m_Shadow;

        /// <summary>Builds the role of the config under parent, wearing the config's dress.</summary>
        internal static TallenorRoleEntity Create(TallenorRoleConfigData config, string name, Transform parent, bool unloadOnDestroy)
        {
            GameObject root = new GameObject(name);
            TallenorLoad.SetParent(root.transform, parent, TallenorLoad.TransStayOption.Non);
            GameObject model = new GameObject("model");
            model.transform.SetParent(root.transform, false);
            GameObject shadow = new GameObject("shadow");
            shadow.transform.SetParent(root.transform, false);

            TallenorRoleEntity role = root.AddComponent<TallenorRoleEntity>();
            role.m_UnloadOnDestroy = unloadOnDestroy;
            role.m_Body = model.AddComponent<TallenorRoleBody>();
            role.m_Body.Init(config.Bones, config.Renderers);
            role.m_Shadow = shadow.AddComponent<TallenorRoleShadow>();
            role.m_Animation = root.AddComponent<TallenorRoleAnimation>();
            role.m_Animation.Init(model.AddComponent<Animator>());
            role.m_Dress = root.AddComponent<TallenorRoleDress>();
            role.m_Dress.Init(role.m_Body);
            role.m_Dress.AddDressItem(config.Dress);
            return role;
        }

        /// <summary>Puts the role at the parent's origin.</summary>
        public void SetParent(Transform parent)
        {
            TallenorLoad.SetParent(this, parent, TallenorLoad.TransStayOption.Non);
        }

        /// <summary>Plays the state of the motion, a CCRoleMotion, on the role's Animator.</summary>
        public void PlayAction(string motion)
        {
            m_Animation.animator.Play(motion);
        }

        private void OnDestroy()
        {
            if (m_UnloadOnDestroy)
            {
                Resources.UnloadUnusedAssets();
            }
        }
    }
}
