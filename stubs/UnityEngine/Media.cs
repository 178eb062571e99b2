// Stand-in for the Unity engine (UnityEngine): assets (sprites, clips, materials, meshes), audio,
// legacy animation, particles and renderers. They keep the state the game sets and reads
// (what is playing, for how long, volume, enabled) and draw or sound nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    /// <summary>Art is a blank placeholder: a sprite is only its name.</summary>
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public int renderQueue = 2000;
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Mesh : Object
    {
        public Vector2[] uv = new Vector2[0];
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays in real time; a clip that is not looped stops after its length.</summary>
    public class AudioSource : Behaviour, IFrameTick
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float time;
        bool playing, paused;
        public bool isPlaying => playing && !paused;

        internal override void OnAttached() => Engine.tickers.Add(this);
        public void Play() { playing = clip != null; paused = false; time = 0; }
        public void Stop() { playing = false; paused = false; time = 0; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        /// <summary>
        /// Time advances by unscaled time only, so pitch does not change how fast a clip ends,
        /// whereas in Unity pitch alters playback speed.
        /// </summary>
        void IFrameTick.FrameTick(float dt, float unscaled)
        {
            if (!isPlaying) return;
            time += unscaled;
            if (time >= clip.length) { if (loop && clip.length > 0) time %= clip.length; else Stop(); }
        }
    }

    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
        public bool legacy = true;
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public AnimationEvent[] events => eventList.ToArray();
        public void AddEvent(AnimationEvent e) => eventList.Add(e);
    }

    [Serializable]
    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float speed = 1f;
        public float time;
        public bool enabled;
        public WrapMode wrapMode;
        public float length => clip.length;
    }

    /// <summary>Legacy animation: states advance on scaled time, fire their clip's events on the
    /// object, and stop at the end unless the clip or state loops.</summary>
    public class Animation : Behaviour, IEnumerable, IFrameTick
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        [SerializeField] List<AnimationState> states = new List<AnimationState>();

        internal override void OnAttached() => Engine.tickers.Add(this);
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public IEnumerator GetEnumerator() => states.GetEnumerator();

        public void AddClip(AnimationClip c, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { clip = c, name = newName, wrapMode = c.wrapMode });
        }

        public bool isPlaying => states.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled == true;

        public bool Play() => clip != null && Play(clip.name);
        /// <summary>
        /// The mode argument is ignored, and every other state stops even under StopSameLayer, as
        /// StopAll would in Unity.
        /// </summary>
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState s = this[name];
            if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState o in states) if (o != s) o.enabled = false;
            if (!s.enabled) s.time = 0;
            s.enabled = true;
            return true;
        }
        /// <summary>
        /// Switches at once with no fade and ignores fadeLength, unlike Unity, which blends the
        /// weights over that time.
        /// </summary>
        public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(name, mode);
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }

        WrapMode Mode(AnimationState s) => s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;

        void IFrameTick.FrameTick(float dt, float unscaled)
        {
            foreach (AnimationState s in states.Where(x => x.enabled).ToList())
            {
                float before = s.time;
                s.time += dt * s.speed;
                foreach (AnimationEvent e in s.clip.events.ToList())
                    if (e.time > before && e.time <= s.time) gameObject.SendMessage(e.functionName, e.stringParameter);
                if (s.time < s.length) continue;
                WrapMode m = Mode(s);
                if ((m & (WrapMode.Loop | WrapMode.PingPong)) != 0 && s.length > 0) s.time %= s.length;
                else if (m != WrapMode.ClampForever) { s.enabled = false; s.time = 0; }
            }
        }
    }

    /// <summary>Keeps whether it is playing; stops by itself after its duration unless looping.</summary>
    public class ParticleSystem : Component, IFrameTick
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.looping; set => system.looping = value; }
        }
        public float duration = 1f;
        public bool looping;
        bool emitting = true;
        bool playing;
        float time;
        public EmissionModule emission => new EmissionModule { system = this };
        public MainModule main => new MainModule { system = this };
        public bool isPlaying => playing;
        internal override void OnAttached() => Engine.tickers.Add(this);
        public void Play(bool withChildren = true)
        {
            playing = true; time = 0;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
        }
        /// <summary>
        /// Only this system stops and withChildren is ignored, whereas Unity also stops child
        /// systems by default.
        /// </summary>
        public void Stop(bool withChildren = true) { playing = false; }
        /// <summary>
        /// Empty here; Unity removes the live particles.
        /// </summary>
        public void Clear(bool withChildren = true) { }
        void IFrameTick.FrameTick(float dt, float unscaled)
        {
            if (!playing) return;
            time += dt;
            if (!looping && time >= duration) playing = false;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public Material[] materials = new Material[0];
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time = 1f;
        public void Clear() { }
    }
    public class LineRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); }
    public class Light : Behaviour { public Color color = Color.white; }
}
