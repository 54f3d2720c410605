// Stand-in for Unity's UnityEngine, which no registry serves: only the members that src/, host/ and
// tests/ call, following Unity's rules where the scripts rely on them (shared/DESIGN.md, Stand-ins).
// Engine is the stand-in's own: what Unity's player does, for the host and the tests to call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a prefab handle from Resources.Load can be instantiated here, by running its
            // builder under the given parent; Unity clones any Object.
            var prefab = ((GameObject)(Object)original).prefab;
            return (T)(Object)Engine.Build(() => prefab(parent));
        }

        /// <summary>
        /// Accepts only GameObjects here: casting a component fails, while Unity removes just that
        /// component. Destruction waits for the end of the frame, as in Unity.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroying.Add((GameObject)obj);

        /// <summary>
        /// A component throws here, while Unity marks its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Func<Transform, GameObject> prefab;
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        internal GameObject(Func<Transform, GameObject> prefab) => this.prefab = prefab;

        public Transform transform { get; }
        public string tag { get; set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Activating wakes objects not yet awoken, but neither OnEnable nor OnDisable is sent,
            // unlike Unity.
            activeSelf = value;
            if (value) foreach (var g in Tree()) Engine.Wake(g);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// A tag set on no object gives null; an undefined tag does not throw here, unlike Unity.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() =>
            gameObject.Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 eulerAngles { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount => children.Count;

        public Vector3 position
        {
            // A parent's position is added with no rotation or scale, unlike Unity: a child at
            // local (10, 0) under a parent at (100, 50) scaled 2 is at (110, 50) here.
            // TransformPoint does the same.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 TransformPoint(Vector3 point) => position + point;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            if (coroutine.Next()) Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        internal void Send(string message, params object[] args)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        int frame;
        double since;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready => frame < Engine.frame && routine.Current switch
        {
            WaitForSeconds wait => Engine.time >= since + wait.seconds - 1e-6,
            AsyncOperation operation => operation.isDone,
            _ => true
        };

        internal bool Next()
        {
            try
            {
                if (!routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
            frame = Engine.frame;
            since = Engine.time;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>The player's part, for the host and the tests: frames, messages, scenes, prefabs, fields.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static double time;
        internal static int frame;
        static int building;

        /// <summary>The live objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects;

        public static void Scene(string name, Action build) => SceneManager.scenes[name] = build;

        public static void Prefab(string path, Func<Transform, GameObject> build) => Resources.prefabs[path] = build;

        /// <summary>Sets a serialized field, public or private, as the scene or prefab file would.</summary>
        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        public static void SendToAll(string message, params object[] args)
        {
            foreach (var behaviour in Behaviours().ToList()) behaviour.Send(message, args);
        }

        public static void Frame(float deltaTime = 1f / 60)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            frame++;
            foreach (var behaviour in Behaviours().Where(b => !b.started).ToList())
            {
                if (!behaviour.gameObject.activeInHierarchy) continue;
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.started).ToList())
                if (behaviour.gameObject.activeInHierarchy) behaviour.Send("Update");
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy) coroutines.Remove(coroutine);
                else if (coroutine.Ready && !coroutine.Next()) coroutines.Remove(coroutine);
            }
            DestroyPending();
            if (SceneManager.pending != null)
            {
                SceneManager.Load();
                DestroyPending();
            }
        }

        /// <summary>Destroys every object, kept ones too, so that a test starts from nothing.</summary>
        public static void Reset()
        {
            destroying.AddRange(objects);
            DestroyPending();
            coroutines.Clear();
            SceneManager.Reset();
        }

        internal static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken);

        internal static GameObject Build(Func<GameObject> build)
        {
            building++;
            try
            {
                return build();
            }
            finally
            {
                if (--building == 0) foreach (var g in objects.ToList()) Wake(g);
            }
        }

        internal static void Wake(GameObject gameObject)
        {
            if (building > 0 || !gameObject.activeInHierarchy) return;
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
        }

        internal static void DestroyPending()
        {
            foreach (var gameObject in destroying.ToList())
            {
                if (gameObject.destroyed) continue;
                gameObject.transform.SetParent(null);
                foreach (var g in gameObject.Tree().ToList())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
            }
            destroying.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var distance = (target - current).magnitude;
            return distance <= maxDistanceDelta || distance == 0 ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public static Vector2 zero => new Vector2();
    }

    public struct Quaternion
    {
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);

        public static float LerpAngle(float a, float b, float t)
        {
            var delta = ((b - a) % 360 + 360) % 360;
            if (delta > 180) delta -= 360;
            return a + delta * Math.Clamp(t, 0, 1);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in memory; Save writes them to PlayerPrefs.txt in the working folder, read at the next start.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static readonly Dictionary<string, object> values = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1].EndsWith("f")
                ? (object)float.Parse(p[1].TrimEnd('f'), CultureInfo.InvariantCulture) : int.Parse(p[1]))
            : new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();

        /// <summary>
        /// Only Save writes the file; Unity also saves PlayerPrefs when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(file, values.Select(p =>
            p.Key + "=" + (p.Value is float f ? f.ToString(CultureInfo.InvariantCulture) + "f" : p.Value)));
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Func<Transform, GameObject>> prefabs = new Dictionary<string, Func<Transform, GameObject>>();

        public static T Load<T>(string path) where T : Object
        {
            // Returns an unbuilt handle that holds the builder; it is not among the live objects
            // and has no transform, and only Instantiate builds it. A path with no prefab gives
            // null.
            if (typeof(T) == typeof(GameObject))
                return prefabs.TryGetValue(path, out var build) ? (T)(Object)new GameObject(build) : null;
            // Only a .txt file in a Resources folder beside the program is found, whereas Unity
            // also loads text assets with other extensions.
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) : null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public enum SystemLanguage { English, ChineseSimplified, ChineseTraditional, Japanese, Korean, Unknown }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>From the LANG environment variable, read at each access.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("zh_CN") ? SystemLanguage.ChineseSimplified
                    : lang.StartsWith("zh_TW") ? SystemLanguage.ChineseTraditional
                    : lang.StartsWith("ja") ? SystemLanguage.Japanese
                    : lang.StartsWith("ko") ? SystemLanguage.Korean
                    : lang == "" || lang.StartsWith("en") ? SystemLanguage.English
                    : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url) => Console.WriteLine("[open] " + url);

        public static void Quit()
        {
            Console.WriteLine("[quit]");
            quitting?.Invoke();
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("[vibrate]");
    }

    /// <summary>Only holds its url: nothing calls for the download.</summary>
    public class WWW
    {
        public WWW(string url) => this.url = url;

        public string url { get; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }

        public void Play() => Console.WriteLine($"[play] {name}: {clip?.name}{(mute ? " (muted)" : "")}");

        /// <summary>
        /// Does nothing here; there is no playing state to stop.
        /// </summary>
        public void Stop()
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true once played: there is no Stop, and no duration ends it as in Unity
        /// for a system that does not loop.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class SerializeField : Attribute
    {
    }

    public class DisallowMultipleComponent : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
