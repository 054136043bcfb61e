// A stand-in for the Unity engine, not Unity itself: only the members that the scripts in src/ call,
// and Engine, the frame loop that the Unity player would run. No rendering, physics or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;
        public static void Destroy(GameObject obj, float t = 0) => Engine.destroys.Add((obj, Engine.time + t));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            // The rotation argument is ignored and the copy gets zero angles, unlike Unity, which
            // applies the given rotation.
            copy.transform.angles = new Vector3();
            return copy;
        }

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = GameObject.Copy(original, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.scene.Add(this);
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.position = original.transform.position;
            copy.transform.angles = original.transform.angles;
            copy.transform.SetParent(parent);
            copy.components = original.components.Select(c => c.Clone(copy)).ToList();
            original.transform.children.ForEach(child => Copy(child.gameObject, copy.transform));
            return copy;
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and Start wait for the next Engine.Frame, unlike Unity, which calls Awake
            // inside AddComponent on an active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Any tag with no active match gives null here, unlike Unity, which throws for a tag that
        /// is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component component in components.ToList())
            {
                received |= Engine.Send(component, methodName, value);
            }
            if (!received)
            {
                MonoBehaviour.print("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal Component Clone(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        internal Vector3 angles;
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 forward
        {
            get
            {
                double x = angles.x * Math.PI / 180, y = angles.y * Math.PI / 180;
                return new Vector3((float)(Math.Sin(y) * Math.Cos(x)), (float)-Math.Sin(x), (float)(Math.Cos(y) * Math.Cos(x)));
            }
        }

        public Transform root => parent == null ? this : parent.root;
        /// <summary>
        /// Adds to the Euler angles, unlike Unity, which composes the turn with the current
        /// rotation in local space.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => angles = angles + new Vector3(xAngle, yAngle, zAngle);
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            // A child's position stays its own value and does not follow its parent, unlike Unity,
            // where a child moves with its parent.
            newParent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Console.WriteLine(message);
        public void Invoke(string methodName, float time) => Engine.After(this, time, () => Engine.Send(this, methodName));

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Steps keep running while the object is inactive and stop only when it is
                // destroyed, unlike Unity, which stops a behaviour's coroutines when its object is
                // deactivated.
                Engine.After(this, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => StartCoroutine(routine));
            }
        }
    }

    /// <summary>
    /// The stand-in's player: the scene's objects, the waits in scaled time, and the frame loop.
    /// </summary>
    public static class Engine
    {
        public static List<GameObject> scene = new List<GameObject>();
        internal static float time;
        internal static List<(Object owner, float due, Action action)> timers = new List<(Object, float, Action)>();
        internal static List<(GameObject obj, float due)> destroys = new List<(GameObject, float)>();
        static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();

        /// <summary>Unloads the scene, empties its waits, and sets the time scale back to 1.</summary>
        public static void Clear()
        {
            scene.ToList().ForEach(Destroy);
            timers.Clear();
            destroys.Clear();
            awoken.Clear();
            started.Clear();
            time = 0;
            Time.timeScale = 1;
        }

        /// <summary>Runs one frame of the given length, as the Unity player does.</summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy && awoken.Add(b)))
            {
                Send(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy && b.enabled && started.Add(b)))
            {
                Send(behaviour, "Start");
            }
            if (Time.timeScale != 0)
            {
                // Runs FixedUpdate once per frame, whatever the frame's length, unlike Unity,
                // which runs it at a fixed step, zero or more times a frame.
                Run("FixedUpdate");
            }
            Run("Update");
            foreach (var timer in timers.Where(t => t.due <= time).ToList())
            {
                timers.Remove(timer);
                if (timer.owner is null || timer.owner)
                {
                    timer.action();
                }
            }
            foreach (var destroy in destroys.Where(d => d.due <= time).ToList())
            {
                destroys.Remove(destroy);
                Destroy(destroy.obj);
            }
        }

        internal static void After(Object owner, float seconds, Action action) => timers.Add((owner, time + seconds, action));

        /// <summary>Calls a message by name, private ones and those of base classes included.</summary>
        internal static bool Send(object target, string name, params object[] args)
        {
            MethodInfo method = null;
            for (Type type = target.GetType(); method == null && type != null; type = type.BaseType)
            {
                method = type.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                MonoBehaviour.print(e.InnerException.GetType().Name + " in " + target.GetType().Name + "." + name + ": " + e.InnerException.Message);
            }
            return true;
        }

        static List<MonoBehaviour> Behaviours() => scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        static void Run(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.gameObject.activeInHierarchy && behaviour.enabled && started.Contains(behaviour))
                {
                    Send(behaviour, message);
                }
            }
        }

        static void Destroy(GameObject obj)
        {
            obj.components.OfType<MonoBehaviour>().Where(awoken.Remove).ToList().ForEach(b => Send(b, "OnDestroy"));
            obj.destroyed = true;
            obj.transform.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            scene.Remove(obj);
            obj.transform.children.ToList().ForEach(child => Destroy(child.gameObject));
            obj.transform.SetParent(null);
        }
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target + current * -1;
            float distance = (float)Math.Sqrt(toTarget.x * toTarget.x + toTarget.y * toTarget.y + toTarget.z * toTarget.z);
            return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float MoveTowards(float current, float target, float maxDelta) => Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize;
        public float aspect;

        /// <summary>
        /// Throws when no active object has the MainCamera tag, unlike Unity, which gives null.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }

    public class Collision
    {
        public GameObject gameObject;

        public Collision(GameObject other) => gameObject = other;
        public Collider collider => gameObject.GetComponent<Collider>();
        public Transform transform => gameObject.transform;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider { }

    public class Animator : Behaviour { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public class Material : Object { }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) => values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Scenes are not in this project: a load only sets loadedLevel and says so.</summary>
    public static class Application
    {
        public static int loadedLevel;

        public static void LoadLevelAsync(int index) => SceneManagement.SceneManager.LoadScene(index);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Application.loadedLevel = sceneBuildIndex;
            MonoBehaviour.print("Scene " + sceneBuildIndex + " loaded");
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }
}
