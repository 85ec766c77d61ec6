// Stand-in for the Unity engine's player loop (UnityEngine): scene loading, Awake/Start/Update,
// coroutines, the fixed game clock, SceneManager, Application, Debug and Gizmos. Not Unity's code.
// The host in play/ registers each scene's builder and runs the frames; Engine is its handle.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        static bool loading;
        static string pendingScene;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static string sceneName { get; private set; }
        public static bool quit;

        public static void AddScene(string name, Action build) { builders[name] = build; }

        // Unloads every object, seeds Random anew so that a run repeats, builds the named scene, then
        // wakes it in creation order.
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            Random.InitState(1);
            quit = false;
            sceneName = name;
            loading = true;
            builders[name]();
            loading = false;
            foreach (GameObject go in objects.ToArray()) Wake(go);
        }

        internal static void Register(Component c) { components.Add(c); }

        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken && go.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        // Deactivating an object stops the coroutines of its behaviours.
        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine co in coroutines)
                if (!co.owner.gameObject.activeInHierarchy) co.done = true;
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length > 0) return;
            // The return value is dropped, so an IEnumerator Start never runs its body, unlike
            // Unity, which runs such a Start as a coroutine.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static bool Live(Component c) => c is MonoBehaviour b && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        // One frame: Start, Update, coroutines, tweens, end of frame, then a pending scene load.
        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            for (bool again = true; again;)
            {
                again = false;
                foreach (Component c in components.ToArray())
                    if (Live(c) && !((MonoBehaviour)c).started)
                    {
                        ((MonoBehaviour)c).started = again = true;
                        Call((MonoBehaviour)c, "Start");
                    }
            }
            foreach (Component c in components.ToArray())
                if (Live(c) && ((MonoBehaviour)c).started) Call((MonoBehaviour)c, "Update");
            Resume(co => co.waitFor is WaitForSeconds ? Time.time >= co.resumeAt : !(co.waitFor is WaitForEndOfFrame) && co.frame < frame);
            DG.Tweening.DOTween.Step(Time.deltaTime);
            Resume(co => co.waitFor is WaitForEndOfFrame);
            coroutines.RemoveAll(co => co.done);
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        static void Resume(Predicate<Coroutine> due)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && due(co))
                    co.Step();
        }

        internal static void RequestScene(string name) { pendingScene = name; }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 second, so Time.time grows by that much each frame; Unity's deltaTime is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
        /// <summary>
        /// Draws nothing in this stub; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing here, unlike Unity, which draws the cube in the Scene view.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class Application
    {
        /// <summary>
        /// Only raises Engine.quit for the host to read, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit() { Engine.quit = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}
