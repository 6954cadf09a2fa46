// Stand-in for the Unity engine (rendering/animation/audio/physics part): the legacy Animation.
// Nothing is animated. The component keeps its clips as named states; a played state runs on
// Time.time times its speed and counts as playing until its clip's length has passed (clips play
// once).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        private float m_Speed = 1f;
        private float m_Time;
        private float m_MarkTime;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public float length => clip != null ? clip.length : 0f;
        internal bool m_Playing;

        public float speed
        {
            get => m_Speed;
            set { Fold(); m_Speed = value; }
        }

        internal void Start()
        {
            m_Time = 0f;
            m_MarkTime = Time.time;
            m_Playing = true;
        }

        private void Fold()
        {
            float now = Time.time;
            if (m_Playing) m_Time += (now - m_MarkTime) * m_Speed;
            m_MarkTime = now;
        }

        internal bool IsPlaying()
        {
            if (!m_Playing) return false;
            Fold();
            if (m_Time > length) m_Playing = false;
            return m_Playing;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationState this[string name] => m_States.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name) => this[name]?.clip;

        /// <summary>Starts the named state from its beginning and stops the others; false when there is no such state.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in m_States) s.m_Playing = false;
            state.Start();
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States) s.m_Playing = false;
        }

        /// <summary>Stops the named state only.</summary>
        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null) state.m_Playing = false;
        }

        public bool isPlaying => m_States.Exists(s => s.IsPlaying());

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.IsPlaying();
        }

        public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();
    }
}
