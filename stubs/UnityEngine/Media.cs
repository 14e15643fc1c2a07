// Stand-in for the Unity engine's animation, audio, particles, renderers, materials, textures and
// camera: plain objects that keep their state. Animation clips have a length and play, queue, wrap
// and stop in game time; nothing is drawn or heard. The camera is a plain top-down orthographic
// one. Own code, written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 5 }
    public enum PlayMode { StopSameLayer = 0 }

    /// <summary>Missing art: a clip is only a name and a length.</summary>
    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        public bool enabled;
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        WrapMode m_WrapMode;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        readonly List<AnimationState> queue = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; }
        }

        /// <summary>Sets the wrap mode of the component and of every clip state on it.</summary>
        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; foreach (AnimationState s in states.Values) s.wrapMode = value; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_WrapMode };
            if (this.clip == null) this.clip = clip;
        }

        public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
        /// <summary>Stops the others and drops the queue; a state already playing keeps its time.</summary>
        public bool Play(string name, PlayMode mode)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            queue.Clear();
            foreach (AnimationState o in states.Values) if (o != s) { o.enabled = false; o.time = 0; }
            if (!s.enabled) { s.enabled = true; s.time = 0; }
            return true;
        }
        /// <summary>
        /// Switches at once with no blend, like Play; Unity fades the new clip in and the others
        /// out, over 0.3 seconds by default.
        /// </summary>
        public void CrossFade(string name) { Play(name); }

        /// <summary>Plays after every playing state has finished; at once when nothing plays.</summary>
        public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }
        public AnimationState PlayQueued(string name, QueueMode mode)
        {
            AnimationState s = this[name];
            if (s == null) return null;
            if (mode == QueueMode.PlayNow || !isPlaying) { Play(name); return s; }
            queue.Add(s);
            return s;
        }
        /// <summary>
        /// Queues with no fade, the same as PlayQueued; Unity blends the queued clip in as the
        /// others finish.
        /// </summary>
        public AnimationState CrossFadeQueued(string name) { return PlayQueued(name); }

        public void Stop() { queue.Clear(); foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0; } }

        internal void Advance(float dt)
        {
            bool anyEnded = false;
            foreach (AnimationState s in new List<AnimationState>(states.Values))
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (s.time < s.length) continue;
                WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : m_WrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong) s.time = s.length > 0 ? s.time % s.length : 0;
                else if (w == WrapMode.ClampForever) s.time = s.length;
                else { s.enabled = false; s.time = 0; anyEnded = true; }
            }
            if (anyEnded && !isPlaying && queue.Count > 0)
            {
                AnimationState next = queue[0];
                queue.RemoveAt(0);
                next.enabled = true;
                next.time = 0;
            }
        }

        internal static void AdvanceAll(float dt)
        {
            foreach (Object o in Engine.FindAll(typeof(Animation), false))
            {
                Animation a = (Animation)o;
                if (a.enabled) a.Advance(dt);
            }
        }

        internal override void OnCloned(Component source, Func<object, object> remap)
        {
            Animation from = (Animation)source;
            m_WrapMode = from.m_WrapMode;
            foreach (KeyValuePair<string, AnimationState> kv in from.states)
                states[kv.Key] = new AnimationState { name = kv.Key, clip = kv.Value.clip, speed = kv.Value.speed, wrapMode = kv.Value.wrapMode };
        }
    }

    /// <summary>Missing art: a clip is only a name and a length.</summary>
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>The last clip started, by Play or PlayOneShot.</summary>
        public AudioClip lastPlayed { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop, since no audio time
        /// passes here; in Unity it turns false once a non-looping clip has played to its end.
        /// </summary>
        public void Play() { isPlaying = clip != null; lastPlayed = clip; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { lastPlayed = c; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public int playCount { get; private set; }
        public void Play() { isPlaying = true; playCount++; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Does nothing here, as no particles exist; Unity removes all particles the system has
        /// emitted.
        /// </summary>
        public void Clear() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material m_Instance;
        public Material material
        {
            get
            {
                if (m_Instance == null) { m_Instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material(); sharedMaterial = m_Instance; }
                return m_Instance;
            }
            set { m_Instance = value; sharedMaterial = value; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        public int renderQueue = 2000;
        public Shader shader;
        public Material() { }
        public Material(Material source)
        {
            name = source.name; mainTexture = source.mainTexture; color = source.color;
            renderQueue = source.renderQueue; shader = source.shader;
        }
    }

    /// <summary>Missing art: a blank texture with a size.</summary>
    public class Texture : Object
    {
        public int width = 1, height = 1;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>
    /// A top-down orthographic camera: it looks straight down from its position, showing
    /// orthographicSize world units above and below the centre of the screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 10f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Camera rotation and projection are not used: world x maps to viewport x, world z
            // maps to viewport y, and depth is the height above the point. Unity projects through
            // the camera's transform, so results match Unity only for an orthographic camera
            // looking straight down with world z pointing up the screen.
            return new Vector3(0.5f + (p.x - c.x) / (2 * orthographicSize * aspect), 0.5f + (p.z - c.z) / (2 * orthographicSize), c.y - p.y);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y - v.z, c.z + (v.y - 0.5f) * 2 * orthographicSize);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }
    }
}
