// Stand-in for the game engine (UnityEngine): cameras, renderers, text, animation state, sound and
// particles as plain placeholders. Nothing is drawn or heard; sounds played and stopped are printed.
// Clips move nothing, but the scene can give them a length and events, sent as their time passes,
// and an Animator state the shape its clip gives the object's BoxCollider2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class Material
    {
        public Texture mainTexture;
        public int renderQueue = 2000;
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
        public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out var v) ? v : Vector2.zero;
        internal Material Copy()
        {
            var m = new Material { mainTexture = mainTexture, renderQueue = renderQueue };
            foreach (var kv in offsets) m.offsets[kv.Key] = kv.Value;
            return m;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
        public bool isVisible { get; private set; }
        internal override Component CloneFor(GameObject owner)
        {
            var r = (Renderer)base.CloneFor(owner);
            r.material = material.Copy();
            r.isVisible = false;
            return r;
        }

        /// <summary>Visible while enabled and its position lies inside the main camera's view.</summary>
        internal static void UpdateVisibility()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Vector3 c = cam.transform.position;
            float h = cam.orthographicSize, w = h * cam.aspect;
            foreach (var r in Engine.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Renderer>()).ToList())
            {
                if (r.destroyed) continue;
                Vector3 p = r.transform.position;
                bool visible = r.enabled && Math.Abs(p.x - c.x) <= w && Math.Abs(p.y - c.y) <= h;
                if (visible == r.isVisible) continue;
                r.isVisible = visible;
                Engine.Message(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public float characterSize = 1f;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Always the fixed 1280 by 720 screen's ratio, about 1.78, where Unity follows the
        /// viewport and lets the aspect be set.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The enabled camera tagged MainCamera, or null.</summary>
        public static Camera main => Engine.Scene.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public static Camera mainCamera => main;

        /// <summary>
        /// Every camera is treated as orthographic and the point's z is ignored; Unity casts
        /// perspective cameras' rays from the eye.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            var origin = new Vector3(c.x + (position.x / Screen.width * 2 - 1) * w, c.y + (position.y / Screen.height * 2 - 1) * h, c.z);
            return new Ray(origin, Vector3.forward);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, where Unity reports the real screen.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float normalizedTime;
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Default;
        internal bool playing;
        internal (float time, string function)[] events = new (float, string)[0];
        internal int nextEvent;
        public float time { get => normalizedTime * length; set => normalizedTime = value / length; }
    }

    static class ClipEvents
    {
        /// <summary>Sends the events from the next one up to the clip time to the object; returns the next one left.</summary>
        internal static int Fire(GameObject go, (float time, string function)[] events, int next, float upTo)
        {
            while (next < events.Length && events[next].time <= upTo) go.SendMessage(events[next++].function);
            return next;
        }
    }

    /// <summary>Clip states by name; clips are blank placeholders that move no object.</summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>For the host: a clip's length and its events in time order, each sent to this object.</summary>
        public void SetClip(string clipName, float length, params (float time, string function)[] events)
        {
            this[clipName].length = length;
            this[clipName].events = events;
        }

        public AnimationState this[string clipName]
        {
            get
            {
                if (!states.TryGetValue(clipName, out var s)) states[clipName] = s = new AnimationState { name = clipName };
                return s;
            }
        }

        public bool isPlaying => states.Values.Any(s => s.playing);
        public bool IsPlaying(string clipName) => states.TryGetValue(clipName, out var s) && s.playing;
        /// <summary>
        /// With no clip named, this plays the first state or one under the object's name; like
        /// Play(string), it always returns true, where Unity returns false for a clip it does not
        /// have.
        /// </summary>
        public bool Play() => Play(states.Keys.FirstOrDefault() ?? name);
        public bool Play(string clipName)
        {
            foreach (var other in states.Values) other.playing = false;
            var s = this[clipName];
            if (s.speed > 0 && s.normalizedTime >= 1f) s.normalizedTime = 0f;
            if (s.speed < 0 && s.normalizedTime <= 0f) s.normalizedTime = 1f;
            s.nextEvent = s.events.Count(e => e.time < s.time);
            s.playing = true;
            return true;
        }
        public void Stop()
        {
            foreach (var s in states.Values) { s.playing = false; s.normalizedTime = 0f; }
        }
        /// <summary>
        /// Empty: nothing is posed, since clips move no object.
        /// </summary>
        public void Sample() { }

        internal void Advance(float dt)
        {
            foreach (var s in states.Values.Where(s => s.playing && s.speed != 0).ToList())
            {
                s.normalizedTime += dt * s.speed / s.length;
                if (s.speed > 0) s.nextEvent = ClipEvents.Fire(gameObject, s.events, s.nextEvent, Math.Min(s.normalizedTime, 1f) * s.length);
                if (s.normalizedTime >= 0f && s.normalizedTime <= 1f) continue;
                if (s.wrapMode == WrapMode.Loop) s.normalizedTime -= (float)Math.Floor(s.normalizedTime);
                else { s.normalizedTime = Mathf.Clamp01(s.normalizedTime); s.playing = false; }
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            var a = (Animation)base.CloneFor(owner);
            a.states = states.ToDictionary(kv => kv.Key, kv => (AnimationState)kv.Value.MemberwiseCloneState());
            return a;
        }
    }

    static class AnimationStateCopy
    {
        internal static AnimationState MemberwiseCloneState(this AnimationState s) =>
            new AnimationState { name = s.name, speed = s.speed, normalizedTime = s.normalizedTime, length = s.length, wrapMode = s.wrapMode, playing = s.playing, events = s.events, nextEvent = s.nextEvent };
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Keeps the parameters and the current state; a played state stays current for its length
    /// (1 s unless the scene gives one) and sends its events as its time passes them.</summary>
    public class Animator : Behaviour
    {
        string state = string.Empty;
        float stateTime;
        int nextEvent;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        Dictionary<string, (float length, string enteredBy, (float time, string function)[] events)> states =
            new Dictionary<string, (float, string, (float, string)[])>();
        Dictionary<string, (Vector2 center, Vector2 size)> boxes = new Dictionary<string, (Vector2, Vector2)>();
        (Vector2 center, Vector2 size)? standing;

        /// <summary>For the host: a state's length, the bool or trigger that enters it (or null), and
        /// its events in time order, each sent to this object.</summary>
        public void SetState(string stateName, float length, string enteredBy, params (float time, string function)[] events) =>
            states[stateName] = (length, enteredBy, events);

        /// <summary>For the host: the shape of this object's BoxCollider2D while the state is current, as the
        /// state's clip would animate it; the box gets its own shape back when the state ends.</summary>
        public void SetBox(string stateName, Vector2 center, Vector2 size) => boxes[stateName] = (center, size);

        void Become(string stateName)
        {
            var box = GetComponent<BoxCollider2D>();
            if (box != null && standing is { } own) (box.center, box.size) = own;
            standing = null;
            if (box != null && boxes.TryGetValue(stateName, out var shape))
            {
                standing = (box.center, box.size);
                (box.center, box.size) = shape;
            }
            state = stateName;
        }

        (float length, string enteredBy, (float time, string function)[] events) State(string name) =>
            states.TryGetValue(name, out var s) ? s : (1f, null, new (float, string)[0]);

        void Enter(string parameter)
        {
            foreach (var s in states.Where(s => s.Value.enteredBy == parameter).Take(1)) Play(s.Key);
        }

        public void Play(string stateName) => Play(stateName, 0, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var s = State(stateName);
            Become(stateName);
            stateTime = normalizedTime * s.length;
            nextEvent = s.events.Count(e => e.time < stateTime);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was) Enter(name);
        }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetTrigger(string name)
        {
            parameters[name] = "trigger";
            Enter(name);
        }

        internal void Advance(float dt)
        {
            if (state.Length == 0) return;
            stateTime += dt;
            string playing = state;
            var s = State(playing);
            nextEvent = ClipEvents.Fire(gameObject, s.events, nextEvent, Math.Min(stateTime, s.length));
            if (state == playing && stateTime >= s.length) Become(string.Empty);
        }

        internal override Component CloneFor(GameObject owner)
        {
            var a = (Animator)base.CloneFor(owner);
            a.parameters = new Dictionary<string, object>(parameters);
            a.states = new Dictionary<string, (float, string, (float, string)[])>(states);
            a.boxes = new Dictionary<string, (Vector2, Vector2)>(boxes);
            return a;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// This only sets isPlaying and prints; nothing is heard, and isPlaying stays true until
        /// Stop, where Unity clears it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; Engine.Print("sound played: " + name); }
        public void Stop() { isPlaying = false; Engine.Print("sound stopped: " + name); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public int emitted { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// This only adds to a count; no particles are made.
        /// </summary>
        public void Emit(int count) => emitted += count;
    }
}
