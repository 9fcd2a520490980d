// Stand-in for Unity's Texture, Texture2D, Sprite and AudioClip assets (engine not available here).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Only the size is kept and no pixels are allocated, unlike Unity's texture.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.name = texture != null ? texture.name : "";
            return sprite;
        }

        // Host-side: a blank placeholder sprite of that name and pixel size.
        public static Sprite Create(string name, int width = 100, int height = 100)
        {
            Texture2D texture = new Texture2D(width, height);
            texture.name = name;
            return Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
        }
    }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? samples / (float)frequency : 0f; }
        }

        private AudioClip()
        {
        }

        /// <summary>
        /// The stream flag is ignored and no sample data is stored, unlike Unity, where the flag
        /// makes a streamed clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }

        // Host-side: a silent placeholder clip of that name lasting that many seconds.
        public static AudioClip Create(string name, float seconds)
        {
            return Create(name, Mathf.RoundToInt(seconds * 44100f), 1, 44100, false);
        }
    }
}
