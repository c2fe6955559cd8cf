using UnityEngine;

namespace Game.Misc
{
    /// <summary>
    /// Moves its object, a camera rig, along the rig's own axes as they were at Init: X right, Y up,
    /// Z forward. Positions are offsets from where the rig stood at Init; every move keeps them
    /// inside XRange, the Y range and ZRange, each from its x (least) to its y (greatest).
    /// </summary>
    public class ObjectViewportMovement : MonoBehaviour
    {
        [SerializeField]
        private Vector2 _xRange = new Vector2(-1f, 1f);
        [SerializeField]
        private Vector2 _yRange = new Vector2(-1f, 1f);
        [SerializeField]
        private Vector2 _zRange = new Vector2(-1f, 1f);

        private Vector3 _origin;
        private Quaternion _axes = Quaternion.identity;

        /// <summary>Horizontal and vertical field of view of the camera on the rig, in degrees.</summary>
        public Vector2 FieldOfView { get; set; }

        public Vector2 XRange
        {
            get { return _xRange; }
            set { _xRange = value; }
        }

        public Vector2 ZRange
        {
            get { return _zRange; }
            set { _zRange = value; }
        }

        /// <summary>Takes the rig's pose as the origin and axes of the ranges, and keeps it inside them.</summary>
        public void Init()
        {
            _origin = transform.position;
            _axes = transform.rotation;
            MoveBy(Vector3.zero);
        }

        public void MoveX(float distance)
        {
            MoveBy(new Vector3(distance, 0f, 0f));
        }

        public void MoveY(float distance)
        {
            MoveBy(new Vector3(0f, distance, 0f));
        }

        public void MoveZ(float distance)
        {
            MoveBy(new Vector3(0f, 0f, distance));
        }

        private void MoveBy(Vector3 delta)
        {
            Vector3 offset = Quaternion.Inverse(_axes) * (transform.position - _origin) + delta;
            offset = new Vector3(Mathf.Clamp(offset.x, _xRange.x, _xRange.y), Mathf.Clamp(offset.y, _yRange.x, _yRange.y), Mathf.Clamp(offset.z, _zRange.x, _zRange.y));
            transform.position = _origin + _axes * offset;
        }
    }
}
