// Stand-in for the Unity engine: time, the controller, the log, scene loading, and the host's
// frame loop, which the start and the tests drive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static Action<string> log = Console.WriteLine;
        public static bool quit;
        internal static string scene, pending;
        internal static readonly Dictionary<GameObject, float> doomed = new Dictionary<GameObject, float>();

        // Removes the scene's objects and builds the named scene with its registered builder.
        public static void Load(string name)
        {
            objects.Clear();
            doomed.Clear();
            pending = null;
            scene = name;
            scenes[name]();
        }

        public static void Frame()
        {
            Time.frameCount++;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awake))
            {
                b.awake = true;
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            SendAll("FixedUpdate");
            Physics.Step();
            SendAll("Update");
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
            {
                foreach (var r in b.routines.Where(r => r.at <= Time.time).ToArray())
                {
                    b.routines.Remove(r);
                    b.Resume(r.routine, r.name);
                }
            }
            SendAll("LateUpdate");
            foreach (GameObject o in doomed.Where(d => d.Value <= Time.time).Select(d => d.Key).ToArray())
            {
                objects.Remove(o);
                doomed.Remove(o);
            }
            Input.before = new HashSet<KeyCode>(Input.held);
            if (pending != null) Load(pending);
        }

        static MonoBehaviour[] Behaviours() => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();

        static void SendAll(string message)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Send(b, message);
        }

        // Messages are found by name, private or public, as Unity finds them.
        internal static object Send(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
    }

    public static class Time
    {
        internal static int frameCount;
        /// <summary>
        /// Every frame lasts a fixed 0.02 s, unlike Unity, where deltaTime varies from frame to
        /// frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => frameCount * deltaTime;
    }

    public enum KeyCode { C, Joystick1Button3, Joystick1Button4, Joystick1Button5, Joystick2Button3 }

    public static class Input
    {
        // The controller's state, which the host sets.
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> before = new HashSet<KeyCode>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        /// <summary>
        /// GetAxisRaw returns exactly what GetAxis returns, whereas in Unity only GetAxis is
        /// smoothed.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    }

    public static class Debug
    {
        // There is no screen to draw on.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        /// <summary>
        /// Only sets the flag that the start's loop reads, whereas Unity closes the player.
        /// </summary>
        public static void Quit() => Host.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    // A load takes effect at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.pending = sceneName;
        /// <summary>
        /// Returns nothing, unlike Unity's LoadSceneAsync, which returns an AsyncOperation.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => Host.pending = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Host.scene };
    }
}
