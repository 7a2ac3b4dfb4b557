// Stand-in for Unity's built-in components: renderers, colliders, lights, cameras and particles (state only, nothing drawn), and animations that raise their clips' events.
using System;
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

    /// <summary>
    /// What Animation and Animator share here: the events their clips hold (given by the scene
    /// builder, as the clip files hold them in Unity). While a clip plays, each event calls its
    /// handler by name on its receiver once its time in the clip has passed; a clip that is not
    /// played raises nothing, and one that stops or is hidden raises no more.
    /// </summary>
    public abstract class ClipPlayer : MonoBehaviour
    {
        /// <summary>The length of a clip that holds no later event.</summary>
        public const float ClipLength = 1f;
        private readonly Dictionary<string, List<(float time, Component receiver, string function)>> clips = new Dictionary<string, List<(float, Component, string)>>();
        private List<(float time, Component receiver, string function)> playing;
        private float start, until = -1f;
        private int raised;

        protected bool IsClipPlaying { get { return Time.time < until; } }

        /// <summary>The clip (null: the default one) calls the receiver's function at this time after it starts.</summary>
        public void AddEvent(string clip, float time, Component receiver, string function)
        {
            if (!clips.TryGetValue(clip ?? string.Empty, out var events)) clips[clip ?? string.Empty] = events = new List<(float, Component, string)>();
            events.Add((time, receiver, function));
            events.Sort((a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>The receiver's function is an event of one of the clips.</summary>
        public bool Raises(Component receiver, string function)
        {
            foreach (var events in clips.Values)
                foreach (var e in events)
                    if (e.receiver == receiver && e.function == function) return true;
            return false;
        }

        protected void PlayClip(string clip)
        {
            clips.TryGetValue(clip ?? string.Empty, out playing);
            raised = 0;
            start = Time.time;
            until = start + Math.Max(ClipLength, playing == null ? 0f : playing[playing.Count - 1].time);
        }

        protected void StopClip()
        {
            until = -1f;
            playing = null;
        }

        private void Update()
        {
            while (playing != null && raised < playing.Count && Time.time - start >= playing[raised].time)
            {
                var e = playing[raised++];
                Engine.Send(e.receiver, e.function);
            }
        }

        private void OnDisable()
        {
            StopClip();
        }
    }

    /// <summary>A legacy animation: plays its clip for the clip's length (nothing moves here), raising the clip's events.</summary>
    public class Animation : ClipPlayer
    {
        public bool isPlaying { get { return IsClipPlaying; } }
        public bool Play() { return Play(null); }
        public bool Play(string animation)
        {
            if (!isActiveAndEnabled) return false;
            PlayClip(animation);
            return true;
        }
        public void Stop() { StopClip(); }
    }

    /// <summary>An animator: playing a state plays its clip, raising the clip's events.</summary>
    public class Animator : ClipPlayer
    {
        public void Play(string stateName)
        {
            if (isActiveAndEnabled) PlayClip(stateName);
        }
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
        public void Play() { }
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
