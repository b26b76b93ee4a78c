// Stand-in for the game engine (UnityEngine): the run-time loop that a player build would run.
// Loads the levels the host registers, delivers engine messages by reflection and runs frames.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>The engine's run time, with the few members the host program needs.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        static readonly Dictionary<int, (string name, Action build)> levels = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due, float repeat)> invokes = new List<(MonoBehaviour, string, double, float)>();
        static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        static readonly ConcurrentQueue<(int frame, Action action)> posted = new ConcurrentQueue<(int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double nextFrameAt;
        static int frame;
        static bool building, endOfFramePhase;
        static object pendingLevel;
        internal static double time;

        /// <summary>The objects of the loaded scene, in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects => Scene;

        public static void RegisterLevel(int index, string name, Action build) => levels[index] = (name, build);

        /// <summary>Takes the object out of the scene and keeps it as a prefab for Resources.Load.</summary>
        public static GameObject RegisterPrefab(string name, GameObject prefab)
        {
            prefabs[name] = MakeAsset(prefab);
            return prefab;
        }

        /// <summary>Takes the object out of the scene: it is then only a template for Instantiate.</summary>
        public static GameObject MakeAsset(GameObject prefab)
        {
            prefab.isAsset = true;
            Scene.Remove(prefab);
            foreach (Transform child in prefab.transform) MakeAsset(child.gameObject);
            return prefab;
        }

        /// <summary>A fresh start of the program: empty scene, time 0, settings read again.</summary>
        public static void Reset()
        {
            Scene.Clear(); prefabs.Clear(); posted.Clear();
            ClearRunState();
            frame = 0; time = 0; pendingLevel = null;
            Time.timeScale = 1f; Time.deltaTime = 0f;
            nextFrameAt = clock.Elapsed.TotalMilliseconds;
            Input.Clear();
            Application.loadedLevelName = string.Empty;
            PlayerPrefs.Load();
            FB.Reset();
        }

        public static void LoadLevel(int index)
        {
            foreach (var go in Scene.ToList()) Kill(go);
            ClearRunState();
            var level = levels[index];
            Application.loadedLevel = index;
            Application.loadedLevelName = level.name;
            Print("level loaded: " + level.name);
            building = true;
            try { level.build?.Invoke(); }
            finally { building = false; }
            if (level.build == null || Scene.Count == 0) Print("scene " + level.name + " is empty");
            // After a level loads, Unity would also send OnLevelWasLoaded to the scripts; this
            // stub does not.
            foreach (var go in Scene.ToList()) AwakeObject(go);
        }

        /// <summary>Drops the coroutines, invokes, pending destroys and contacts of the scene that ends.</summary>
        static void ClearRunState()
        {
            routines.Clear(); invokes.Clear(); destroys.Clear();
            Physics2D.touching.Clear();
        }

        /// <summary>Runs frames for that much game time (at least one frame).</summary>
        public static void Wait(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds * 60));
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Sets the pointer (screen pixels) and whether its button is held.</summary>
        public static void Pointer(Vector2 screen, bool pressed)
        {
            Input.pointer = screen;
            if (pressed && !Input.held) Input.down = true;
            if (!pressed && Input.held) Input.up = true;
            Input.held = pressed;
        }

        /// <summary>Presses (down) or releases a key or button by name, such as Escape or Jump.</summary>
        public static void Key(string name, bool down) => (down ? Input.keysDown : Input.keysUp).Add(name);

        /// <summary>Where a world point shows on the screen, through the main camera.</summary>
        public static Vector2 WorldToScreen(Vector3 world)
        {
            Camera cam = Camera.main;
            Vector3 c = cam.transform.position;
            float h = cam.orthographicSize, w = h * cam.aspect;
            return new Vector2((world.x - c.x + w) / (2 * w) * Screen.width, (world.y - c.y + h) / (2 * h) * Screen.height);
        }

        internal static GameObject Prefab(string name) => prefabs.TryGetValue(name, out var p) ? p : null;

        internal static void Print(string line) => Console.WriteLine(line);

        internal static void Register(GameObject go) => Scene.Add(go);

        internal static void OnAdded(Component c)
        {
            if (!building && !c.go.isAsset && c is MonoBehaviour mb && c.go.activeInHierarchy && !c.go.destroyed) AwakeOnce(mb);
        }

        static void AwakeOnce(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (building || go.isAsset || !go.activeInHierarchy) return;
            AwakeObject(go);
            foreach (Transform child in go.transform) AwakeTree(child.gameObject);
        }

        static void AwakeObject(GameObject go)
        {
            if (!go.activeInHierarchy || go.destroyed) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) AwakeOnce(mb);
        }

        internal static void Post(Action action) => posted.Enqueue((frame, action));

        internal static void RequestLoad(object level) => pendingLevel = level;

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.go.activeInHierarchy;

        static List<MonoBehaviour> Behaviours() =>
            Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Broadcast(string message)
        {
            foreach (var mb in Behaviours())
                if (Live(mb)) Call(mb, message);
        }

        /// <summary>One frame of 1/60 s game time, in the engine's order.</summary>
        public static void Frame()
        {
            double now = clock.Elapsed.TotalMilliseconds;
            while (now < nextFrameAt) { Thread.Sleep(1); now = clock.Elapsed.TotalMilliseconds; }
            nextFrameAt = Math.Max(now, nextFrameAt) + 1000.0 / 60.0;
            frame++;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            time += Time.deltaTime;

            foreach (var mb in Behaviours())
                if (Live(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            // FixedUpdate runs exactly once per frame with the frame's deltaTime, while Unity runs
            // it zero or more times per frame on its own fixed timestep.
            Broadcast("FixedUpdate");
            Physics2D.Step(Time.deltaTime);
            Broadcast("Update");
            RunInvokes();
            RunPosted();
            RunRoutines(false);
            Broadcast("LateUpdate");
            endOfFramePhase = true;
            RunRoutines(true);
            endOfFramePhase = false;
            foreach (var go in Scene.Where(g => g.activeInHierarchy).ToList())
                foreach (var c in go.components)
                {
                    if (c is Animation a) a.Advance(Time.deltaTime);
                    if (c is Animator an) an.Advance(Time.deltaTime);
                }
            Renderer.UpdateVisibility();
            Input.EndFrame();
            foreach (var d in destroys.Where(d => d.due <= time).ToList())
            {
                destroys.Remove(d);
                if (d.target is GameObject g) Kill(g);
                else if (d.target is Component c && !c.destroyed) { c.destroyed = true; c.go.components.Remove(c); }
            }
            if (pendingLevel != null)
            {
                object level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level is int i ? i : levels.First(l => l.Value.name == (string)level).Key);
            }
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.due <= time).OrderBy(i => i.due).ToList())
            {
                int at = invokes.IndexOf(inv);
                if (at < 0) continue;
                if (inv.repeat >= 0) invokes[at] = (inv.owner, inv.method, inv.due + Math.Max(inv.repeat, 1f / 60f), inv.repeat);
                else invokes.RemoveAt(at);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method);
            }
        }

        static void RunPosted()
        {
            int n = posted.Count;
            for (int i = 0; i < n && posted.TryPeek(out var p) && p.frame < frame; i++)
            {
                posted.TryDequeue(out p);
                try { p.action(); }
                catch (Exception e) { LogException(e); }
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat) =>
            invokes.Add((mb, method, time + delay, repeat));

        internal static void CancelInvokes(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, methodName = name };
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour mb, string name)
        {
            foreach (var c in routines)
                if (c.owner == (object)mb && (name == null || c.methodName == name)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            c.readyFrame = frame + 1;
            c.resumeAt = 0; c.endOfFrame = false; c.www = null; c.inner = null;
            if (y is WaitForSeconds w) c.resumeAt = (float)time + w.seconds;
            else if (y is WaitForEndOfFrame) { c.endOfFrame = true; c.readyFrame = endOfFramePhase ? frame + 1 : frame; }
            else if (y is WWW www) c.www = www;
            else if (y is Coroutine inner) c.inner = inner;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var c in routines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.endOfFrame != endOfFrame || c.readyFrame > frame || c.resumeAt > time) continue;
                if ((c.www != null && !c.www.isDone) || (c.inner != null && !c.inner.done)) continue;
                Advance(c);
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if ((object)target == null || target.destroyed) return;
            if (target is GameObject g && g.isAsset) return;
            destroys.Add((target, time + delay));
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform) Kill(child.gameObject);
            // Components are only flagged destroyed, and no OnDisable or OnDestroy is called,
            // though Unity calls both when it destroys an object.
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            go.transform.DetachRaw();
            Scene.Remove(go);
        }

        internal static Object Instantiate(Object original, Vector3? position = null, Quaternion? rotation = null)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var created = new List<GameObject>();
            GameObject copy = CloneTree(source, map, created);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            copy.transform.localScale = source.transform.lossyScale;
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform))) Remap(c, map);
            if (!building)
                foreach (var go in created) AwakeObject(go);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<GameObject> created)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActiveRaw(source.activeSelf);
            created.Add(go);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = c.CloneFor(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
                go.transform.AttachChildRaw(CloneTree(child.gameObject, map, created).transform);
            return go;
        }

        /// <summary>Points references into the copied hierarchy at the copies.</summary>
        static void Remap(Component c, Dictionary<object, object> map)
        {
            foreach (var f in FieldsOf(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                {
                    var copy = (Array)arr.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
                    f.SetValue(c, copy);
                }
            }
        }

        static FieldInfo[] FieldsOf(Type t)
        {
            if (fields.TryGetValue(t, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var k = t; k != null && k != typeof(Component); k = k.BaseType)
                list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fields[t] = list.ToArray();
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var found)) return found;
            MethodInfo m = null;
            for (var k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
            return methods[(t, name)] = m;
        }

        internal static object Arg(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, type);
        }

        /// <summary>Calls a script's method by name, of any visibility; false when it has none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                object result = m.Invoke(mb, ps.Length == 0 ? null : new[] { Arg(arg, ps[0].ParameterType) });
                if (result is IEnumerator routine) StartRoutine(mb, routine, name);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) { LogException(e); }
            return true;
        }

        /// <summary>A message to every script of the object, enabled or not; false when none has the method.</summary>
        internal static bool Message(GameObject go, string name, object arg)
        {
            bool received = false;
            if (go.destroyed || !go.activeInHierarchy) return false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) received |= Call(mb, name, arg);
            return received;
        }

        internal static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Print(e.GetType().Name + ": " + e.Message + (where != null ? " " + where : string.Empty));
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is always one sixtieth of a second, whatever time really passed, while Unity
        /// measures the real length of the last frame.
        /// </summary>
        public static float unscaledDeltaTime => 1f / 60f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// This counts from the origin of the system's high-resolution timer rather than from
        /// program start, unlike Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
    }

    public static class Input
    {
        internal static Vector3 pointer;
        internal static bool held, down, up;
        internal static readonly HashSet<string> keysDown = new HashSet<string>(), keysUp = new HashSet<string>();
        public static Vector3 mousePosition => pointer;
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false here, unlike in Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key.ToString());
        /// <summary>
        /// A name never pressed simply gives false, while Unity throws an ArgumentException for a
        /// button not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => keysDown.Contains(buttonName);
        internal static void EndFrame() { down = up = false; keysDown.Clear(); keysUp.Clear(); }
        internal static void Clear() { EndFrame(); held = false; pointer = Vector3.zero; }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }
}
