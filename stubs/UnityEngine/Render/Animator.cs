// Stand-in for the Unity engine (rendering/animation/audio/physics part): the Animator.
// No animation is evaluated and no controller asset exists. The animator keeps its parameters and,
// per layer, the state last played (Play/CrossFade; transitions are instant); that state's time
// runs on with Time.time (Time.unscaledTime in UnscaledTime mode) times speed while the animator is
// active and enabled. A state's length is that of the controller clip with the state's name, else 1 second
// (the length Unity gives a state without a clip). State tags live in the controller asset, which
// the stand-in does not have, so every state's tag is "" (hash 0).
using System.Collections.Generic;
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
        }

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

            float length = ClipLength(stateName);
            LayerState s = new LayerState
            {
                nameHash = shortHash,
                fullPathHash = fullHash,
                length = length,
                time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * length,
                markTime = now,
            };
            m_Layers[layer] = s;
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
            info.m_Length = s.length;
            info.m_NormalizedTime = s.length > 0f ? time / s.length : 0f;
            return info;
        }

        /// <summary>Transitions are instant here, so there is never a next state.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default(AnimatorStateInfo);
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => default(AnimatorTransitionInfo);

        public void SetLayerWeight(int layerIndex, float weight) => m_LayerWeights[layerIndex] = weight;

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
