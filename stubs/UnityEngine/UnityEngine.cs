// Stand-in for the Unity engine, which is not to be had here: just enough of its object model,
// frame loop, input, resources, UI components and scenes for the game's scripts to run.
// No rendering and no physics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// Unity returns zero for any magnitude below a small epsilon; here only an exact zero
        /// gives zero.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public enum Space
    {
        World
    }

    /// <summary>
    /// There are no equality operators here, so a destroyed object still compares unequal to null,
    /// whereas Unity's == reports destroyed objects as null.
    /// </summary>
    public class Object
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal static readonly List<GameObject> Pending = new List<GameObject>();
        public string name { get; set; }

        /// <summary>Done at the start of the next frame, as Unity does it at the end of this one.</summary>
        public static void Destroy(GameObject obj) => Pending.Add(obj);

        /// <summary>A live copy; prefabs hold only names, children and component types.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Unity copies the original's field values, tag, active state and local transform;
            // this copy starts active, untagged, at the parent's origin, with fresh components.
            var copy = new GameObject(original.name);
            copy.transform.SetParent(parent, false);
            for (int i = 0; i < original.transform.childCount; i++)
                Instantiate(original.transform.GetChild(i).gameObject, copy.transform);
            foreach (Component c in original.Components)
                copy.AddComponent(c.GetType());
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool Destroyed;
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Live.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            // Here Awake runs at once even on an inactive object, and OnEnable and Start never
            // run; Unity defers Awake until the object is active and also calls OnEnable and
            // Start.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        internal void Kill()
        {
            if (Destroyed)
                return;
            Destroyed = true;
            Live.Remove(this);
            transform.SetParent(null);
            while (transform.childCount > 0)
                transform.GetChild(0).gameObject.Kill();
            foreach (MonoBehaviour behaviour in Components.OfType<MonoBehaviour>())
                behaviour.Call("OnDestroy");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Calls a lifecycle method found by name on the class or its bases, whatever its access.</summary>
        internal void Call(string method)
        {
            MethodInfo info = null;
            for (Type type = GetType(); info == null && type != typeof(MonoBehaviour); type = type.BaseType)
                info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            info?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> _children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;
        public int childCount => _children.Count;

        public Vector3 position
        {
            // Only the offsets add up the chain; Unity's world position also applies each parent's
            // rotation and scale.
            get => (parent == null ? Vector3.zero : parent.position) + localPosition;
            set => localPosition = value - (parent == null ? Vector3.zero : parent.position);
        }

        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parent?._children.Remove(this);
            parent = newParent;
            newParent?._children.Add(this);
            if (worldPositionStays)
                position = world;
        }

        public void Translate(Vector3 translation, Space relativeTo) => position += translation;
    }

    /// <summary>The stand-in's own: runs one frame as the engine's loop would.</summary>
    public static class Engine
    {
        public static void Frame(float deltaTime)
        {
            GameObject[] pending = Object.Pending.ToArray();
            Object.Pending.Clear();
            foreach (GameObject obj in pending)
                obj.Kill();
            Time.deltaTime = deltaTime;
            foreach (GameObject obj in Object.Live.ToArray())
                foreach (MonoBehaviour behaviour in obj.Components.OfType<MonoBehaviour>().ToArray())
                    if (obj.activeInHierarchy)
                        behaviour.Call("Update");
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        public static int Range(int min, int max) => Generator.Next(min, max);

        /// <summary>
        /// The max is excluded here; Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)Generator.NextDouble() * (max - min);
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        /// <summary>
        /// Returns the value last given to SetAxis, unsmoothed and unclamped; Unity reads its
        /// configured input axes, which have no setter.
        /// </summary>
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float value) ? value : 0;

        public static void SetAxis(string axisName, float value) => Axes[axisName] = value;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>A prefab file has a line per child: its path below the root, then its component types.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
                return null;
            if (typeof(T) == typeof(TextAsset))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
            var root = new GameObject(Path.GetFileName(path));
            foreach (string line in File.ReadAllLines(file))
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                GameObject obj = root;
                foreach (string part in words.Take(1).SelectMany(p => p.Split('/')))
                    obj = Child(obj, part);
                foreach (string type in words.Skip(1))
                    obj.AddComponent(typeof(Object).Assembly.GetTypes().First(t => t.Name == type));
            }
            // A prefab is an asset: not in the scene and never updated.
            Object.Live.Remove(root);
            return root as T;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
                if (parent.transform.GetChild(i).gameObject.name == name)
                    return parent.transform.GetChild(i).gameObject;
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            Object.Live.Remove(child);
            return child;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public float fillAmount;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>There are no scene files: loading a scene keeps its name.</summary>
    public static class SceneManager
    {
        private static Scene _active;

        public static void LoadScene(string sceneName) => _active.name = sceneName;

        public static Scene GetActiveScene() => _active;
    }
}
