// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): the objects, lifecycle,
// coroutines, scenes, time, resources and player prefs that the game's scripts call. Engine runs the
// frames that Unity's player loop would; the scene and prefab layouts are registered by the start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; } = "";
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null and reads as false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.Root(target is Component c ? c.gameObject : (GameObject)target).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Only a Prefab can be instantiated; any other Object fails the cast here, unlike Unity,
        /// which clones whatever it is given.
        /// </summary>
        public static Object Instantiate(Object original) => ((Prefab)original).Create();
    }

    /// <summary>A prefab registered with Resources: Instantiate lays out a fresh copy.</summary>
    public class Prefab : Object
    {
        readonly Func<GameObject> layout;
        public Prefab(Func<GameObject> layout) { this.layout = layout; }

        internal GameObject Create()
        {
            GameObject go = null;
            Engine.Layout(() => go = layout());
            return go;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable message is sent here, unlike Unity, which sends them on
            // each change of active state; turning an object on only runs Awake for behaviours not
            // yet awoken.
            activeSelf = value;
            if (value) Engine.Wake(this);
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour mb && Engine.layingOut == 0 && activeInHierarchy) Engine.Awake(mb);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; private set; }

        /// <summary>
        /// The parent only sets hierarchy and activity: position stays a plain value that ignores
        /// the parent and worldPositionStays, unlike Unity, where a child's position follows its
        /// parent.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            this.parent = parent;
            if (gameObject.activeInHierarchy) Engine.Wake(gameObject);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object waitFor;
        float secondsLeft;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Step()
        {
            if (done || frame == Engine.frameCount) return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
            // WaitForSeconds runs on scaled time, so it never ends while Time.timeScale is 0.
            if (waitFor is WaitForSeconds && (secondsLeft -= Time.deltaTime) > 1e-4f) return;
            if (waitFor is Coroutine inner && !inner.done || waitFor is AsyncOperation op && !op.isDone) return;
            Advance();
        }

        internal void Advance()
        {
            frame = Engine.frameCount;
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e) { Debug.LogError(e); done = true; return; }
            waitFor = routine.Current;
            if (waitFor is WaitForSeconds wait) secondsLeft = wait.seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        internal string scene;
        internal int frames;
    }

    /// <summary>
    /// The player loop: Start before an object's first Update, Update every frame, coroutines after
    /// Update, then destroys and scene loads at the end of the frame.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<GameObject> doomed = new List<GameObject>();
        static List<AsyncOperation> loading = new List<AsyncOperation>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string nextScene;
        internal static int layingOut;
        internal static int frameCount;
        public static string scene { get; private set; }

        /// <summary>Live objects in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void Register(string sceneName, Action layout) => scenes[sceneName] = layout;

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            // Every frame counts as a fixed 0.02 seconds of scaled time, unlike Unity, which
            // measures the real time since the last frame; Run(1) thus steps 50 frames.
            Time.deltaTime = FrameTime * Time.timeScale;
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in live)
                if (mb.awoken && !mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in live)
                if (mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "Update");
            foreach (var co in coroutines.ToArray()) co.Step();
            coroutines.RemoveAll(c => c.done);

            Flush();
            foreach (var op in loading.ToArray())
            {
                // An async load finishes on the third pass through this loop: progress reads 0.3,
                // then 0.6, then 1 once the scene is built, unlike Unity, where the time depends
                // on the actual loading.
                op.progress = Math.Min(0.9f, ++op.frames * 0.3f);
                if (op.frames < 3) continue;
                loading.Remove(op);
                Load(op.scene);
                op.progress = 1f;
                op.isDone = true;
            }
            if (nextScene != null)
            {
                string name = nextScene;
                nextScene = null;
                Load(name);
            }
            Flush();
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        /// <summary>Awakes every active behaviour under root (all of them when root is null) that has not woken yet.</summary>
        internal static void Wake(GameObject root)
        {
            if (layingOut > 0) return;
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy || root != null && !IsUnder(go, root)) continue;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) Awake(mb);
            }
        }

        static bool IsUnder(GameObject go, GameObject root)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (ReferenceEquals(t.gameObject, root)) return true;
            return false;
        }

        static void Send(MonoBehaviour mb, string message)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            // An IEnumerator Start or Update is invoked but its enumerator is dropped, so none of
            // its body runs, unlike Unity, which runs an IEnumerator Start as a coroutine.
            try { method?.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        /// <summary>Builds a scene or prefab; Awake runs only once the whole layout exists.</summary>
        internal static void Layout(Action layout)
        {
            layingOut++;
            try { layout(); }
            finally { layingOut--; }
            Wake(null);
        }

        internal static void Destroy(Object obj)
        {
            // Destroying a component, or any Object that is not a GameObject, does nothing here,
            // unlike Unity, which removes the component.
            if (obj is GameObject go && !doomed.Contains(go)) doomed.Add(go);
        }

        static void Flush()
        {
            foreach (var go in doomed.ToArray()) Kill(go);
            doomed.Clear();
        }

        static void Kill(GameObject go)
        {
            // Objects are dropped without an OnDestroy message, unlike Unity, which sends
            // OnDestroy to each behaviour it removes.
            if (go.destroyed) return;
            foreach (var child in objects.Where(o => ReferenceEquals(o.transform.parent, go.transform)).ToList()) Kill(child);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not in the build");
            if (op == null) nextScene = name;
            else
            {
                op.scene = name;
                loading.Add(op);
            }
        }

        static void Load(string name)
        {
            foreach (var go in objects.Where(o => !Root(o).kept).ToList()) Kill(go);
            scene = name;
            Debug.Log("Scene loaded: " + name);
            Layout(scenes[name]);
        }

        internal static GameObject Root(GameObject go)
        {
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            return go;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
                if (ReferenceEquals(co.owner, owner)) co.done = true;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => assets[path] = asset;

        /// <summary>A registered asset, else a text file under Resources/ beside the build.</summary>
        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out var asset)) return asset;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file));
        }

        /// <summary>
        /// This does nothing here, while Unity frees unused assets and returns an AsyncOperation to
        /// wait on.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Application
    {
        public static string bundleIdentifier = "com.example.game";
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("Application quit");
        }

        /// <summary>
        /// This only logs the address, unlike Unity, which opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Kept in a file in the working folder, so a second run carries the save on.</summary>
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs => prefs ??= !File.Exists(path) ? new Dictionary<string, object>()
            : File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0],
                p => p[1] == "int" ? (object)int.Parse(p[2], CultureInfo.InvariantCulture) : float.Parse(p[2], CultureInfo.InvariantCulture));

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        public static void DeleteAll()
        {
            prefs = new Dictionary<string, object>();
            File.Delete(path);
        }
    }

    public static class Mathf
    {
        public static float Floor(float f) => MathF.Floor(f);
        public static float Round(float f) => MathF.Round(f);
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        /// <summary>
        /// Components print in the default float format, such as (10, 0, 20), unlike Unity, whose
        /// Vector3 text shows fixed decimals.
        /// </summary>
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum TextAnchor { LowerCenter }

    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class RequireComponent : Attribute { public RequireComponent(params Type[] types) { } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName, null);

        /// <summary>The scene loads a few frames later, with progress on the way.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }
    }
}
