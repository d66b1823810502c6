// Stand-in for the Unity engine: the player loop (Awake, Start, Update, coroutines, Invoke, OnGUI,
// deferred Destroy; a script's exception is logged and ends that call only), Time, Input,
// Application, scene loading and GUI.SelectionGrid. Engine is not a Unity type: it holds the few
// calls the start uses to drive the stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<int> mouseDown = new HashSet<int>();
        internal static string gridClick;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string sceneToLoad;
        static bool loading;

        public static string activeScene { get; private set; }
        public static bool quitRequested { get; internal set; }
        /// <summary>The selection grids drawn by the last frame's OnGUI: their entries and selection.</summary>
        public static readonly List<(string[] texts, int selected)> grids = new List<(string[], int)>();

        /// <summary>Builds a scene in code; no object wakes before the whole scene stands, as when a scene loads.</summary>
        public static void LoadScene(string name, Action build)
        {
            scenes[name] = build;
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) go.DestroyTree();
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear();
            activeScene = name;
            loading = true;
            build();
            loading = false;
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) Activated(go);
        }

        internal static void RequestLoad(string name) => sceneToLoad = name;

        /// <summary>Keeps the object out of the scene, as a prefab asset: it only serves Instantiate.</summary>
        public static GameObject Prefab(GameObject go) { go.isAsset = true; return go; }

        public static void PressKey(KeyCode key) => keysDown.Add(key);
        public static void PressMouse(int button) => mouseDown.Add(button);
        /// <summary>Picks, in the next OnGUI, the selection grid entry with this label.</summary>
        public static void PickGridEntry(string label) => gridClick = label;

        /// <summary>Runs one frame of the player loop with the given time step.</summary>
        public static void Frame(float deltaTime)
        {
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name, scenes[name]);
            }
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var b in Behaviours())
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
            Physics2D.Step(deltaTime);
            foreach (var b in Behaviours())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
            foreach (var invoke in invokes.ToArray())
            {
                if (invoke.time > Time.time) continue;
                invokes.Remove(invoke);
                if (invoke.owner && Find(invoke.owner.GetType(), invoke.method) is MethodInfo method) Call(method, invoke.owner, null);
            }
            foreach (var coroutine in coroutines.ToArray())
                if (coroutines.Contains(coroutine) && coroutine.resumeAt <= Time.time) Step(coroutine);
            grids.Clear();
            foreach (var b in Behaviours())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnGUI");
            gridClick = null;
            foreach (var destroy in pendingDestroys.ToArray())
            {
                if (destroy.time > Time.time) continue;
                pendingDestroys.Remove(destroy);
                Object.DestroyImmediate(destroy.target);
            }
            keysDown.Clear();
            mouseDown.Clear();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                foreach (var c in go.components) if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        /// <summary>Wakes the scripts under an object that has just become active in the hierarchy.</summary>
        internal static void Activated(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed) { b.awoken = true; Send(b, "Awake"); }
            foreach (var child in go.transform.children.ToArray()) Activated(child.gameObject);
        }

        /// <summary>Coroutines end when their object leaves the active hierarchy.</summary>
        internal static void Deactivated(GameObject go)
        {
            foreach (var c in go.components) StopCoroutinesOf(c);
            foreach (var child in go.transform.children) Deactivated(child.gameObject);
        }

        internal static void StopCoroutinesOf(Component c) => coroutines.RemoveAll(r => r.owner == c);

        internal static void Step(Coroutine coroutine)
        {
            bool more;
            try { more = coroutine.routine.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine(e); more = false; }
            if (!more) { coroutines.Remove(coroutine); return; }
            object yielded = coroutine.routine.Current;
            coroutine.resumeAt = yielded is WaitForSeconds wait ? Time.time + wait.seconds : Time.time + 1e-6f;
        }

        /// <summary>Calls a message such as Update by name, private or not, if the script has it.</summary>
        internal static void Send(Component target, string message, object argument = null)
        {
            MethodInfo method = Find(target.GetType(), message);
            if (method == null || target.destroyed) return;
            Call(method, target, method.GetParameters().Length == 0 ? null : new[] { argument });
        }

        /// <summary>As the engine does, an exception thrown by a script is logged and ends that call only.</summary>
        static void Call(MethodInfo method, object target, object[] arguments)
        {
            try { method.Invoke(target, arguments); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (found == null || m.GetParameters().Length < found.GetParameters().Length)) found = m;
            return messages[(type, name)] = found;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedTime => time;
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        RightArrow = 275,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => Engine.mouseDown.Contains(button);
        public static bool GetMouseButton(int button) => Engine.mouseDown.Contains(button);
        public static bool anyKeyDown => Engine.keysDown.Count > 0 || Engine.mouseDown.Count > 0;
        public static bool anyKey => anyKeyDown;
    }

    public static class Application
    {
        static string dataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "adumbrate");

        /// <summary>A setting: the start points it at the save folder; the folder is made when read.</summary>
        public static string persistentDataPath
        {
            get { System.IO.Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }

        public static void Quit() => Engine.quitRequested = true;
    }

    public static class GUI
    {
        /// <summary>Returns the entry the user picked this frame, or the selection as it was.</summary>
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            int picked = Array.IndexOf(texts, Engine.gridClick);
            if (Engine.gridClick != null && picked >= 0) { selected = picked; Engine.gridClick = null; }
            Engine.grids.Add((texts, selected));
            return selected;
        }
    }

    public class HideInInspector : Attribute { }
    public class TextAreaAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => Engine.activeScene;
        public GameObject[] GetRootGameObjects()
            => Engine.objects.FindAll(o => o.transform.parent == null && !o.isAsset).ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();
        /// <summary>Builds the scene again once the frame has ended, as the engine does.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
    }
}
