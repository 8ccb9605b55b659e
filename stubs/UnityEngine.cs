// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): not Unity itself, only the members that
// the scripts in src/ call, plus scene registration, the frame step and the touch that Program.cs and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object counts as null.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(GameObject o) => SceneManager.destroyQueue.Add(o);
        public static void DontDestroyOnLoad(GameObject o) => o.keep = true;
        public static T FindObjectOfType<T>() where T : Object => GameObject.LiveComponents<T>().FirstOrDefault();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map);
            // References inside the prefab point at the copies.
            foreach (var component in map.Values.OfType<Component>())
                foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.GetValue(component) is Object o && map.TryGetValue(o, out Object mapped)) field.SetValue(component, mapped);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => !(c is Transform)))
                copy.Attach((Component)(map[component] = component.Clone()));
            foreach (var child in original.transform.children) Copy(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public static List<GameObject> scene = new List<GameObject>();
        public static bool makingPrefabs;
        internal List<Component> components = new List<Component>();
        internal bool keep, activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            if (!makingPrefabs) scene.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            // AddComponent on an object in the scene defers Awake and Start to the next Step,
            // unlike Unity, which calls Awake at once on an active object.
            if (scene.Contains(this) && component is MonoBehaviour m) SceneManager.starting.Add(m);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public static GameObject Find(string name) => Live().FirstOrDefault(g => g.name == name);
        internal static List<GameObject> Live() => scene.Where(g => g && g.activeInHierarchy).ToList();
        internal static List<T> LiveComponents<T>() => Live().SelectMany(g => g.components).OfType<T>().ToList();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => SceneManager.Run(this, routine);
        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName));

        internal object Call(string method, object[] arguments = null) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, arguments);
    }

    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        public Transform parent
        {
            get => _parent;
            // Setting the parent to null throws here, and an old parent keeps this child in its
            // list, unlike Unity, which detaches the child.
            set { _parent = value; value.children.Add(this); }
        }

        // A child follows its parent: its local position is scaled by the parent's scale.
        public Vector3 position
        {
            // Rotation is ignored and only the parent's position and scale apply, unlike Unity,
            // which also rotates the local position.
            get => parent ? parent.position + new Vector3(localPosition.x * parent.localScale.x, localPosition.y * parent.localScale.y, localPosition.z * parent.localScale.z) : localPosition;
            set => localPosition = parent ? new Vector3((value.x - parent.position.x) / parent.localScale.x, (value.y - parent.position.y) / parent.localScale.y, (value.z - parent.position.z) / parent.localScale.z) : value;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static float Distance(Vector2 a, Vector2 b) => ((Vector3)a - b).magnitude;

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance <= maxDistanceDelta) return target;
            return new Vector2(current.x + (target.x - current.x) / distance * maxDistanceDelta, current.y + (target.y - current.y) / distance * maxDistanceDelta);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0, 1);
        public static Color clear => new Color(0, 0, 0, 0);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step of one thirtieth of a second, unlike Unity, where it is the measured time
        /// of the last frame.
        /// </summary>
        public static float deltaTime = 1 / 30f;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public class HideInInspectorAttribute : Attribute { }

    // In memory, read from the file at first use, written by Save.
    public static class PlayerPrefs
    {
        static string path = "PlayerPrefs.txt";
        static Dictionary<string, string> data;

        static Dictionary<string, string> Data => data ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static void Open(string file) { path = file; data = null; }
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value.ToString();
        public static string GetString(string key) => Data.TryGetValue(key, out string value) ? value : "";
        public static void SetString(string key, string value) => Data[key] = value;
        /// <summary>
        /// Only an explicit Save writes the file, unlike Unity, which also saves on quitting.
        /// </summary>
        public static void Save() => File.WriteAllLines(path, Data.Select(pair => pair.Key + "\t" + pair.Value));
    }

    public enum SystemLanguage { English, Japanese }

    public static class Application
    {
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;

        public static void LoadLevel(string name) => SceneManager.pending = name;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool pressed, released;
        /// <summary>
        /// The button number is ignored and both answers come from flags the caller sets, unlike
        /// Unity, which reads each real button.
        /// </summary>
        public static bool GetMouseButton(int button) => pressed;
        public static bool GetMouseButtonUp(int button) => released;
    }

    // Orthographic, size 5.68, at the origin, on a 640 x 1136 px screen.
    public class Camera : Component
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
        /// <summary>
        /// A fixed mapping that ignores the camera's transform and the point's z, unlike Unity,
        /// which uses the camera's own projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3((p.x - 320) / 100, (p.y - 568) / 100, 0);
    }

    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics2D
    {
        /// <summary>
        /// Tests an axis-aligned box of size times scale around the object, ignoring rotation,
        /// unlike Unity's collider shapes.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point) => GameObject.LiveComponents<Collider2D>().FirstOrDefault(c =>
            Math.Abs(point.x - c.transform.position.x) * 2 <= c.size.x * Math.Abs(c.transform.localScale.x) &&
            Math.Abs(point.y - c.transform.position.y) * 2 <= c.size.y * Math.Abs(c.transform.localScale.y));
    }

    public class Animator : Component
    {
        public string trigger;
        /// <summary>
        /// Only the last trigger name is kept, with no state machine behind it, unlike Unity's
        /// Animator.
        /// </summary>
        public void SetTrigger(string name) => trigger = name;
    }

    public class SpriteRenderer : Component { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public float pitch = 1;

        /// <summary>
        /// Prints the clip's name, pitch and volume instead of playing a sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) =>
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound {0} pitch {1} volume {2}", clip.name, pitch, volumeScale));
    }

    // The art is not part of the scripts: a loaded resource is a blank placeholder with the path as its name.
    public static class Resources
    {
        /// <summary>
        /// Never returns null, even for a path with no asset, unlike Unity, which gives null.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public class WaitForSeconds
    {
        internal float until;
        public WaitForSeconds(float seconds) => until = Time.time + seconds;
    }

    // A real HTTP GET, done when constructed.
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text, error;

        public WWW(string url)
        {
            // Blocks until the download ends or fails, unlike Unity's WWW, which downloads in the
            // background while the caller yields.
            try { text = http.GetStringAsync(url).Result; }
            catch (Exception e) { error = e.GetBaseException().Message; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        public static string current, pending;
        internal static List<MonoBehaviour> starting = new List<MonoBehaviour>();
        internal static List<GameObject> destroyQueue = new List<GameObject>();
        static List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
        static int frame;

        // Ends every object, kept ones too, as a new start of the program does.
        public static void Reset()
        {
            GameObject.scene.ForEach(Kill);
            GameObject.scene.Clear();
            starting.Clear();
            routines.Clear();
            destroyQueue.Clear();
            pending = null;
        }

        public static void Load(string name)
        {
            GameObject.scene.Where(g => !g.keep).ToList().ForEach(Kill);
            GameObject.scene.RemoveAll(g => g.destroyed);
            current = name;
            pending = null;
            builders[name]();
        }

        public static void Step()
        {
            frame++;
            Time.time += Time.deltaTime;
            var newComponents = starting.ToList();
            starting.Clear();
            foreach (var m in newComponents.Where(m => m)) m.Call("Awake");
            foreach (var m in newComponents.Where(m => m)) { m.Call("Start"); m.started = true; }
            foreach (var m in GameObject.LiveComponents<MonoBehaviour>())
                if (m && m.started && m.gameObject.activeInHierarchy) m.Call("Update");
            foreach (var r in routines.ToList())
            {
                if (r.frame == frame || !(r.routine.Current is WaitForSeconds wait ? Time.time >= wait.until : true)) continue;
                routines.Remove(r);
                if (r.owner) Run(r.owner, r.routine);
            }
            destroyQueue.ForEach(Kill);
            destroyQueue.Clear();
            GameObject.scene.RemoveAll(g => g.destroyed);
            if (pending != null) Load(pending);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((owner, routine, frame));
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            g.transform.children.ForEach(c => Kill(c.gameObject));
        }
    }
}
