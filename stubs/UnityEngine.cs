// Stand-in for the Unity engine's core classes (UnityEngine): a plain in-memory scene, prefab
// loading from the Resources folder beside the program, PlayerPrefs kept in memory.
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
        public string name;
        internal bool destroyed;

        /// <summary>
        /// In this stub destruction is immediate: an active object gets OnDisable, then it and its
        /// children are detached, marked destroyed and removed from the scene at once. Unity waits
        /// until the end of the frame and also sends OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                if (gameObject.activeInHierarchy)
                {
                    gameObject.Notify("OnDisable");
                }
                gameObject.transform.SetParent(null);
                gameObject.Kill();
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Copies the whole object tree with fresh components of the same classes.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            // In this stub the copy keeps the original's name, and its components are new
            // instances with default field values; no Awake is called. Unity appends "(Clone)" to
            // the name, copies serialized field values and calls Awake.
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            copy.transform.SetParent(parent);
            foreach (var component in original.components.Skip(1))
            {
                copy.AddComponent(component.GetType());
            }
            foreach (Transform child in original.transform)
            {
                Instantiate(child.gameObject, copy.transform);
            }
            return copy;
        }

        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Every live object of the active scene.
        /// </summary>
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private readonly bool inScene;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            // In this stub every object starts with a RectTransform; Unity gives a GameObject made
            // with new a plain Transform.
            components.Add(new RectTransform { gameObject = this });
            if (inScene)
            {
                scene.Add(this);
            }
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
            {
                Notify(value ? "OnEnable" : "OnDisable");
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
            {
                Call(component, "OnEnable");
            }
            return component;
        }

        internal void Notify(string message)
        {
            components.ForEach(component => Call(component, message));
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Notify(message);
                }
            }
        }

        private void Call(Component component, string message)
        {
            if (inScene)
            {
                // In this stub the only messages that reach components are OnEnable and OnDisable,
                // sent from AddComponent, SetActive and Destroy. Unity also sends Awake, Start,
                // Update and others.
                component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
            }
        }

        internal void Kill()
        {
            foreach (Transform child in transform.Cast<Transform>().ToList())
            {
                child.gameObject.Kill();
            }
            components.ForEach(component => component.destroyed = true);
            destroyed = true;
            scene.Remove(this);
        }

        /// <summary>
        /// Reads a prefab: one line an object, "path:Component Component".
        /// </summary>
        internal static GameObject Parse(string name, string text)
        {
            var root = new GameObject(name, false);
            foreach (var line in text.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = line.Trim().Split(':');
                var target = root.transform;
                foreach (var part in parts[0].Split('/', StringSplitOptions.RemoveEmptyEntries))
                {
                    var child = target.Find(part);
                    if (child == null)
                    {
                        child = new GameObject(part, false).transform;
                        child.SetParent(target);
                    }
                    target = child;
                }
                foreach (var type in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    target.gameObject.AddComponent(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                        .First(t => t.Name == type && typeof(Component).IsAssignableFrom(t)));
                }
            }
            return root;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;
        public Vector3 localPosition;

        public Transform parent { get; private set; }

        public void SetParent(Transform value)
        {
            parent?.children.Remove(this);
            parent = value;
            value?.children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (var part in path.Split('/'))
            {
                found = found?.children.Find(child => child.gameObject.name == part);
            }
            return found;
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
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

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 zero => new Vector3();
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource
    {
        /// <summary>
        /// No sound device here: prints the clip's name.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("[sound] " + clip.name);
    }

    public static class Resources
    {
        private static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            var directory = Path.Combine(root, Path.GetDirectoryName(path));
            var file = Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : Read(file);
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static T[] LoadAll<T>(string path) where T : Object =>
            Directory.GetFiles(Path.Combine(root, path)).Select(Read).OfType<T>().ToArray();

        private static Object Read(string file)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab": return GameObject.Parse(name, File.ReadAllText(file));
                case ".json": return new TextAsset { name = name, text = File.ReadAllText(file) };
                case ".png": return new Sprite { name = name };
                case ".wav": return new AudioClip { name = name };
                default: return null;
            }
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// In this stub values live in memory only for this process; Unity saves PlayerPrefs
        /// between runs.
        /// </summary>
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll() => values.Clear();
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        Unknown
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
            {
                "zh" => SystemLanguage.Chinese,
                "en" => SystemLanguage.English,
                _ => SystemLanguage.Unknown
            };
    }
}
