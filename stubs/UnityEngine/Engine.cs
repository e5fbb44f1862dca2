// Stand-in for the Unity engine: the player loop, time, input, logging and scene loading.
// No rendering and no sound. A frame lasts a fixed 0.02 s and holds one physics step; the
// scripts get their messages in Unity's order, and an exception in one is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> Invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour behaviour, IEnumerator routine)> Coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static string ActiveScene, PendingScene;
        internal static bool Loading;
        static readonly List<(Object obj, float time)> _destroyLater = new List<(Object, float)>();
        static HashSet<(Collider, Collider)> _overlaps = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Takes a built object tree out of the scene, so that only its copies take part in the frames.
        /// </summary>
        internal static GameObject MakePrefab(GameObject root)
        {
            foreach (var go in root.Tree()) Objects.Remove(go);
            return root;
        }

        internal static void DestroyLater(Object obj, float t) => _destroyLater.Add((obj, Time.time + t));

        /// <summary>
        /// One frame: a pending scene load, then Start, FixedUpdate, physics, Update, invokes,
        /// coroutines, tweens, LateUpdate and the destroys that are due.
        /// </summary>
        internal static void Step()
        {
            if (PendingScene != null) Load();
            Input.NextFrame();
            Time.time += Time.deltaTime;
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) if (b && !b._started && b.gameObject.activeInHierarchy) { b._started = true; Send(b, "Start"); }
            Broadcast("FixedUpdate");
            Physics();
            Broadcast("Update");
            foreach (var call in Invokes.Where(i => i.time <= Time.time).ToList()) {
                Invokes.Remove(call);
                if (call.behaviour) Send(call.behaviour, call.method);
            }
            foreach (var co in Coroutines.ToList()) {
                bool more = false;
                if (co.behaviour && co.behaviour.gameObject.activeInHierarchy) Guard(() => more = co.routine.MoveNext());
                if (!more) Coroutines.Remove(co);
            }
            DG.Tweening.Tween.UpdateAll(Time.deltaTime);
            Broadcast("LateUpdate");
            foreach (var due in _destroyLater.Where(d => d.time <= Time.time).ToList()) {
                _destroyLater.Remove(due);
                if (due.obj) due.obj.DestroyNow();
            }
        }

        static void Load()
        {
            foreach (var go in Objects.ToList()) if (go) go.DestroyNow();
            Invokes.Clear();
            Coroutines.Clear();
            _destroyLater.Clear();
            _overlaps.Clear();
            DG.Tweening.Tween.KillAll();
            ActiveScene = PendingScene;
            PendingScene = null;
            Loading = true;
            Scenes[ActiveScene]();
            Loading = false;
            foreach (var go in Objects.Where(g => g.transform._parent == null).ToList()) go.Wake();
        }

        static void Broadcast(string message)
        {
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) if (b && b._started && b.gameObject.activeInHierarchy) Send(b, message);
        }

        /// <summary>
        /// Each pair of sphere colliders that starts to overlap sends OnTriggerEnter to the scripts of both.
        /// </summary>
        static void Physics()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>()) body.Step(Time.fixedDeltaTime);
            var colliders = Object.FindObjectsOfType<SphereCollider>();
            var overlaps = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++) {
                    SphereCollider a = colliders[i], b = colliders[j];
                    if ((a.transform.position - b.transform.position).magnitude >= a.radius + b.radius) continue;
                    overlaps.Add((a, b));
                    if (_overlaps.Contains((a, b)) || _overlaps.Contains((b, a))) continue;
                    foreach (var s in a.gameObject._components.OfType<MonoBehaviour>().ToList()) Send(s, "OnTriggerEnter", b);
                    foreach (var s in b.gameObject._components.OfType<MonoBehaviour>().ToList()) Send(s, "OnTriggerEnter", a);
                }
            _overlaps = overlaps;
        }

        /// <summary>
        /// Calls the script's method of that name, if it has one.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!_methods.TryGetValue(key, out var method))
                _methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) Guard(() => method.Invoke(behaviour, args));
        }

        internal static void Guard(Action action)
        {
            try {
                action();
            }
            catch (Exception e) {
                e = e is TargetInvocationException { InnerException: not null } ? e.InnerException : e;
                Debug.Log(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    /// <summary>
    /// Input as the host holds it: buttons and keys by name ("Throw", "UpArrow", "mouse0" for the
    /// left mouse button), axes by name, and the mouse position.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<string> Held = new HashSet<string>();
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        static HashSet<string> _now = new HashSet<string>(), _before = new HashSet<string>();
        public static Vector3 mousePosition;

        internal static void NextFrame()
        {
            _before = _now;
            _now = new HashSet<string>(Held);
        }

        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButton(string buttonName) => _now.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => _now.Contains(buttonName) && !_before.Contains(buttonName);
        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetMouseButton(int button) => GetButton("mouse" + button);
        public static bool GetMouseButtonDown(int button) => GetButtonDown("mouse" + button);
        public static bool anyKeyDown => _now.Except(_before).Any();
    }

    public enum KeyCode { None, UpArrow, DownArrow }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>
    /// Scenes are the builders registered in Engine.Scenes; a load takes place at the start of the next frame.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
