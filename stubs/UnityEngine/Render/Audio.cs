// Stand-in for the Unity engine (rendering/animation/audio/physics part): audio.
// No sound is made. A source keeps its clip and volume; after Play it counts as playing until Stop
// or until its clip's length has passed in real (unscaled) time. Blank placeholder clips have no
// length, so they end with the frame they were started in.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // For blank placeholders made by the asset stand-in.
        internal AudioClip() { }

        // Seconds; blank placeholder clips have none.
        internal float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_StartTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public void Play()
        {
            m_Playing = clip != null;
            m_StartTime = Time.unscaledTime;
        }

        public void Stop() => m_Playing = false;

        public bool isPlaying
        {
            get
            {
                if (m_Playing && (clip == null || Time.unscaledTime - m_StartTime > clip.length)) m_Playing = false;
                return m_Playing;
            }
        }
    }

    public class AudioListener : Behaviour
    {
    }
}
