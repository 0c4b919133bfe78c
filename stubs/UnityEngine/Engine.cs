// Stand-in for the Unity engine's object model and frame loop (not Unity): objects, components, lifecycle, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Unlike Unity, which copies the original with its components and children and gives back
        /// a clone of the same type, this stub returns a new, empty GameObject named after the
        /// original, even when a component is passed.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return new GameObject(original.name + "(Clone)");
        }

        // Deferred to the end of the frame.
        public static void Destroy(Object obj)
        {
            Host.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool _active = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // UI and scene objects share one transform class here.
            transform = new RectTransform();
            Attach(transform);
            if (inScene) Host.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        /// <summary>
        /// Only Awake runs on activation here, while Unity also calls OnEnable and OnDisable when
        /// the active state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            _active = value;
            AwakeAll();
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (var t in GetComponentsInChildren<Transform>(true)) t.gameObject._active = state;
            AwakeAll();
        }

        // Awake runs once, as soon as the object is active in the hierarchy.
        void AwakeAll()
        {
            foreach (var b in GetComponentsInChildren<MonoBehaviour>()) b.WakeUp();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            var b = c as MonoBehaviour;
            if (b != null) b.WakeUp();
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(components.OfType<T>());
                foreach (var child in transform.children.ToList()) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        /// <summary>
        /// The whole name is compared here, while Unity's Find also reads a name that contains '/'
        /// as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        // Calls the named method on every script of this object, as a button does.
        public void SendMessage(string methodName, object value = null)
        {
            // When no script has a matching method, nothing happens here, while Unity by default
            // logs an error; methods are picked only by parameter count, 0 for a null value and 1
            // otherwise.
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                var method = Host.FindMethod(b.GetType(), methodName, value == null ? 0 : 1);
                if (method != null) method.Invoke(b, value == null ? null : new[] { value });
            }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        /// <summary>
        /// No OnDisable or OnDestroy is called on the scripts, as Unity would call them; they are
        /// only marked destroyed so that they compare equal to null.
        /// </summary>
        internal void Kill()
        {
            destroyed = true;
            foreach (var c in components) c.destroyed = true;
            foreach (var child in transform.children.ToList()) child.gameObject.Kill();
            Host.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag here: Unity calls OnEnable or OnDisable when it changes.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void WakeUp()
        {
            if (awoken || !gameObject.activeInHierarchy) return;
            awoken = true;
            Host.Call(this, "Awake");
        }

        /// <summary>
        /// Unity refuses to start a coroutine on an inactive object, but this stub runs the first
        /// step anyway and ends the coroutine at the next frame's Step.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            Host.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(Tuple.Create(this, methodName, Time.time + time));
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _waitFor;
        float _resumeAt;
        int _yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        // Every yield lasts at least until the next frame.
        internal void Step()
        {
            if (done) return;
            if (_owner == null || !_owner.gameObject.activeInHierarchy) { done = true; return; }
            if (Host.frame <= _yieldFrame) return;
            var op = _waitFor as AsyncOperation;
            var www = _waitFor as WWW;
            var co = _waitFor as Coroutine;
            if (_waitFor is WaitForSeconds && Time.time < _resumeAt || op != null && !op.isDone || www != null && !www.isDone || co != null && !co.done) return;
            Advance();
        }

        internal void Advance()
        {
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                if (!top.MoveNext()) { _stack.Pop(); continue; }
                var nested = top.Current as IEnumerator;
                if (nested != null) { _stack.Push(nested); continue; }
                _waitFor = top.Current;
                _yieldFrame = Host.frame;
                var seconds = _waitFor as WaitForSeconds;
                if (seconds != null) _resumeAt = Time.time + seconds.seconds;
                return;
            }
            done = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                // Unity keeps the world position, rotation and scale when the parent changes, but
                // here the local values stay as they are, so the world pose follows the new
                // parent.
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = (_parent == null ? point : _parent.InverseTransformPoint(point)) - localPosition;
            p = Quaternion.Inverse(localRotation) * p;
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
    }

    public class RectTransform : Transform { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    /// <summary>
    /// The host's part, which Unity itself plays: it resets the world and plays frames.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static int frame;

        /// <summary>Destroys every object and clears the engine's, the store's and the plug-ins' state.</summary>
        public static void Reset(string scene = "Main")
        {
            foreach (var o in objects.ToList()) o.Kill();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            nextFrame.Clear();
            Time.time = 0;
            Time.timeScale = 1f;
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Application.Reset();
            Gizmos.drawn.Clear();
            SceneManagement.SceneManager.Reset(scene);
            SocialPlatforms.LocalUser.Reset();
            Purchasing.UnityPurchasing.Reset();
            com.adjust.sdk.Adjust.Reset();
            Adverty.AdvertySettings.mainCamera = null;
        }

        /// <summary>Plays the given number of frames, each deltaTime seconds long.</summary>
        public static void Play(int frames = 1, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        /// <summary>Plays frames until done() holds or timeoutMs of real time pass; answers from the network arrive meanwhile.</summary>
        public static bool PlayUntil(Func<bool> done, int timeoutMs = 10000, float deltaTime = 1f / 60f)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) return false;
                Frame(deltaTime);
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Sets a serialized field of a script, as the scene file does in Unity.</summary>
        public static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var action in nextFrame.ToList()) { nextFrame.Remove(action); action(); }
            // Each frame calls only Start and Update; the FixedUpdate, LateUpdate, OnEnable and
            // OnDestroy messages that Unity sends are never sent here.
            foreach (var b in Live().Where(b => !b.started).ToList()) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live().Where(b => b.started).ToList()) Call(b, "Update");
            foreach (var i in invokes.Where(i => i.Item3 <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.Item1 != null) Call(i.Item1, i.Item2);
            }
            foreach (var c in coroutines.ToList()) c.Step();
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
            foreach (var o in pendingDestroy.ToList())
            {
                var go = o as GameObject;
                if (go != null) go.Kill(); else { o.destroyed = true; ((Component)o).gameObject.components.Remove((Component)o); }
            }
            pendingDestroy.Clear();
            SceneManagement.SceneManager.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.ToList().Where(o => o.activeInHierarchy && !pendingDestroy.Contains(o))
                          .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken && !b.destroyed);
        }

        // Destroys every object that no DontDestroyOnLoad keeps, as a new scene does.
        internal static void ReplaceScene()
        {
            foreach (var o in objects.Where(o => !o.transform.root.gameObject.kept).ToList()) o.Kill();
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            for (; type != null; type = type.BaseType)
            {
                var m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
                if (m != null) return m;
            }
            return null;
        }

        internal static void Call(MonoBehaviour target, string name)
        {
            var method = FindMethod(target.GetType(), name, 0);
            if (method == null) return;
            var routine = method.Invoke(target, null) as IEnumerator;
            if (routine != null) target.StartCoroutine(routine);
        }
    }
}
