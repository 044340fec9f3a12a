// Stands in for UnityEngine's camera, sprites, audio and particles: placeholders that keep their state.
namespace UnityEngine
{
    /// <summary>Orthographic: the camera's position is the screen centre and orthographicSize half the screen height.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => Screen.width / (float)Screen.height;

        /// <summary>The first active, enabled camera tagged "MainCamera", else the first active, enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in Engine.comps)
                    if (c is Camera cam && !cam.destroyed && cam.isActiveAndEnabled)
                    {
                        // Unity's Camera.main is null when no enabled camera is tagged MainCamera;
                        // this stub falls back to the first active, enabled camera.
                        if (cam.go.tag == "MainCamera") return cam;
                        first ??= cam;
                    }
                return first;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            // The camera's rotation is ignored here, while Unity maps the point through the
            // camera's rotation as well.
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(((w.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((w.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        /// <summary>A named placeholder sprite.</summary>
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? lengthSamples / (float)frequency : 0 };
    }

    /// <summary>isPlaying holds from Play until Stop, or until the clip's length has passed when not looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        double playStart;

        public bool isPlaying => playing && clip is not null && (loop || clip.length <= 0 || Engine.time - playStart < clip.length);
        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = true;
            playStart = Engine.time;
        }
        public void Stop() => playing = false;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        bool playing;
        public bool isPlaying => playing;
        /// <summary>
        /// Only sets a flag; no particles are emitted, unlike Unity.
        /// </summary>
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}
