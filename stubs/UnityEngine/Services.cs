// Stand-in for Unity's engine services (not Unity): logging, platform, prefs, input, cameras, physics, rendering, audio, scenes, sign-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static NetworkReachability? _reachability;

        /// <summary>
        /// This can be set here, whereas in Unity it is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; }
        public static readonly List<string> openedURLs = new List<string>();

        /// <summary>The machine's real network state, unless the host has set one.</summary>
        public static NetworkReachability internetReachability
        {
            get { return _reachability ?? (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable); }
            set { _reachability = value; }
        }

        /// <summary>
        /// The URL is recorded and printed but not opened, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Console.WriteLine("Open URL: " + url);
        }

        internal static void Reset()
        {
            _reachability = null;
            platform = RuntimePlatform.LinuxPlayer;
            openedURLs.Clear();
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }

        public static string deviceModel { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "") { object v; return _values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { _values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return _values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { _values[key] = value; }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key) { _values.Remove(key); }
        public static void DeleteAll() { _values.Clear(); }
    }

    public static class Resources
    {
        // Art and prefabs are not shipped: a blank object named after the path, outside the scene.
        public static Object Load(string path) { return new GameObject(path, false); }
    }

    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>Reads the state that the host sets before a frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _lastKeys = new HashSet<KeyCode>();
        static readonly bool[] _mouse = new bool[3], _lastMouse = new bool[3];
        static readonly List<Touch> _touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return _touches.Count; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        public static bool GetKeyUp(KeyCode key) { return !_keys.Contains(key) && _lastKeys.Contains(key); }
        public static bool GetMouseButton(int button) { return _mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return _mouse[button] && !_lastMouse[button]; }
        public static bool GetMouseButtonUp(int button) { return !_mouse[button] && _lastMouse[button]; }

        /// <summary>
        /// Unity's Input has no setters; here the host sets the state for the coming frame, and
        /// EndFrame makes it the previous frame's state for the Down and Up checks.
        /// </summary>
        public static void SetKey(KeyCode key, bool down) { if (down) _keys.Add(key); else _keys.Remove(key); }
        public static void SetMouseButton(int button, bool down) { _mouse[button] = down; }
        public static void SetTouches(params Touch[] touches) { _touches.Clear(); _touches.AddRange(touches); }

        internal static void EndFrame()
        {
            _lastKeys.Clear();
            _lastKeys.UnionWith(_keys);
            Array.Copy(_mouse, _lastMouse, 3);
        }

        internal static void Reset()
        {
            _keys.Clear();
            _touches.Clear();
            Array.Clear(_mouse, 0, 3);
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is a fixed 1280 by 720 unless the host changes it, whereas Unity's is read-only
        /// and comes from the display.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>A plain perspective camera; Camera.main is the enabled one on the active object named MainCamera.</summary>
    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;
        public float fieldOfView = 60f;
        float? _aspect;

        public float aspect { get { return _aspect ?? (float)Screen.width / Screen.height; } set { _aspect = value; } }

        public static Camera main
        {
            // Unity picks the camera by the MainCamera tag, not by the object's name.
            get { return Host.objects.Where(o => o.name == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        // The point's direction in camera space, at distance 1 along the view axis.
        Vector3 ViewDirection(Vector3 screen)
        {
            float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3((2 * screen.x / Screen.width - 1) * t * aspect, (2 * screen.y / Screen.height - 1) * t, 1);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var d = ViewDirection(position);
            return new Ray(transform.position + transform.rotation * (d * nearClipPlane), transform.rotation * d);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
        public float distance;
    }

    public class BoxCollider : Behaviour
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        // Hits the nearest enabled box collider on an active object.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var box in Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<BoxCollider>()).Where(b => b.enabled))
            {
                var o = box.transform.InverseTransformPoint(ray.origin);
                var d = box.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
                float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
                float[] min = { box.center.x - box.size.x / 2, box.center.y - box.size.y / 2, box.center.z - box.size.z / 2 };
                float[] max = { box.center.x + box.size.x / 2, box.center.y + box.size.y / 2, box.center.z + box.size.z / 2 };
                // near starts at 0, so a ray that starts inside a box hits it at distance 0,
                // whereas Unity's raycasts do not hit a collider that the ray starts inside.
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(ds[i]) < 1e-8f)
                    {
                        if (os[i] < min[i] || os[i] > max[i]) far = -1;
                        continue;
                    }
                    float t1 = (min[i] - os[i]) / ds[i], t2 = (max[i] - os[i]) / ds[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hitInfo.distance)
                    hitInfo = new RaycastHit { transform = box.transform, distance = near, point = ray.origin + ray.direction * near };
            }
            return hitInfo.transform != null;
        }
    }

    /// <summary>Keeps what was drawn: the shape, two points (from and to, or centre and size) and the colour.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static readonly List<Tuple<string, Vector3, Vector3, Color>> drawn = new List<Tuple<string, Vector3, Vector3, Color>>();

        public static void DrawLine(Vector3 from, Vector3 to) { drawn.Add(Tuple.Create("line", from, to, color)); }
        public static void DrawCube(Vector3 center, Vector3 size) { drawn.Add(Tuple.Create("cube", center, size, color)); }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];

        // Each vertex normal is the normalized sum of the normals of the triangles that use it.
        public void RecalculateNormals()
        {
            normals = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                var n = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                normals[a] += n; normals[b] += n; normals[c] += n;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// With no material set, this gives a new blank Material, whereas Unity gives a copy of the
        /// shared material.
        /// </summary>
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>Keeps the names of the clips played, last one last.</summary>
    public class Animation : Behaviour
    {
        public readonly List<string> played = new List<string>();

        /// <summary>
        /// This always returns true, even for a clip name that does not exist, whereas Unity
        /// returns false when the animation cannot be played.
        /// </summary>
        public bool Play(string animation)
        {
            played.Add(animation);
            return true;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
            Console.WriteLine("Sound: " + (clip != null ? clip.name : "none"));
        }
    }

    /// <summary>The device's sign-in stand-in: Authenticate succeeds only when the host has signed an account in.</summary>
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
        public static SocialPlatforms.ISocialPlatform Active { get; } = new SocialPlatforms.LocalUser();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public sealed class LocalUser : ILocalUser, ISocialPlatform
    {
        static string _accountId, _accountName;

        public string id { get; private set; }
        public string userName { get; private set; }
        public bool authenticated { get; private set; }
        public ILocalUser localUser { get { return this; } }

        /// <summary>The host signs an account in on the device.</summary>
        public static void SignIn(string accountId, string accountName)
        {
            _accountId = accountId;
            _accountName = accountName;
        }

        // Answers on the next frame.
        public void Authenticate(Action<bool> callback)
        {
            Host.nextFrame.Add(() =>
            {
                authenticated = _accountId != null;
                id = _accountId;
                userName = _accountName;
                callback(authenticated);
            });
        }

        internal static void Reset()
        {
            SignIn(null, null);
            var user = (LocalUser)Social.Active;
            user.authenticated = false;
            user.id = user.userName = null;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public bool isLoaded { get { return SceneManager.loaded.Contains(name); } }
    }

    /// <summary>A scene is a name; loading one replaces every object that DontDestroyOnLoad does not keep.</summary>
    public static class SceneManager
    {
        internal static readonly List<string> loaded = new List<string>();
        static readonly List<AsyncOperation> _operations = new List<AsyncOperation>();
        static string _active;

        public static Scene GetActiveScene() { return new Scene { name = _active }; }
        /// <summary>
        /// Any name gives a Scene here, loaded or not, whereas Unity gives an invalid Scene for a
        /// scene that is not loaded.
        /// </summary>
        public static Scene GetSceneByName(string name) { return new Scene { name = name }; }

        // Loading takes one frame; progress then waits at 0.9 while activation is not allowed.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            op.finish = () =>
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) return false;
                Host.ReplaceScene();
                loaded.Clear();
                loaded.Add(sceneName);
                _active = sceneName;
                return true;
            };
            _operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!loaded.Contains(sceneName)) return null;
            var op = new AsyncOperation();
            op.finish = () => { loaded.Remove(sceneName); return true; };
            _operations.Add(op);
            return op;
        }

        // Operations run in order: one held by allowSceneActivation stalls those after it, as in Unity.
        internal static void EndFrame()
        {
            foreach (var op in _operations.ToList())
            {
                if (op.startFrame == Host.frame || !op.finish()) break;
                op.progress = 1f;
                op.isDone = true;
                _operations.Remove(op);
            }
        }

        internal static void Reset(string scene)
        {
            _operations.Clear();
            loaded.Clear();
            loaded.Add(scene);
            _active = scene;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> finish;
        internal readonly int startFrame = Host.frame;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
