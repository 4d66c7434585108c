// Stand-in for the Unity engine, not the engine: only what the game's scripts call, plus a player loop
// on a simulated clock and two readings (the clip last cross-faded, the scene last loaded) of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject {

        internal static List<GameObject> All = new List<GameObject>();
        internal List<Component> Components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            All.Add(this);
        }

        internal bool ActiveInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.ActiveInHierarchy);

        public void SetActive(bool value) { activeSelf = value; }

        public static GameObject Find(string name) => All.FirstOrDefault(g => g.name == name && g.ActiveInHierarchy);

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!Components.Any(required.Type.IsInstanceOfType))
                {
                    AddComponent(required.Type);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        /// <summary>
        /// Every component that has the method receives it, while Unity sends it only to
        /// MonoBehaviours and by default logs an error when none has the method.
        /// </summary>
        public void SendMessage(string method, object value)
        {
            foreach (var component in Components.ToList())
            {
                component.Call(method, value);
            }
        }
    }

    public class Component {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Calls the method of that name, private too, where the component has one.
        internal void Call(string method, params object[] arguments)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, arguments);
        }
    }

    public class Transform : Component {
        /// <summary>
        /// A plain field: moving a parent leaves its children where they were, unlike Unity, where
        /// children follow their parent.
        /// </summary>
        public Vector3 position;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// Matches direct children by exact name only, while Unity also follows a path such as
        /// 'a/b'.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);
    }

    public class MonoBehaviour : Component {
        internal bool Started;

        public void StartCoroutine(IEnumerator routine) { PlayerLoop.Resume(routine); }
    }

    public class Rigidbody : Component { }
    public class Collider : Component { }
    public class CapsuleCollider : Collider { }

    public class Animation : Component {
        // The stand-in's own reading: the clip last cross-faded.
        public string LastClip;

        public void CrossFade(string clip, float fadeLength) { LastClip = clip; }
    }

    public class WaitForSeconds {
        internal float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public struct Color {
        public static Color black => default;
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        // Equal within a hundred-thousandth of a unit.
        public static bool operator ==(Vector3 a, Vector3 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z) < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        /// <summary>
        /// Every vector hashes to 0 here, unlike Unity, which hashes from x, y and z.
        /// </summary>
        public override int GetHashCode() => 0;
        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        public Type Type;

        public RequireComponent(Type type) { Type = type; }
    }

    public static class Random {
        static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class PlayerPrefs {
        static readonly Dictionary<string, int> saved = new Dictionary<string, int>();

        public static int GetInt(string key) => saved.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) { saved[key] = value; }
    }

    public static class Time {
        public static float time => (float)PlayerLoop.Clock;
    }

    // The stand-in's own player loop, not the engine's API: frames of a fixed step on a simulated clock.
    public static class PlayerLoop {
        const double Step = 0.02;
        internal static double Clock;
        internal static List<(IEnumerator Routine, double Wake)> Waiting = new List<(IEnumerator, double)>();

        // Runs a routine up to its next yield; a WaitForSeconds sets when it goes on (less a margin for float
        // seconds), anything else waits a frame.
        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Waiting.Add((routine, Clock + (routine.Current is WaitForSeconds wait ? wait.Seconds : 0) - 1e-4));
            }
        }

        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds / Step); frame++)
            {
                var scripts = GameObject.All.SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList();
                foreach (var script in scripts.Where(s => s.gameObject.ActiveInHierarchy))
                {
                    if (!script.Started)
                    {
                        script.Started = true;
                        // Awake and OnEnable are never called here, while Unity calls them before
                        // Start.
                        script.Call("Start");
                    }
                    script.Call("Update");
                }
                foreach (var entry in Waiting.ToList())
                {
                    if (entry.Wake <= Clock && Waiting.Remove(entry))
                    {
                        Resume(entry.Routine);
                    }
                }
                Clock += Step;
            }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Component {
        public Vector3 destination;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component {
        public string text;
    }

    public class Image : Component {
        /// <summary>
        /// Takes any value here, while Unity clamps fillAmount to 0..1.
        /// </summary>
        public float fillAmount;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager {
        // The stand-in's own reading: the scene last loaded.
        public static string Loaded;

        /// <summary>
        /// Takes effect at once and creates nothing, while Unity loads on the next frame and builds
        /// the scene's objects.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            GameObject.All.Clear();
            PlayerLoop.Waiting.Clear();
            Loaded = sceneName;
        }
    }
}
