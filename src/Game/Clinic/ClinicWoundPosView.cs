/*
 * Attaches this wound marker to a named bone once RootBone is set. It retries each Update until
 * FindNode returns a bone, then parents to it with pos and rotate as local offsets.
 */
using UnityEngine;
using TabTale;

namespace Game.Clinic
{
    public class ClinicWoundPosView : MonoBehaviour
    {
        public ClinicWoundId WoundId;
        public string BoneName;
        public Vector3 pos;
        public Vector3 rotate;

        GameObject ObjParent;
        public Transform RootBone;
        Renderer _renderer;
        public Renderer Renderer
        {
            get
            {
                // The renderer is looked up lazily on first access and cached.
                if (_renderer == null) {
                    _renderer = GetComponent<Renderer>();
                }
                return _renderer;
            }

        }

        void Update()
        {
            // ObjParent set means attachment is done. Without a RootBone there is nothing to
            // search.
            if (ObjParent != null || RootBone == null)
                return;
            var bone = RootBone.FindNode(BoneName, true);
            if (bone == null)
                return;
            ObjParent = bone.gameObject;
            transform.SetParent(bone);
            transform.localPosition = pos;
            transform.localEulerAngles = rotate;
        }

    }
}
