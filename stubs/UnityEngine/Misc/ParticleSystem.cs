// Stand-in for Unity's ParticleSystem: a play state that runs for its duration in Time.time (engine not available here).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        private bool wasActive;
        private bool playing;
        private bool paused;
        private float startTime;
        private float pausedAt;

        public bool isPlaying
        {
            // No particles are simulated in this stub: a system that does not loop stops playing
            // as soon as duration has passed since its start, with nothing left alive to outlast
            // it.
            get { return playing && !paused && (loop || Time.time - startTime < duration); }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.paused)
                {
                    system.paused = false;
                    system.startTime = Time.time - system.pausedAt;
                }
                else if (!system.isPlaying)
                {
                    system.playing = true;
                    system.startTime = Time.time;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.playing = false;
                system.paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.isPlaying)
                {
                    system.pausedAt = Time.time - system.startTime;
                    system.paused = true;
                }
            }
        }

        // Host-side, as the object turns on or off: a system set to play on awake starts over whenever its object
        // becomes active in the hierarchy.
        internal void Refresh()
        {
            bool active = gameObject.activeInHierarchy;
            if (active && !wasActive && playOnAwake)
            {
                playing = true;
                paused = false;
                startTime = Time.time;
            }
            wasActive = active;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
