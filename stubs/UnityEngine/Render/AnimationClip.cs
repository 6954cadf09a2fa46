// Stand-in for the Unity engine (rendering/animation/audio/physics part): animation clips,
// animator controllers and override controllers. No clip data exists: a clip is a named blank of
// length 0; a controller lists its clips (none for a blank placeholder) and an override controller
// keeps the clips put in for the base's clip names. A controller whose data file is shipped
// (AssetData.cs: Assets/RuntimeAnimatorController/<name>.json) has its base layer's state machine:
//   {"defaultState": "Idle",
//    "states": [{"name": "Attack_1", "tag": "Skill", "length": 0.8, "loop": false,
//                "events": [{"time": 0.3, "functionName": "OnSkillEvent", "floatParameter": 0}]}],
//    "transitions": [{"from": "Any", "to": "Run", "exitTime": -1,
//                     "conditions": [{"parameter": "Action", "mode": "Equals", "threshold": 1}]}]}
// Each state plays a clip of its name (length in seconds, looping or not, with its events);
// transitions go from a state (or "Any" other state) when every condition holds (modes If, IfNot,
// Greater, Less, Equals, NotEqual on a parameter) and, with an exitTime >= 0, once the state's
// normalized time has reached it. An override controller has its base's states with its clips: a
// state plays the clip of its "clip" name (else its own name) as the override controllers put it in,
// with that clip's length, loop and events when the clip asset has data (AssetData.cs:
// Assets/AnimationClip/<name>.json, e.g. {"length": 1, "events": [...]}).
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip() { }

        /// <summary>Seconds; blank placeholder clips have none.</summary>
        public float length { get; internal set; }

        public bool isLooping { get; internal set; }

        /// <summary>The events the clip sends to its animator's object as it plays.</summary>
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = string.Empty;
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; } = string.Empty;
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> m_Clips = new List<AnimationClip>();

        // For blank placeholders made by the asset stand-in.
        internal RuntimeAnimatorController() { }

        public virtual AnimationClip[] animationClips => m_Clips.ToArray();

        internal sealed class State
        {
            public string name;
            // The clip the state plays (an override controller's key), when not named like the state.
            public string clip;
            public string tag = string.Empty;
            public float length = 1f;
            public bool loop;
            public List<AnimationEvent> events = new List<AnimationEvent>();
        }

        internal sealed class Condition
        {
            public string parameter;
            public string mode;
            public float threshold;
        }

        internal sealed class Transition
        {
            public string from;
            public string to;
            public float exitTime = -1f;
            public List<Condition> conditions = new List<Condition>();
        }

        internal readonly List<State> m_States = new List<State>();
        internal readonly List<Transition> m_Transitions = new List<Transition>();
        internal string m_DefaultState;

        /// <summary>The controller whose state machine this one runs (an override controller's base).</summary>
        internal virtual RuntimeAnimatorController Machine => this;

        internal State FindState(string name)
        {
            RuntimeAnimatorController machine = Machine;
            if (machine == null || name == null) return null;
            return machine.m_States.Find(st => st.name == name);
        }

        /// <summary>Reads the state machine from a controller data file (AssetData).</summary>
        internal void Load(JsonElement root)
        {
            JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
            if (root.TryGetProperty("defaultState", out JsonElement d)) m_DefaultState = d.GetString();
            if (root.TryGetProperty("states", out JsonElement states))
            {
                foreach (JsonElement e in states.EnumerateArray())
                {
                    State st = JsonSerializer.Deserialize<State>(e.GetRawText(), options);
                    m_States.Add(st);
                    m_Clips.Add(new AnimationClip { m_Name = st.name, length = st.length, isLooping = st.loop, events = st.events.ToArray() });
                }
            }
            if (root.TryGetProperty("transitions", out JsonElement transitions))
            {
                foreach (JsonElement e in transitions.EnumerateArray()) m_Transitions.Add(JsonSerializer.Deserialize<Transition>(e.GetRawText(), options));
            }
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        internal override RuntimeAnimatorController Machine => runtimeAnimatorController == null ? null : runtimeAnimatorController.Machine;

        /// <summary>The clip put in for the base clip of that name, else the base clip itself.</summary>
        public AnimationClip this[string name]
        {
            get
            {
                if (m_Overrides.TryGetValue(name, out AnimationClip clip)) return clip;
                return BaseClip(name);
            }
            set => m_Overrides[name] = value;
        }

        public AnimationClip this[AnimationClip clip]
        {
            get => this[clip.name];
            set => this[clip.name] = value;
        }

        /// <summary>The base controller's clips, each replaced by its override where one is set.</summary>
        public override AnimationClip[] animationClips
        {
            get
            {
                if (runtimeAnimatorController == null) return new AnimationClip[0];
                AnimationClip[] clips = runtimeAnimatorController.animationClips;
                for (int i = 0; i < clips.Length; i++)
                {
                    if (clips[i] != null && m_Overrides.TryGetValue(clips[i].name, out AnimationClip o) && o != null) clips[i] = o;
                }
                return clips;
            }
        }

        /// <summary>
        /// The clip put in, through this controller and the override controllers under it, for the
        /// base clip of that name (each override keyed by the clip the one under it plays); null
        /// when none is put in or it has no data (length 0).
        /// </summary>
        internal AnimationClip Resolve(string name)
        {
            AnimationClip inner = runtimeAnimatorController is AnimatorOverrideController o ? o.Resolve(name) : null;
            if (m_Overrides.TryGetValue(inner != null ? inner.name : name, out AnimationClip clip) && clip != null && clip.length > 0f) return clip;
            return inner;
        }

        private AnimationClip BaseClip(string name)
        {
            if (runtimeAnimatorController == null) return null;
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                if (clip != null && clip.name == name) return clip;
            return null;
        }
    }
}
