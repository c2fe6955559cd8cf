// Stand-in for Cinemachine: virtual cameras by priority, and a brain that moves its camera to the active one, blending on the engine loop.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>How the brain moves from one virtual camera to the next, over m_Time seconds.</summary>
    public struct CinemachineBlendDefinition
    {
        public enum Style
        {
            EaseInOut,
        }

        public Style m_Style;
        public float m_Time;

        public CinemachineBlendDefinition(Style style, float time)
        {
            m_Style = style;
            m_Time = time;
        }
    }

    public struct LensSettings
    {
        /// <summary>Vertical field of view in degrees.</summary>
        public float FieldOfView;

        /// <summary>Width over height of the output: the screen's, as a full-screen camera has.</summary>
        public float Aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;
    }

    /// <summary>A shot for the brain: among the enabled ones on active objects, the highest priority is live.</summary>
    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        [SerializeField]
        private int m_Priority = 10;

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f };
    }

    /// <summary>
    /// On the camera it drives. Each LateUpdate the live virtual camera becomes active and the
    /// camera takes its position, rotation and lens field of view. When the active one changes,
    /// the camera blends from where it was to the new one over m_DefaultBlend's time, eased in and
    /// out; the first camera is taken at once.
    /// </summary>
    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);

        private CinemachineVirtualCameraBase m_Active;
        private bool m_Blending;
        private float m_BlendElapsed;
        private float m_BlendTime;
        private Vector3 m_FromPosition;
        private Quaternion m_FromRotation;
        private float m_FromFieldOfView;

        public Camera OutputCamera => GetComponent<Camera>();

        public CinemachineVirtualCameraBase ActiveVirtualCamera => m_Active;

        public bool IsBlending => m_Blending;

        private static CinemachineVirtualCameraBase Live()
        {
            return Engine.s_Behaviours.OfType<CinemachineVirtualCameraBase>()
                .Where(c => c.isActiveAndEnabled).OrderByDescending(c => c.Priority).FirstOrDefault();
        }

        private void LateUpdate()
        {
            Camera output = OutputCamera;
            if (output == null) return;
            CinemachineVirtualCameraBase live = Live();
            if (live != m_Active)
            {
                m_Blending = m_Active != null && live != null && m_DefaultBlend.m_Time > 0f;
                m_BlendElapsed = 0f;
                m_BlendTime = m_DefaultBlend.m_Time;
                m_FromPosition = output.transform.position;
                m_FromRotation = output.transform.rotation;
                m_FromFieldOfView = output.fieldOfView;
                m_Active = live;
            }
            else if (m_Blending)
            {
                m_BlendElapsed += Time.deltaTime;
                m_Blending = m_BlendElapsed < m_BlendTime;
            }
            if (m_Active == null) return;
            Transform shot = m_Active.transform;
            float fieldOfView = m_Active is CinemachineVirtualCamera lensCamera ? lensCamera.m_Lens.FieldOfView : m_FromFieldOfView;
            if (!m_Blending)
            {
                output.transform.SetPositionAndRotation(shot.position, shot.rotation);
                output.fieldOfView = fieldOfView;
                return;
            }
            float t = m_BlendElapsed / m_BlendTime;
            t = t * t * (3f - 2f * t);
            output.transform.SetPositionAndRotation(Vector3.Lerp(m_FromPosition, shot.position, t), Quaternion.Lerp(m_FromRotation, shot.rotation, t));
            output.fieldOfView = Mathf.Lerp(m_FromFieldOfView, fieldOfView, t);
        }
    }
}
