// Stand-in for the Unity engine (rendering/animation/audio/physics part): particle systems.
// No particle is simulated: a system keeps its settings and whether it is playing or paused; with
// children, Play/Pause/Simulate reach the systems below it too. No particle ever collides.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct CollisionEvent
        {
            public Vector3 intersection { get; internal set; }
        }

        private bool m_Playing;
        private bool m_Paused;

        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float gravityModifier { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        // Seconds the system has run since it was (re)started.
        private float m_Time;

        public bool isPlaying => m_Playing && !m_Paused;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Playing = true;
                ps.m_Paused = false;
            }
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps.m_Playing) ps.m_Paused = true;
        }

        /// <summary>Moves the system's time on by t seconds (from 0 when restart), leaving it paused, like Unity.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Time = (restart ? 0f : ps.m_Time) + t;
                ps.m_Playing = true;
                ps.m_Paused = true;
            }
        }

        /// <summary>No particles collide, so there are no events to keep.</summary>
        public int safeCollisionEventSize => 0;

        public int GetCollisionEvents(GameObject go, CollisionEvent[] collisionEvents) => 0;

        private ParticleSystem[] Systems(bool withChildren)
        {
            if (!withChildren || gameObject == null) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }
    }
}
