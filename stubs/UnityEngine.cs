// Stand-in for the Unity engine (namespace UnityEngine): objects and components, a frame loop
// (the class Engine, which the host drives) that calls Awake, Start, Update, Invoke and coroutines,
// the back key, PlayerPrefs kept in a file, and the device as Application, Screen and SystemInfo
// see it. Only the members that the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    // The frame loop and the current scene, driven by the host (example/, tests/).
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string scene;
        public static bool quit;
        internal static string next;
        internal static double time;
        static readonly List<Pending> pending = new List<Pending>();

        class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public double at;
        }

        public static void PressBack()
        {
            Input.back = true;
        }

        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (!quit && time + Time.deltaTime / 2 < end)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            if (next != null)
            {
                scene = next; next = null;
                objects.Clear(); pending.Clear();
                scenes[scene]();
            }
            time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started).ToList())
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours().ToList())
            {
                Send(b, "Update");
            }
            Input.back = false;
            foreach (Pending p in pending.Where(p => p.at <= time).ToList())
            {
                if (!pending.Remove(p)) { continue; }
                if (p.routine != null) { Step(p); }
                else { Send(p.owner, p.method); }
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>());
        }

        // Calls a method as Unity calls a message or a button's click: an exception is logged, and the game goes on.
        public static void Call(object target, MethodInfo method, params object[] args)
        {
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        internal static void Send(object target, string method)
        {
            MethodInfo m = Method(target, method);
            if (m != null) { Call(target, m); }
        }

        // Finds a method by name as Unity does for messages, Invoke and StartCoroutine: public or not.
        internal static MethodInfo Method(object target, string name)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        static void Log(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }

        internal static void Later(MonoBehaviour owner, string method, float delay)
        {
            pending.Add(new Pending { owner = owner, method = method, at = time + delay });
        }

        internal static void Start(MonoBehaviour owner, IEnumerator routine, string name = null)
        {
            Step(new Pending { owner = owner, routine = routine, method = name });
        }

        // Stops the owner's coroutines that were started by this method's name.
        internal static void Stop(MonoBehaviour owner, string name)
        {
            pending.RemoveAll(p => p.owner == owner && p.routine != null && p.method == name);
        }

        // Runs a coroutine to its next yield: WaitForSeconds resumes it after that long, anything else next frame.
        static void Step(Pending p)
        {
            bool more = false;
            try { more = p.routine.MoveNext(); }
            catch (Exception e) { Log(e); }
            if (!more) { return; }
            WaitForSeconds wait = p.routine.Current as WaitForSeconds;
            p.at = time + (wait != null ? wait.seconds : 0);
            pending.Add(p);
        }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only null tests false here; in Unity, a destroyed object also tests false.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component c in original.GetComponents<Component>())
            {
                copy.Add(c.Copy());
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // A component passed here is left in place, and a GameObject leaves the scene list at
            // once; Unity destroys either kind, and does so at the end of the frame.
            Engine.objects.Remove(obj as GameObject);
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform = new Transform();
        public bool activeSelf { get; private set; } = true;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Add(c);
            return c;
        }

        internal void Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            // Awake is sent even when the object is inactive, unlike Unity, which waits until the
            // object is first active.
            if (c is MonoBehaviour) { Engine.Send(c, "Awake"); }
        }

        public T GetComponent<T>()
        {
            return GetComponents<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.Later(this, methodName, time);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Start(this, routine);
        }

        public void StartCoroutine(string methodName)
        {
            Engine.Start(this, (IEnumerator)Engine.Method(this, methodName).Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.Stop(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    public struct Quaternion
    {
        public float x, y, z, w;
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        public override string ToString()
        {
            return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
        }
    }

    public class Camera : Component
    {
        public Color32 backgroundColor;

        public static Camera main
        {
            // Any camera counts here, the first in scene order, even on an inactive object; Unity
            // returns the first enabled camera tagged MainCamera.
            get { return Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    // Plays nothing: it keeps its states and the one last played, for the host to show.
    public class Animation : Component
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string played;

        public AnimationState this[string name]
        {
            // An unknown state name throws KeyNotFoundException here, whereas Unity returns null.
            get { return states[name]; }
        }

        public void AddState(string name, float length)
        {
            states[name] = new AnimationState { length = length };
        }

        public void Play(string animation)
        {
            played = animation;
        }
    }

    public class AnimationState
    {
        public float speed = 1, time, length;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; } = true;

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static bool back;

        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Escape && back;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // This is a fixed step, 1/60 s at the default rate, unlike Unity's measured time of
            // the last frame; so Run(1.5f) always covers the same number of frames.
            get { return 1f / Application.targetFrameRate; }
        }
    }

    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs
        {
            get
            {
                return prefs ??= File.Exists(path)
                    ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
        }

        public static int GetInt(string key)
        {
            int value;
            Prefs.TryGetValue(key, out value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        static void Save()
        {
            File.WriteAllLines(path, Prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum SystemLanguage { English, Turkish }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static int targetFrameRate = 60;
        public static RuntimePlatform platform = OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "tr" ? SystemLanguage.Turkish : SystemLanguage.English; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }

    public static class Screen
    {
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class WWW
    {
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
