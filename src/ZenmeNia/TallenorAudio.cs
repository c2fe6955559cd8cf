namespace ZenmeNia
{
    using System.Collections.Generic;
    using Game;
    using UnityEngine;

    /// <summary>
    /// Sounds, background music and the player's sound switch. Clips load from Resources at
    /// "audio/" + name (a name such as "contest/judge_popup" loads "audio/contest/judge_popup").
    /// Music and sounds play on one persistent object; PlayOnTarget plays on the target's own
    /// AudioSource, so it stops with the target.
    /// </summary>
    public static class TallenorAudio
    {
        private const string AudioFolder = "audio/";
        private const string IsOnKey = "TallenorAudioIsOn";

        private static ITallenorAudioData s_AudioData;

        private static GameObject s_Root;
        private static AudioSource s_SoundSource;
        private static AudioSource s_MusicSource;
        /// <summary>Sources that can be paused or switched off: music, looping sounds and target sources.</summary>
        private static readonly List<AudioSource> s_Sources = new List<AudioSource>();
        /// <summary>Sources paused by PauseAll(true), resumed by PauseAll(false).</summary>
        private static readonly List<AudioSource> s_PausedSources = new List<AudioSource>();
        private static string s_MusicName;
        private static bool s_MusicPaused;

        #region Property
        /// <summary>
        /// The player's sound switch, saved in PlayerPrefs; on by default. Switching off stops every
        /// sound and the music; switching on starts the current music again.
        /// </summary>
        public static bool IsOn
        {
            get { return PlayerPrefs.GetInt(IsOnKey, 1) != 0; }
            set
            {
                if (value == IsOn)
                {
                    return;
                }
                PlayerPrefs.SetInt(IsOnKey, value ? 1 : 0);
                PlayerPrefs.Save();
                InitRoot();
                if (value)
                {
                    if (s_MusicName != null && !s_MusicPaused)
                    {
                        s_MusicSource.Play();
                    }
                }
                else
                {
                    s_PausedSources.Clear();
                    foreach (AudioSource source in LiveSources())
                    {
                        source.Stop();
                    }
                }
            }
        }
        #endregion

        #region Public Function
        /// <summary>
        /// Called once by the start module; the data fills its id table here.
        /// </summary>
        public static void Init(ITallenorAudioData data)
        {
            s_AudioData = data;
            s_AudioData.InitAudioDatas();
        }

        /// <summary>
        /// Plays the name the audio data gives the id; None, or an id without a name, plays nothing.
        /// </summary>
        public static void PlaySound(TallenorAudioID audioId)
        {
            if (audioId == TallenorAudioID.None || s_AudioData == null)
            {
                return;
            }
            string audioName = s_AudioData.GetAudioName(audioId);
            if (!string.IsNullOrEmpty(audioName))
            {
                PlaySound(audioName);
            }
        }

        /// <summary>
        /// A sound once, overlapping others; a looping sound goes on until the switch is turned off
        /// (PauseAll pauses it too).
        /// </summary>
        public static void PlaySound(string name, bool loop = false)
        {
            AudioClip clip = IsOn ? LoadClip(name) : null;
            if (clip == null)
            {
                return;
            }
            InitRoot();
            if (!loop)
            {
                s_SoundSource.PlayOneShot(clip);
                return;
            }
            AudioSource source = null;
            foreach (AudioSource free in s_Root.GetComponents<AudioSource>())
            {
                if (free != s_SoundSource && free != s_MusicSource && !free.isPlaying && !s_PausedSources.Contains(free))
                {
                    source = free;
                    break;
                }
            }
            if (source == null)
            {
                source = s_Root.AddComponent<AudioSource>();
            }
            Play(source, clip, true);
        }

        /// <summary>
        /// Plays on the target's AudioSource (added if missing), replacing what it played; the sound
        /// ends when StopOnTarget is called or the target is destroyed.
        /// </summary>
        public static void PlayOnTarget(GameObject target, string name, bool loop = false)
        {
            if (target == null)
            {
                return;
            }
            AudioClip clip = IsOn ? LoadClip(name) : null;
            if (clip == null)
            {
                return;
            }
            InitRoot();
            AudioSource source = target.GetComponent<AudioSource>();
            if (source == null)
            {
                source = target.AddComponent<AudioSource>();
            }
            Play(source, clip, loop);
        }

        public static void StopOnTarget(GameObject target)
        {
            if (target == null)
            {
                return;
            }
            AudioSource source = target.GetComponent<AudioSource>();
            if (source != null)
            {
                source.Stop();
            }
        }

        /// <summary>
        /// Loops the track; the track already playing goes on without restarting. While the music
        /// is paused, or the switch is off, the track waits to start.
        /// </summary>
        public static void PlayBgMusic(string name)
        {
            InitRoot();
            if (s_MusicName == name && (s_MusicSource.isPlaying || s_MusicPaused))
            {
                return;
            }
            s_MusicName = name;
            s_MusicSource.Stop();
            s_MusicSource.clip = LoadClip(name);
            if (!s_MusicPaused && IsOn)
            {
                s_MusicSource.Play();
            }
        }

        public static void StopBgMusic()
        {
            InitRoot();
            s_MusicName = null;
            s_MusicSource.Stop();
        }

        /// <summary>
        /// Pausing holds the music, and any track asked for meanwhile, until it is resumed.
        /// </summary>
        public static void PauseBgMusic(bool pause)
        {
            InitRoot();
            s_MusicPaused = pause;
            if (pause)
            {
                s_MusicSource.Pause();
            }
            else if (s_MusicName != null && IsOn)
            {
                s_MusicSource.UnPause();
                if (!s_MusicSource.isPlaying)
                {
                    s_MusicSource.Play();
                }
            }
        }

        /// <summary>
        /// True pauses every playing sound and the music; false resumes those, except music paused
        /// by PauseBgMusic meanwhile. Sounds played while paused are heard.
        /// </summary>
        public static void PauseAll(bool pause)
        {
            InitRoot();
            if (pause)
            {
                foreach (AudioSource source in LiveSources())
                {
                    if (source.isPlaying)
                    {
                        source.Pause();
                        s_PausedSources.Add(source);
                    }
                }
                return;
            }
            foreach (AudioSource source in s_PausedSources)
            {
                if (source != null && !(source == s_MusicSource && s_MusicPaused))
                {
                    source.UnPause();
                }
            }
            s_PausedSources.Clear();
        }
        #endregion

        #region Private Function
        /// <summary>
        /// Creates the persistent audio object, again after it was destroyed (then nothing from
        /// before plays any more, and the music is forgotten).
        /// </summary>
        private static void InitRoot()
        {
            if (s_Root != null)
            {
                return;
            }
            s_Root = new GameObject("TallenorAudio");
            Object.DontDestroyOnLoad(s_Root);
            s_SoundSource = s_Root.AddComponent<AudioSource>();
            s_MusicSource = s_Root.AddComponent<AudioSource>();
            s_MusicSource.loop = true;
            // Unity's advice for music tracks; the stand-in logs such a source as music.
            s_MusicSource.priority = 0;
            s_Sources.Clear();
            s_Sources.Add(s_MusicSource);
            s_PausedSources.Clear();
            s_MusicName = null;
            s_MusicPaused = false;
        }

        private static AudioClip LoadClip(string name)
        {
            return string.IsNullOrEmpty(name) ? null : Resources.Load<AudioClip>(AudioFolder + name);
        }

        private static void Play(AudioSource source, AudioClip clip, bool loop)
        {
            source.clip = clip;
            source.loop = loop;
            source.Play();
            s_PausedSources.Remove(source);
            if (!s_Sources.Contains(source))
            {
                s_Sources.Add(source);
            }
        }

        /// <summary>
        /// The sources not yet destroyed; destroyed ones are dropped from the list.
        /// </summary>
        private static List<AudioSource> LiveSources()
        {
            s_Sources.RemoveAll(source => source == null);
            return new List<AudioSource>(s_Sources);
        }
        #endregion
    }
}
