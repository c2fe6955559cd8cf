// Stand-in for Unity's animation clips and events, and the legacy Animation component: a clip's time advances with game time and its events fire by method name.
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }

        public float time { get; set; }

        public string stringParameter { get; set; }

        public int intParameter { get; set; }

        public float floatParameter { get; set; }
    }

    /// <summary>A clip is its length and its events; a blank clip lasts one second.</summary>
    public class AnimationClip : Object
    {
        internal const float DefaultLength = 1f;

        [SerializeField]
        internal float m_Length = DefaultLength;
        [SerializeField]
        private AnimationEvent[] m_Events = new AnimationEvent[0];

        public float length => m_Length;

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = (value ?? new AnimationEvent[0]).OrderBy(e => e.time).ToArray(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            events = m_Events.Append(evt).ToArray();
        }

        /// <summary>
        /// Sends the events whose time lies in [from, to) (and at to itself when the clip ends there)
        /// to every MonoBehaviour of the object that has a method of that name, as SendMessage does.
        /// </summary>
        internal void SendEvents(GameObject target, float from, float to, bool includeEnd)
        {
            foreach (AnimationEvent e in m_Events)
            {
                if (e.time < from || e.time > to || (e.time == to && !includeEnd)) continue;
                foreach (MonoBehaviour receiver in target.GetComponents<MonoBehaviour>())
                {
                    System.Reflection.MethodInfo method = Engine.FindMessage(receiver.GetType(), e.functionName);
                    if (method == null || receiver.m_Destroyed) continue;
                    System.Type parameter = method.GetParameters().FirstOrDefault()?.ParameterType;
                    object argument = parameter == typeof(string) ? e.stringParameter
                        : parameter == typeof(int) ? e.intParameter
                        : parameter == typeof(float) ? e.floatParameter
                        : (object)e;
                    Engine.Send(receiver, e.functionName, argument);
                }
            }
        }
    }

    /// <summary>The legacy Animation component: plays one clip at a time, once; any clip name it lacks plays a blank clip.</summary>
    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;

        private AnimationClip m_Playing;
        private float m_Time;

        public bool isPlaying => m_Playing != null;

        public bool Play()
        {
            if (clip == null) return false;
            Begin(clip);
            return true;
        }

        public bool Play(string animation)
        {
            Begin(clip != null && clip.name == animation ? clip : new AnimationClip { name = animation });
            return true;
        }

        public void Stop()
        {
            m_Playing = null;
        }

        private void Begin(AnimationClip played)
        {
            m_Playing = played;
            m_Time = 0f;
        }

        private void Update()
        {
            if (m_Playing == null) return;
            float from = m_Time;
            m_Time += Time.deltaTime;
            AnimationClip playing = m_Playing;
            bool ended = m_Time >= playing.length;
            if (ended) m_Time = playing.length;
            playing.SendEvents(gameObject, from, m_Time, ended);
            if (ended && m_Playing == playing) m_Playing = null;
        }
    }
}
