// Stand-in for the Unity engine (rendering/animation/audio/physics part): animation clips,
// animator controllers and override controllers. No clip data exists: a clip is a named blank of
// length 0; a controller lists its clips (none for a blank placeholder) and an override controller
// keeps the clips put in for the base's clip names.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip() { }

        /// <summary>Seconds; blank placeholder clips have none.</summary>
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> m_Clips = new List<AnimationClip>();

        // For blank placeholders made by the asset stand-in.
        internal RuntimeAnimatorController() { }

        public virtual AnimationClip[] animationClips => m_Clips.ToArray();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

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

        private AnimationClip BaseClip(string name)
        {
            if (runtimeAnimatorController == null) return null;
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                if (clip != null && clip.name == name) return clip;
            return null;
        }
    }
}
