using UnityEngine;

namespace ZenmeNia
{
    /// <summary>A transform's position, rotation and scale, captured to be applied later (to it or to another).</summary>
    public class TallenorTransformInfo
    {
        private readonly bool _isLocal;
        private readonly Quaternion _rotation;
        private readonly Vector3 _scale;

        /// <summary>Local values when isLocal is set, else world position and rotation; the scale is always local.</summary>
        public TallenorTransformInfo(Transform transform, bool isLocal = true)
        {
            _isLocal = isLocal;
            Position = isLocal ? transform.localPosition : transform.position;
            _rotation = isLocal ? transform.localRotation : transform.rotation;
            _scale = transform.localScale;
        }

        /// <summary>Local or world, as captured.</summary>
        public Vector3 Position { get; private set; }

        public void ApplyToTransform(Transform transform)
        {
            if (_isLocal)
            {
                transform.localPosition = Position;
                transform.localRotation = _rotation;
            }
            else
            {
                transform.position = Position;
                transform.rotation = _rotation;
            }
            transform.localScale = _scale;
        }
    }
}
