// Stands in for the Unity engine's look and sound: nothing is drawn or heard; renderers keep their
// colour, cameras whether they are on, particle systems and audio sources whether they play
// (written here, not Unity's code).
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        Material current;
        int ownerId;

        // Each renderer gets its own copy on first use, so recolouring one leaves the others
        public Material material
        {
            get
            {
                if (ownerId != id)
                {
                    current = new Material { color = current?.color ?? Color.white };
                    ownerId = id;
                }
                return current;
            }
        }
    }

    public class Camera : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        public void PlayOneShot(AudioClip clip) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object { }
    public class Mesh : Object { }
    public class Texture2D : Object { }
}
