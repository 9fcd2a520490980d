// Stand-in for Unity's AudioSource: plays print a line, the playing position follows Time.time (engine not available here).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool playOnAwake = true;
        private float vol = 1f;
        private bool looping;
        private bool playing;
        private bool paused;
        private float startTime;   // Time.time at position 0 of the current pass
        private float pausedAt;

        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp01(value); }
        }

        private float Elapsed
        {
            get { return paused ? pausedAt : Time.time - startTime; }
        }

        private bool ClipRunning
        {
            get { return playing && clip != null && clip.length > 0f && (looping || Elapsed < clip.length); }
        }

        public bool isPlaying
        {
            get { return ClipRunning && !paused; }
        }

        public float time
        {
            get
            {
                if (!ClipRunning)
                {
                    return 0f;
                }
                return looping ? Elapsed % clip.length : Elapsed;
            }
            set
            {
                float position = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f;
                if (paused)
                {
                    pausedAt = position;
                }
                else
                {
                    startTime = Time.time - position;
                }
            }
        }

        public bool loop
        {
            get { return looping; }
            set
            {
                // Keeps the position within the current pass, so a loop switched off ends at the clip's end.
                if (ClipRunning && value != looping)
                {
                    float position = time;
                    looping = value;
                    time = position;
                }
                looping = value;
            }
        }

        // As Unity: a source with playOnAwake plays its clip when it comes on, and stops when it goes off.
        private void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startTime = Time.time;
            // Only what can be heard is printed: a muted source plays silently.
            if (clip != null && !mute)
            {
                Host.Print("[sound] " + clip.name);
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                pausedAt = Elapsed;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startTime = Time.time - pausedAt;
            }
        }
    }
}
