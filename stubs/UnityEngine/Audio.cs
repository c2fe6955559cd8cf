// Stand-in for Unity's audio (AudioClip, AudioSource): nothing is heard; a source that starts playing writes one line to the host's output.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A sound asset. Without sound files, <c>Resources.Load&lt;AudioClip&gt;(path)</c> gives a blank clip
    /// named after the path's last part; a blank clip has no samples, so it lasts no time.
    /// </summary>
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }
    }

    /// <summary>
    /// Plays a clip: writes "[audio] name" ("[audio] name (loop)" when looping; "[music] name" at
    /// priority 0, Unity's advice for music tracks) to the host's output. A blank clip played once is over at once; a looping one plays
    /// until it is stopped, and a paused source is not playing.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private bool m_Loop;
        [SerializeField]
        private int m_Priority = 128;
        [NonSerialized]
        private bool m_Playing;
        [NonSerialized]
        private bool m_Paused;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        /// <summary>0 is the most important, 256 the least; 128 by default.</summary>
        public int priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public bool isPlaying => m_Playing && !m_Paused && m_Loop;

        public void Play()
        {
            m_Paused = false;
            m_Playing = m_Clip != null;
            if (m_Playing) Write(m_Clip, m_Loop);
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (m_Playing) m_Paused = true;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        /// <summary>Plays a clip once on top of whatever the source plays; the source's own state is unchanged.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) Write(clip, false);
        }

        private void Write(AudioClip played, bool looping)
        {
            if (m_Priority == 0) Host.Output("[music] " + played.name);
            else Host.Output("[audio] " + played.name + (looping ? " (loop)" : string.Empty));
        }
    }
}
