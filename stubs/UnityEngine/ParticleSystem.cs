// Stand-in for Unity's ParticleSystem: nothing is drawn; it plays from when it is made (play on awake) and is alive for its duration.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>Unity's default duration of a particle system, in seconds.</summary>
        private const float Duration = 5f;

        private float m_PlayedAt = Time.time;
        private bool m_Playing = true;
        private Mesh m_ShapeMesh;

        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public Mesh mesh
            {
                get { return m_System.m_ShapeMesh; }
                set { m_System.m_ShapeMesh = value; }
            }
        }

        public ShapeModule shape => new ShapeModule(this);

        public void Play()
        {
            m_Playing = true;
            m_PlayedAt = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public bool IsAlive()
        {
            return m_Playing && Time.time < m_PlayedAt + Duration;
        }
    }
}
