// Stand-in for Unity's built-in components: renderers, colliders, animation, lights, cameras, particles (state only, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    /// <summary>An image; here every sprite is blank and has only its name.</summary>
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class Collider2D : Behaviour
    {
        public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
    }

    /// <summary>A legacy animation: plays for a set length of game time, then stops (nothing moves here).</summary>
    public class Animation : Behaviour
    {
        public const float ClipLength = 1f;
        private float until = -1f;

        public string lastPlayed { get; private set; }
        public bool isPlaying { get { return Time.time < until; } }
        public bool Play() { return Play(null); }
        public bool Play(string animation)
        {
            lastPlayed = animation;
            until = Time.time + ClipLength;
            return true;
        }
        public void Stop() { until = -1f; }
    }

    public class Animator : Behaviour
    {
        public string state { get; private set; }
        public void Play(string stateName) { state = stateName; }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
    }

    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
        public float fieldOfView { get; set; } = 60f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class ScriptableObject : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
