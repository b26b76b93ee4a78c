// Stand-in for the game engine (UnityEngine): objects, components, transforms and script behaviours.
// Plain placeholders that let the scripts run; the frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool Gone(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.ScheduleDestroy(obj, t);
        public static Object Instantiate(Object original) => Engine.Instantiate(original);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.go = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal void SetActiveRaw(bool value) => active = value;
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            // Activating only runs Awake on behaviours not yet awoken. Unity would also call
            // OnEnable here, and OnDisable on deactivation, which this stub never does.
            if (value) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.OnAdded(c);
            return c;
        }
        public T GetComponent<T>() where T : class => components.FirstOrDefault(c => c is T && !c.destroyed) as T;
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public Camera camera => GetComponent<Camera>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Animation animation => GetComponent<Animation>();
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Collider2D collider2D => GetComponent<Collider2D>();
        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Engine.Message(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// This matches the whole name only, while Unity's Find also takes a path of names joined
        /// by slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.Scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// A tag with no matching object gives null here whether or not it is defined, unlike
        /// Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() where T : class => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);

        public Camera camera => go.camera;
        public AudioSource audio => go.audio;
        public Animation animation => go.animation;
        public Renderer renderer => go.renderer;
        public Collider collider => go.collider;
        public Collider2D collider2D => go.collider2D;
        public Rigidbody2D rigidbody2D => go.rigidbody2D;
        public ParticleSystem particleSystem => go.particleSystem;

        /// <summary>A copy of this component for an instantiated object; run-time state starts fresh.</summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            // MemberwiseClone copies every field as it stands, so a list or other reference-type
            // field stays shared with the original unless Engine.Remap redirects it. Unity copies
            // serialized lists and arrays into new ones.
            var c = (Component)MemberwiseClone();
            c.go = owner;
            c.destroyed = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain flag, so changing it calls neither OnEnable nor OnDisable, as Unity
        /// would.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position, scale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (!worldPositionStays || newParent == null) return;
            position = world;
            Vector3 ps = newParent.lossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }
        internal void AttachChildRaw(Transform child) { child.parentTransform = this; children.Add(child); }
        internal void DetachRaw() { parentTransform?.children.Remove(this); parentTransform = null; }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 position
        {
            // Only the parents' positions and scales are applied, not their rotations, which Unity
            // also uses to place a child.
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 d = value - parentTransform.position, s = parentTransform.lossyScale;
                localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        /// <summary>
        /// This gets and sets the local rotation, while in Unity it is the world rotation combined
        /// with the parents'.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        /// <summary>
        /// The object moves along world axes, while Unity's Translate by default moves along the
        /// object's own rotated axes.
        /// </summary>
        public void Translate(Vector3 v) => position += v;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children match, by exact name; Unity also accepts a slash-separated path.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public Transform FindChild(string n) => Find(n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal bool done;
        internal int readyFrame;
        internal float resumeAt;
        internal bool endOfFrame;
        internal WWW www;
        internal Coroutine inner;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override Component CloneFor(GameObject owner)
        {
            var c = (MonoBehaviour)base.CloneFor(owner);
            c.awoken = c.started = false;
            return c;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { Engine.Arg(value, m.GetParameters()[0].ParameterType) });
            return Engine.StartRoutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) => Engine.StopRoutines(this, methodName);
        public void StopAllCoroutines() => Engine.StopRoutines(this, null);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
    }

    // Inspector attributes: kept for the scripts, no effect here.
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
