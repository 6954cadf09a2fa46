// Stand-in for the Unity engine (rendering/animation/audio/physics part): the Animator.
// No animation is evaluated and no controller asset exists. The animator keeps its parameters and,
// per layer, the state last played (Play/CrossFade; transitions are instant); that state's time
// runs on with Time.time (Time.unscaledTime in UnscaledTime mode) times speed while the animator is
// active and enabled. A state's length is that of the controller clip with the state's name, else 1 second
// (the length Unity gives a state without a clip). State tags live in the controller asset, so a
// state's tag is "" (hash 0) unless the controller's data file (AnimationClip.cs) gives one. With a
// controller that has a state machine, once a frame (after Update and the coroutines, as Unity's
// animation step) the animator starts in the default state, sends the clip events whose time the
// state has passed to the MonoBehaviours of its object, takes the first transition whose conditions
// hold (triggers are used up) and calls OnAnimatorMove on its object's MonoBehaviours.
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2,
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2,
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal int m_Name;
        internal int m_Tag;
        internal float m_Length;
        internal float m_NormalizedTime;

        /// <summary>True for the state's name or its "Layer.State" path.</summary>
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name;
        }

        public bool IsTag(string tag) => Animator.StringToHash(tag) == m_Tag;

        /// <summary>The hash of the "Layer.State" path.</summary>
        public int nameHash => m_FullPath;
        public int tagHash => m_Tag;
        public float length => m_Length;
        public float normalizedTime => m_NormalizedTime;
    }

    public struct AnimatorTransitionInfo
    {
        internal int m_Name;

        public int nameHash => m_Name;
    }

    public class Animator : Behaviour
    {
        private const float DefaultStateLength = 1f;

        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        private sealed class LayerState
        {
            public int fullPathHash;
            public int nameHash;
            public float length = DefaultStateLength;
            // Seconds into the state up to markTime; time after it is added at speed when read.
            public float time;
            public float markTime;
            public int tagHash;
            public string name;
            public bool loop;
            // The clip an override controller puts in for the state's clip (its length, loop and events), or null.
            public AnimationClip clip;
            // The state time up to which the clip's events have been sent.
            public float eventTime;
        }

        private static readonly List<Animator> s_Running = new List<Animator>();

        private readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();
        private readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        private RuntimeAnimatorController m_Controller;
        private float m_Speed = 1f;
        private AnimatorUpdateMode m_UpdateMode;

        /// <summary>Unity's hash of a state or parameter name: the CRC-32 of its UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            int hash = (int)(crc ^ 0xFFFFFFFFu);
            lock (s_Names) s_Names[hash] = name;
            return hash;
        }

        /// <summary>Setting a controller starts the animator over: no state played, no parameters.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                if (ReferenceEquals(m_Controller, value)) return;
                m_Controller = value;
                m_Layers.Clear();
                m_Parameters.Clear();
                if (value != null && value.Machine != null && value.Machine.m_States.Count > 0 && !s_Running.Contains(this)) s_Running.Add(this);
            }
        }

        public float speed
        {
            get => m_Speed;
            set { FoldTime(); m_Speed = value; }
        }

        public AnimatorUpdateMode updateMode
        {
            get => m_UpdateMode;
            set { FoldTime(); m_UpdateMode = value; MarkTime(); }
        }

        public AnimatorCullingMode cullingMode { get; set; }
        public bool applyRootMotion { get; set; }
        /// <summary>No clip moves the root, so there is no root motion.</summary>
        public bool hasRootMotion => false;
        public Vector3 deltaPosition => Vector3.zero;
        public Vector3 rootPosition
        {
            get => transform.position;
            set => transform.position = value;
        }

        private float Now => m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;

        // Brings the states' time up to now. Time found to have passed while the animator is
        // disabled (or its object inactive) is dropped: the stand-in cannot see when that began.
        private void FoldTime()
        {
            float now = Now;
            bool running = isActiveAndEnabled;
            foreach (LayerState s in m_Layers.Values)
            {
                if (running) s.time += (now - s.markTime) * m_Speed;
                s.markTime = now;
            }
        }

        private void MarkTime()
        {
            float now = Now;
            foreach (LayerState s in m_Layers.Values) s.markTime = now;
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) => PlayState(stateName, StringToHash(stateName), layer, normalizedTime);

        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string name;
            lock (s_Names) s_Names.TryGetValue(stateNameHash, out name);
            PlayState(name, stateNameHash, layer, normalizedTime);
        }

        /// <summary>Like Play: the stand-in has no blending, so the new state starts at once.</summary>
        public void CrossFade(string stateName, float transitionDuration) => CrossFade(stateName, transitionDuration, -1, float.NegativeInfinity);
        public void CrossFade(string stateName, float transitionDuration, int layer) => CrossFade(stateName, transitionDuration, layer, float.NegativeInfinity);
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
            => Play(stateName, layer, normalizedTime);

        /// <summary>
        /// A name or "Layer.State" path (or its hash). Without a normalizedTime the state starts at 0,
        /// unless it is already the layer's state, which then plays on.
        /// </summary>
        private void PlayState(string name, int hash, int layer, float normalizedTime)
        {
            // A copy of a prefab's animator (Instantiate) holds its controller without having set it.
            if (m_Controller != null && m_Controller.Machine != null && m_Controller.Machine.m_States.Count > 0 && !s_Running.Contains(this)) s_Running.Add(this);
            if (layer < 0) layer = 0;
            string layerName = layer == 0 ? "Base Layer" : "Layer " + layer;
            string stateName = name;
            if (name != null)
            {
                int dot = name.LastIndexOf('.');
                if (dot > 0)
                {
                    layerName = name.Substring(0, dot);
                    stateName = name.Substring(dot + 1);
                }
            }

            int shortHash = stateName != null ? StringToHash(stateName) : hash;
            int fullHash = stateName != null ? StringToHash(layerName + "." + stateName) : hash;

            float now = Now;
            m_Layers.TryGetValue(layer, out LayerState current);
            bool same = current != null && current.nameHash == shortHash;
            if (same && float.IsNegativeInfinity(normalizedTime)) return;

            RuntimeAnimatorController.State data = m_Controller == null ? null : m_Controller.FindState(stateName);
            AnimatorOverrideController over = m_Controller as AnimatorOverrideController;
            AnimationClip clip = over == null || stateName == null ? null : over.Resolve(data != null && !string.IsNullOrEmpty(data.clip) ? data.clip : stateName);
            float length = clip != null ? clip.length : data != null ? data.length : ClipLength(stateName);
            LayerState s = new LayerState
            {
                nameHash = shortHash,
                fullPathHash = fullHash,
                length = length,
                time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * length,
                markTime = now,
                tagHash = data != null ? StringToHash(data.tag) : 0,
                name = stateName,
                loop = clip != null ? clip.isLooping : data != null && data.loop,
                clip = clip,
            };
            // Events at the state's start time are sent too.
            s.eventTime = s.time - 1e-4f;
            m_Layers[layer] = s;
            // A copy (Instantiate) of an animator with a state machine steps once it plays.
            if (m_Controller != null && m_Controller.Machine != null && m_Controller.Machine.m_States.Count > 0 && !s_Running.Contains(this)) s_Running.Add(this);
        }

        private float ClipLength(string stateName)
        {
            if (stateName == null || m_Controller == null) return DefaultStateLength;
            foreach (AnimationClip clip in m_Controller.animationClips)
                if (clip != null && clip.name == stateName && clip.length > 0f) return clip.length;
            return DefaultStateLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = default(AnimatorStateInfo);
            if (!m_Layers.TryGetValue(layerIndex, out LayerState s)) return info;
            FoldTime();
            float time = s.time;
            info.m_FullPath = s.fullPathHash;
            info.m_Name = s.nameHash;
            info.m_Tag = s.tagHash;
            info.m_Length = s.length;
            info.m_NormalizedTime = s.length > 0f ? time / s.length : 0f;
            return info;
        }

        /// <summary>Transitions are instant here, so there is never a next state.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default(AnimatorStateInfo);
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => default(AnimatorTransitionInfo);

        public void SetLayerWeight(int layerIndex, float weight) => m_LayerWeights[layerIndex] = weight;

        // The animation step of a frame, for the animators whose controller has a state machine.
        internal static void StepAll()
        {
            foreach (Animator a in s_Running.ToArray())
            {
                if (a.m_Destroyed) { s_Running.Remove(a); continue; }
                if (a.isActiveAndEnabled && a.m_Controller != null) a.Step();
            }
        }

        private void Step()
        {
            RuntimeAnimatorController machine = m_Controller.Machine;
            if (machine == null) return;
            if (!m_Layers.ContainsKey(0) && machine.m_DefaultState != null) Play(machine.m_DefaultState, 0, 0f);
            if (!m_Layers.TryGetValue(0, out LayerState s)) return;
            FoldTime();
            SendEvents(s);
            if (ReferenceEquals(m_Layers[0], s)) TakeTransition(machine, s);
            SendDeclared(gameObject, "OnAnimatorMove");
        }

        // The events of the state's clip between the time they were sent up to and now (every lap of a loop).
        private void SendEvents(LayerState s)
        {
            RuntimeAnimatorController.State data = m_Controller.FindState(s.name);
            IList<AnimationEvent> events = s.clip != null ? s.clip.events : data != null ? data.events : null;
            if (events == null || events.Count == 0 || s.length <= 0f) { s.eventTime = s.time; return; }
            float from = s.eventTime, to = s.time;
            s.eventTime = to;
            if (to <= from) return;
            int firstLap = s.loop ? Mathf.FloorToInt(Mathf.Max(0f, from) / s.length) : 0;
            int lastLap = s.loop ? Mathf.FloorToInt(to / s.length) : 0;
            for (int lap = firstLap; lap <= lastLap; lap++)
            {
                foreach (AnimationEvent e in events)
                {
                    float at = lap * s.length + e.time;
                    if (at > from && at <= to && ReferenceEquals(m_Layers[0], s) && isActiveAndEnabled) SendEvent(gameObject, e);
                }
            }
        }

        private void TakeTransition(RuntimeAnimatorController machine, LayerState s)
        {
            float normalized = s.length > 0f ? s.time / s.length : 0f;
            foreach (RuntimeAnimatorController.Transition t in machine.m_Transitions)
            {
                bool any = t.from == "Any";
                if (any ? t.to == s.name : t.from != s.name) continue;
                if (t.exitTime >= 0f && normalized < t.exitTime) continue;
                if (!t.conditions.TrueForAll(Holds)) continue;
                foreach (RuntimeAnimatorController.Condition c in t.conditions)
                {
                    if (c.mode == "If" && m_Parameters.TryGetValue(StringToHash(c.parameter), out object v) && v is bool) m_Parameters[StringToHash(c.parameter)] = false;
                }
                Play(t.to, 0, 0f);
                return;
            }
        }

        // Calls the parameterless method of that name on each MonoBehaviour of the object that has one.
        private static void SendDeclared(GameObject go, string methodName)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), methodName, _ps => _ps.Length == 0);
                if (m != null) Invoke(c, m, null);
            }
        }

        // An animation event as Unity sends it: to each MonoBehaviour of the object with a method of
        // its name, with the parameter of the method's type (float, int, string or the event).
        private static void SendEvent(GameObject go, AnimationEvent e)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), e.functionName, _ps => _ps.Length <= 1);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                object arg = ps.Length == 0 ? null
                    : ps[0].ParameterType == typeof(float) ? (object)e.floatParameter
                    : ps[0].ParameterType == typeof(int) ? (object)e.intParameter
                    : ps[0].ParameterType == typeof(string) ? (object)e.stringParameter
                    : e;
                Invoke(c, m, ps.Length == 0 ? null : new[] { arg });
            }
        }

        private static MethodInfo FindMethod(System.Type type, string name, System.Func<ParameterInfo[], bool> fits)
        {
            for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && fits(m.GetParameters())) return m;
                }
            }
            return null;
        }

        private static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex, c);
            }
        }

        private bool Holds(RuntimeAnimatorController.Condition c)
        {
            m_Parameters.TryGetValue(StringToHash(c.parameter), out object v);
            float value = v is int i ? i : v is float f ? f : v is bool b && b ? 1f : 0f;
            switch (c.mode)
            {
                case "If": return value != 0f;
                case "IfNot": return value == 0f;
                case "Greater": return value > c.threshold;
                case "Less": return value < c.threshold;
                case "Equals": return value == c.threshold;
                case "NotEqual": return value != c.threshold;
                default: return false;
            }
        }

        public void SetTrigger(string name) => m_Parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => m_Parameters[id] = true;

        public void SetBool(string name, bool value) => m_Parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_Parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Parameters.TryGetValue(id, out object v) && v is bool b && b;

        public void SetFloat(string name, float value) => m_Parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => m_Parameters[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Parameters.TryGetValue(id, out object v) && v is float f ? f : 0f;

        public void SetInteger(string name, int value) => m_Parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => m_Parameters[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Parameters.TryGetValue(id, out object v) && v is int i ? i : 0;
    }
}
