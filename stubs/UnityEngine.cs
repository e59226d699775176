// Stand-in for the game engine (UnityEngine): game objects, components, frames, a text asset bundle and audio that prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies only the name, the active flag and the child hierarchy: no component is cloned
        /// and no Awake runs on the copy, whereas Unity clones every component and gives the copy a
        /// "(Clone)" suffix.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            foreach (Transform child in original.transform) copy.transform.children.Add(Instantiate(child.gameObject).transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new();
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.Awake(behaviour);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name => gameObject.name;
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        public Quaternion localRotation;
        /// <summary>
        /// Returns the angles exactly as set, so a negative angle stays negative, whereas Unity
        /// reports each angle in the range 0 to 360.
        /// </summary>
        public Vector3 localEulerAngles => localRotation.eulerAngles;
        public IEnumerator GetEnumerator() => children.GetEnumerator();

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/')) found = found?.children.Find(child => child.name == part);
            return found;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    // Runs behaviours as the engine does: Awake on creation, then each frame Start once and Update.
    public static class Engine
    {
        static readonly List<MonoBehaviour> behaviours = new();

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            Call(behaviour, "Awake");
        }

        public static void RunFrame()
        {
            // Only the object's own active flag is checked, whereas Unity also skips behaviours
            // that are disabled or whose parent is inactive.
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeSelf).ToList())
            {
                if (!behaviour.started) Call(behaviour, "Start");
                behaviour.started = true;
                Call(behaviour, "Update");
            }
        }

        static void Call(MonoBehaviour behaviour, string message) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    // Holds its Euler angles as given; no rotation maths is needed here.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : MonoBehaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine($"{name} plays {clip.name} at {volumeScale}");
    }

    // Reads a text bundle: a line "AudioClip NAME", or "GameObject ROOT/CHILD/... [inactive]" that adds the path to a model.
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            foreach (string line in new StreamReader(stream).ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] words = line.Split(' ');
                string[] path = words[1].Split('/');
                if (words[0] == "AudioClip") bundle.assets[path[0]] = new AudioClip { name = path[0] };
                if (words[0] != "GameObject") continue;
                if (!bundle.assets.ContainsKey(path[0])) bundle.assets[path[0]] = new GameObject(path[0]);
                Transform parent = ((GameObject)bundle.assets[path[0]]).transform;
                foreach (string part in path.Skip(1))
                {
                    Transform child = parent.Find(part);
                    if (child == null) parent.children.Add(child = new GameObject(part).transform);
                    parent = child;
                }
                parent.gameObject.SetActive(words.Length < 3);
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name) as T;
        public Object LoadAsset(string name) => assets.GetValueOrDefault(name);
    }
}
