/*
 * Stand-in for the engine (UnityEngine): what shows and sounds, kept as state that the host can
 * read — sprites, the camera, particle systems, audio sources and the screen.
 */
namespace UnityEngine
{
    /// <summary>Blank art.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool enabled = true;
        internal override bool renders => true;
    }

    public class Camera : Behaviour
    {
        /// <summary>Half the height of the view, in world units.</summary>
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;
        public float fieldOfView = 60f;
        Matrix4x4 projection;

        public Matrix4x4 projectionMatrix
        {
            get => projection.Copy();
            set => projection = value.Copy();
        }

        public void ResetProjectionMatrix() => projection = new Matrix4x4();
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        internal float rateOverTime = 10f;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }

        public EmissionModule emission => new EmissionModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public float rateOverTime
            {
                get => system.rateOverTime;
                set => system.rateOverTime = value;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Screen
    {
        public static int height => 1080;
    }
}
