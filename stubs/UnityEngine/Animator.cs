// Stand-in for Unity's Animator and its controllers: states per layer, parameters, clip time advancing with game time, clip events and state machine behaviours.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int m_ShortNameHash;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, float length)
        {
            this.fullPathHash = fullPathHash;
            m_ShortNameHash = shortNameHash;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public int fullPathHash { get; }

        /// <summary>Time in the state in clip lengths: past 1 once the clip has played through (looped or held).</summary>
        public float normalizedTime { get; }

        /// <summary>The state's duration in seconds: its clip's length at the state's speed.</summary>
        public float length { get; }

        /// <summary>True for the state's name or its "Layer.state" path.</summary>
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == fullPathHash || hash == m_ShortNameHash;
        }
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip)
        {
            this.clip = clip;
        }

        public AnimationClip clip { get; }
    }

    /// <summary>Attached to controller states by type name (a state's "behaviours"); each Animator gets its own instances.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
        }

        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
        }
    }

    /// <summary>A layer of a controller file: its states, the first of them the default.</summary>
    internal sealed class AnimatorLayerData
    {
        public string name = "Base Layer";
        public List<AnimatorStateData> states = new List<AnimatorStateData>();
    }

    /// <summary>
    /// A state of a controller file: the clip it plays (named like the state unless "clip" says otherwise), that clip's
    /// length and events, the state's speed and looping. A non-looping state at its end goes to the first transition
    /// whose parameter is set ("when": a bool, or an int not 0), else to "next", else it holds.
    /// "behaviours" names the StateMachineBehaviour types on the state.
    /// </summary>
    internal sealed class AnimatorStateData
    {
        public string name;
        public string clip;
        public float length = AnimationClip.DefaultLength;
        public float speed = 1f;
        public bool loop;
        public AnimationEvent[] events = new AnimationEvent[0];
        public string next;
        public AnimatorTransitionData[] transitions = new AnimatorTransitionData[0];
        public string[] behaviours = new string[0];
    }

    internal sealed class AnimatorTransitionData
    {
        public string to;
        public string when;
    }

    /// <summary>
    /// A controller described by a file under Resources (its "m_Layers"), or a blank placeholder: one "Base Layer" with no
    /// default state, where any state name is a state playing a blank clip of that name.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        [SerializeField]
        private List<AnimatorLayerData> m_Layers;

        private readonly AnimatorLayerData m_BlankLayer = new AnimatorLayerData();
        private readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();

        public virtual AnimationClip[] animationClips => Layers.SelectMany(l => l.states).Select(ClipOf).Distinct().ToArray();

        internal virtual IList<AnimatorLayerData> Layers => m_Layers ?? new List<AnimatorLayerData> { m_BlankLayer };

        internal virtual AnimatorStateData DefaultState(int layer)
        {
            return m_Layers?[layer].states.FirstOrDefault();
        }

        /// <summary>The state of that name on the layer; on a blank placeholder it is made on first use.</summary>
        internal virtual AnimatorStateData FindState(int layer, string name)
        {
            AnimatorStateData state = Layers[layer].states.FirstOrDefault(s => s.name == name);
            if (state == null && m_Layers == null)
            {
                state = new AnimatorStateData { name = name };
                m_BlankLayer.states.Add(state);
            }
            return state;
        }

        internal virtual AnimationClip ClipOf(AnimatorStateData state)
        {
            string clipName = state.clip ?? state.name;
            if (!m_Clips.TryGetValue(clipName, out AnimationClip clip))
            {
                m_Clips[clipName] = clip = new AnimationClip { name = clipName, m_Length = state.length, events = state.events };
            }
            return clip;
        }
    }

    /// <summary>Plays its controller's states with some clips replaced, by the original clip's name.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly RuntimeAnimatorController m_Controller;
        private readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            m_Controller = controller;
        }

        public AnimationClip this[string name]
        {
            set { m_Overrides[name] = value; }
        }

        public override AnimationClip[] animationClips => m_Controller.animationClips.Select(Override).ToArray();

        internal override IList<AnimatorLayerData> Layers => m_Controller.Layers;

        internal override AnimatorStateData DefaultState(int layer) => m_Controller.DefaultState(layer);

        internal override AnimatorStateData FindState(int layer, string name) => m_Controller.FindState(layer, name);

        internal override AnimationClip ClipOf(AnimatorStateData state) => Override(m_Controller.ClipOf(state));

        private AnimationClip Override(AnimationClip clip)
        {
            return m_Overrides.TryGetValue(clip.name, out AnimationClip replacement) && replacement != null ? replacement : clip;
        }
    }

    /// <summary>
    /// Plays its controller's states, one per layer. Each frame, while enabled and active, the state's time advances by the
    /// scaled frame time times speed; the clip's events fire as that time passes them; at the end the state moves on
    /// (see the controller file's states). Play, CrossFade and a controller change take effect at once; the new state's
    /// behaviours hear OnStateEnter at its first update, the old state's OnStateExit when it is left.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        private RuntimeAnimatorController m_Bound;
        private LayerPlayback[] m_Playbacks = new LayerPlayback[0];
        private readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();
        private readonly List<KeyValuePair<AnimatorStateData, StateMachineBehaviour>> m_Behaviours = new List<KeyValuePair<AnimatorStateData, StateMachineBehaviour>>();

        private sealed class LayerPlayback
        {
            public AnimatorLayerData Layer;
            public AnimatorStateData State;
            public float Time;
            public bool Entered;
        }

        public float speed { get; set; } = 1f;

        /// <summary>Setting it starts over: parameters cleared, each layer at its default state.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                Rebind();
            }
        }

        /// <summary>A hash of a state name or "Layer.state" path; the name is kept, so a blank placeholder can play a state by its hash.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            s_Names[(int)hash] = name;
            return (int)hash;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            GoTo(stateName, layer, normalizedTime, false);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            GoTo(NameOf(stateNameHash), layer, normalizedTime, false);
        }

        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            GoTo(stateName, layer, fixedTime, true);
        }

        /// <summary>Nothing is blended here: the state is played at once, from the offset.</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateName, layer, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Bind();
            return m_Playbacks[layerIndex].State == null ? default(AnimatorStateInfo) : Info(m_Playbacks[layerIndex]);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            Bind();
            AnimatorStateData state = m_Playbacks[layerIndex].State;
            return state == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(m_Controller.ClipOf(state)) };
        }

        public void SetBool(string name, bool value)
        {
            m_Parameters[name] = value ? 1f : 0f;
        }

        public void SetInteger(string name, int value)
        {
            m_Parameters[name] = value;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            Bind();
            return m_Behaviours.Select(b => b.Value).OfType<T>().ToArray();
        }

        private void Bind()
        {
            if (!ReferenceEquals(m_Bound, m_Controller)) Rebind();
        }

        private void Rebind()
        {
            m_Bound = m_Controller;
            m_Parameters.Clear();
            m_Behaviours.Clear();
            IList<AnimatorLayerData> layers = m_Controller == null ? new AnimatorLayerData[0] : m_Controller.Layers;
            m_Playbacks = layers.Select((l, i) => new LayerPlayback { Layer = l, State = m_Controller.DefaultState(i) }).ToArray();
            foreach (AnimatorStateData state in layers.SelectMany(l => l.states))
            {
                foreach (string behaviour in state.behaviours)
                {
                    m_Behaviours.Add(new KeyValuePair<AnimatorStateData, StateMachineBehaviour>(state, (StateMachineBehaviour)ScriptableObject.CreateInstance(Resources.TypeNamed(behaviour))));
                }
            }
        }

        private string NameOf(int hash)
        {
            Bind();
            foreach (LayerPlayback playback in m_Playbacks)
            {
                foreach (AnimatorStateData state in playback.Layer.states)
                {
                    if (StringToHash(state.name) == hash || StringToHash(playback.Layer.name + "." + state.name) == hash) return state.name;
                }
            }
            return s_Names.TryGetValue(hash, out string name) ? name : null;
        }

        /// <summary>A name or "Layer.state" path, on the given layer or (layer -1) the first that has it; time normalized unless fixed.</summary>
        private void GoTo(string stateName, int layer, float time, bool fixedTime)
        {
            Bind();
            for (int i = 0; stateName != null && i < m_Playbacks.Length; i++)
            {
                LayerPlayback playback = m_Playbacks[i];
                if (layer >= 0 && i != layer) continue;
                string prefix = playback.Layer.name + ".";
                AnimatorStateData state = m_Controller.FindState(i, stateName.StartsWith(prefix) ? stateName.Substring(prefix.Length) : stateName);
                if (state == null) continue;
                if (float.IsNegativeInfinity(time) && playback.State == state) return;
                Exit(i, playback);
                playback.State = state;
                playback.Time = float.IsNegativeInfinity(time) ? 0f : fixedTime ? time : time * m_Controller.ClipOf(state).length;
                return;
            }
            Debug.LogWarning("Animator.GotoState: State could not be found");
        }

        private AnimatorStateInfo Info(LayerPlayback playback)
        {
            AnimatorStateData state = playback.State;
            float length = m_Controller.ClipOf(state).length;
            return new AnimatorStateInfo(StringToHash(playback.Layer.name + "." + state.name), StringToHash(state.name),
                length > 0f ? playback.Time / length : 1f, state.speed != 0f ? length / Mathf.Abs(state.speed) : length);
        }

        private IEnumerable<StateMachineBehaviour> BehavioursOf(AnimatorStateData state)
        {
            return m_Behaviours.Where(b => b.Key == state).Select(b => b.Value).ToArray();
        }

        private void Exit(int layer, LayerPlayback playback)
        {
            if (!playback.Entered) return;
            playback.Entered = false;
            AnimatorStateInfo info = Info(playback);
            foreach (StateMachineBehaviour behaviour in BehavioursOf(playback.State)) behaviour.OnStateExit(this, info, layer);
        }

        private void Update()
        {
            Bind();
            for (int i = 0; i < m_Playbacks.Length; i++) Advance(i, m_Playbacks[i], Time.deltaTime * speed);
        }

        private void Advance(int layer, LayerPlayback playback, float deltaTime)
        {
            AnimatorStateData state = playback.State;
            if (state == null) return;
            if (!playback.Entered)
            {
                playback.Entered = true;
                AnimatorStateInfo info = Info(playback);
                foreach (StateMachineBehaviour behaviour in BehavioursOf(state)) behaviour.OnStateEnter(this, info, layer);
                if (playback.State != state) return;
            }
            AnimationClip clip = m_Controller.ClipOf(state);
            float length = clip.length;
            float from = playback.Time;
            float to = from + deltaTime * state.speed;
            playback.Time = to;
            if (state.loop && length > 0f)
            {
                for (int cycle = (int)(from / length); cycle <= (int)(to / length); cycle++)
                {
                    clip.SendEvents(gameObject, Mathf.Max(from - cycle * length, 0f), Mathf.Min(to - cycle * length, length), false);
                }
                return;
            }
            if (from >= length && from > 0f) return;
            bool ended = to >= length;
            clip.SendEvents(gameObject, from, Mathf.Min(to, length), ended);
            if (ended && playback.State == state) Finish(layer, playback, state);
        }

        /// <summary>A state at its end: its behaviours hear the exit, then the first transition whose parameter is set, else its next state, follows.</summary>
        private void Finish(int layer, LayerPlayback playback, AnimatorStateData state)
        {
            if (state.next == null && state.transitions.Length == 0) return;
            Exit(layer, playback);
            if (playback.State != state) return;
            string next = state.transitions.FirstOrDefault(t => m_Parameters.TryGetValue(t.when, out float value) && value != 0f)?.to ?? state.next;
            AnimatorStateData target = next == null ? null : m_Controller.FindState(layer, next);
            if (target == null) return;
            playback.State = target;
            playback.Time = 0f;
        }
    }
}
