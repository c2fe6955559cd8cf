namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>
    /// The role's shadow, a child of the role: it follows the role over the ground and stays at a
    /// set height however the role moves up or down.
    /// </summary>
    public class TallenorRoleShadow : MonoBehaviour
    {
        [SerializeField] private float m_FreezeY = 0.01f;

        /// <summary>From now on the shadow follows the role at height y.</summary>
        public void EnableFollowFreezeY(float y)
        {
            m_FreezeY = y;
        }

        private void LateUpdate()
        {
            Vector3 position = transform.position;
            position.y = m_FreezeY;
            transform.position = position;
        }
    }
}
