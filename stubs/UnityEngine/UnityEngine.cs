// A stand-in for the Unity engine, not the engine: only the members that the launcher's scripts call,
// and a frame loop (MonoBehaviour.Frame) that the example drives in the engine's place.
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Quaternion rotation;
    }

    public class GameObject
    {
        readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf = true;

        public GameObject() { transform = AddComponent<Transform>(); }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Unity's SetActive also calls OnEnable or OnDisable on the object's scripts; this stub
        /// only sets the flag.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
    }

    public class MonoBehaviour : Component
    {
        bool started;
        readonly List<(IEnumerator routine, DateTime until)> routines = new List<(IEnumerator, DateTime)>();

        public void StartCoroutine(IEnumerator routine)
        {
            try
            {
                if (!routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return;
            }
            routines.Add((routine, DateTime.Now.AddSeconds((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        // One frame: each behaviour's Start once before its first Update, then Update, then every coroutine
        // whose wait is over goes on. Answers whether any coroutine is still running.
        public static bool Frame(params MonoBehaviour[] behaviours)
        {
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours) behaviour.Call("Update");
            foreach (var behaviour in behaviours)
                foreach (var due in behaviour.routines.Where(r => r.until <= DateTime.Now).ToList())
                {
                    behaviour.routines.Remove(due);
                    behaviour.StartCoroutine(due.routine);
                }
            return behaviours.Any(b => b.routines.Count > 0);
        }

        void Call(string name) =>
            GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    /// <summary>
    /// This stub measures the wait in wall-clock time from DateTime.Now, whereas Unity's
    /// WaitForSeconds counts scaled game time.
    /// </summary>
    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation { }

    // Turns about z alone, in degrees: the launcher turns nothing else.
    public struct Quaternion
    {
        float z;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { z = (a.z + b.z) % 360 };
        public override string ToString() => FormattableString.Invariant($"({z} degrees about z)");
    }

    public static class Screen
    {
        // Nothing is drawn here.
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
        /// <summary>
        /// Unity hands the URL to the system to open; this stub only prints it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);

        public static T FromJson<T>(string json)
        {
            var obj = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            try
            {
                JsonConvert.PopulateObject(json, obj);
            }
            catch (JsonException e)
            {
                throw new ArgumentException(e.Message, e);
            }
            return obj;
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component { public float value; }
    public class Text : Component { public string text; }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; private set; } = "";
        internal virtual void Receive(byte[] data) => text = Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path) { this.path = path; }
        internal override void Receive(byte[] data) => File.WriteAllBytes(path, data);
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError }
        public Result result { get; private set; }
        static readonly HttpClient client = new HttpClient();
        string url;
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        // The request is done before this returns; a failed one receives nothing and is a ConnectionError.
        public AsyncOperation SendWebRequest()
        {
            try
            {
                var uri = new Uri(url);
                downloadHandler.Receive(uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : client.GetByteArrayAsync(uri).Result);
                result = Result.Success;
            }
            catch (Exception) { result = Result.ConnectionError; }
            return new AsyncOperation();
        }

        /// <summary>
        /// Empty here; Unity's Dispose releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
