// Stands in for Unity's engine: rendering, effects and sound are placeholders that hold their values;
// an AudioSource prints one line for each clip it plays.
namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material
    {
        public Shader shader;
        public Color color = new Color(1, 1, 1);

        internal Material Copy()
        {
            return (Material)MemberwiseClone();
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Reading material gives this one stored instance, while Unity's Renderer.material hands
        /// each renderer its own copy.
        /// </summary>
        public Material material = new Material();
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
            Engine.Print("sound " + clip.name + (loop ? " (looping)" : ""));
        }

        public void Stop()
        {
            Engine.Print("sound " + clip.name + " stopped");
        }

        public void PlayOneShot(AudioClip clip)
        {
            Engine.Print("sound " + clip.name);
        }
    }
}
