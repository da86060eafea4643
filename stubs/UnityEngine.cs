// Stand-in for the Unity engine's object model and frame loop: Object, GameObject, Component,
// Transform, MonoBehaviour, coroutines, Time and SceneManager, with only what the project calls.
// Engine is not Unity's: it is the part that the host drives (frames, prefabs, a fresh start).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            GameObject copy = original.Copy(parent);
            copy.name = original.name + "(Clone)";
            Engine.Wake(copy);
            return copy;
        }

        // The object goes at the end of the frame, as in Unity.
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) => target.keep = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, inScene = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake can follow here: OnEnable and OnDisable, which Unity calls when activation
        /// changes, are never called by this stub.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// A method name that no component has is skipped without notice, and only parameterless
        /// methods are found; Unity's SendMessage reports a missing receiver as an error by
        /// default.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToList()) Engine.Call(c, methodName);
        }

        // Searches the active objects of the scene, newest first.
        public static GameObject Find(string name) => Enumerable.Reverse(Engine.scene).FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component c in components.Skip(1))
            {
                Component clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform) child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            // Only the parent link changes here. localPosition and localRotation stay as they
            // were, so the world position moves, whereas Unity's parent setter keeps the world
            // position and rotation.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        // Runs the routine up to its first yield at once, as Unity does.
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });

        internal override Component Clone()
        {
            var clone = (MonoBehaviour)base.Clone();
            clone.awoken = clone.started = false;
            return clone;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s here, so both values are constants; Unity measures them
        /// anew each frame.
        /// </summary>
        public const float deltaTime = 1 / 60f, smoothDeltaTime = deltaTime;
        public static float time => Engine.frame * deltaTime;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        internal static int frame;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wakeAt;
            public bool endOfFrame;
        }

        // Clears every object, routine, input and cached PlayerPrefs, for a fresh start.
        public static void Reset()
        {
            scene.Clear();
            doomed.Clear();
            routines.Clear();
            frame = 0;
            SceneManager.active = SceneManager.next = null;
            Input.Reset();
            PlayerPrefs.Reset();
        }

        // Takes an object and its children out of the scene: a prefab that Instantiate copies.
        public static void ToAsset(GameObject prefab)
        {
            prefab.inScene = false;
            scene.Remove(prefab);
            foreach (Transform child in prefab.transform) ToAsset(child.gameObject);
        }

        internal static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).First(t => t != null);

        internal static object Call(object target, string method) => target.GetType()
            .GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
            ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);

        // Awake runs once, when a component is in the scene and active.
        internal static void Wake(GameObject g)
        {
            if (!g.inScene || !g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awoken) continue;
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Transform child in g.transform) Wake(child.gameObject);
        }

        // Frame n runs at n/60 s.
        public static void Frame()
        {
            List<MonoBehaviour> live = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started).ToList())
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
            Each(live, "Update");
            Resume(false);
            Each(live, "LateUpdate");
            Resume(true);
            Input.EndFrame();
            foreach (GameObject g in doomed.ToList())
            {
                g.transform.parent = null;
                Drop(g);
            }
            doomed.Clear();
            if (SceneManager.next != null) Open();
            frame++;
        }

        private static void Each(List<MonoBehaviour> live, string method)
        {
            foreach (MonoBehaviour b in live)
                if (!b.gameObject.destroyed && b.gameObject.activeInHierarchy) Call(b, method);
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToList())
            {
                if (r.endOfFrame != endOfFrame || Time.time < r.wakeAt - 0.0001f) continue;
                routines.Remove(r);
                Step(r);
            }
        }

        internal static void Step(Routine r)
        {
            // A routine stops only when its owner is destroyed; Unity also stops an object's
            // coroutines when the object is deactivated.
            if (r.owner.gameObject.destroyed || !r.body.MoveNext()) return;
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            // Any yielded value other than these two, a nested IEnumerator included, waits just
            // one frame here; Unity would run a yielded IEnumerator to its end before resuming.
            r.wakeAt = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : r.endOfFrame ? 0 : 0.001f);
            routines.Add(r);
        }

        private static void Drop(GameObject g)
        {
            // Destroyed objects get no OnDestroy call here, unlike in Unity.
            g.destroyed = true;
            scene.Remove(g);
            foreach (Transform child in g.transform) Drop(child.gameObject);
        }

        // Opens the scene that LoadScene asked for: every object but those kept by DontDestroyOnLoad
        // goes, then the scene's builder runs. The host opens the first scene; later ones open at the
        // end of a frame.
        public static void Open()
        {
            foreach (GameObject g in scene.Where(g => g.transform.parent == null && !g.keep).ToList()) Drop(g);
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
            SceneManager.active = SceneManager.next;
            SceneManager.next = null;
            Console.WriteLine("[scene] " + SceneManager.active);
            SceneManager.builders[SceneManager.active]();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects() => Engine.scene.Where(g => g.transform.parent == null && !g.keep).ToArray();
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string active, next;

        // Whoever builds the scenes registers them by name.
        public static void AddScene(string name, Action build) => builders[name] = build;

        // The switch happens at the end of the frame.
        public static void LoadScene(string sceneName) => next = sceneName;

        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
