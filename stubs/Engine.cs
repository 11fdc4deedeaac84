// Stand-in for the Unity engine: the frame loop that the host steps, with time, input, invokes,
// coroutines and deferred destroys, and the console.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due, rate;
        }

        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(GameObject obj, float due)> destroys = new List<(GameObject, float)>();

        // The layer names of the project's settings, filled by the host.
        public static readonly string[] layers = new string[32];

        // A prefab stays out of the running frame; Instantiate makes live copies of it.
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.prefab = true;
            return prefab;
        }

        public static void Step(float deltaTime)
        {
            DestroyDue();
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            SceneManager.LoadPending();

            // No gravity and no collision response: the host places bodies where physics would.
            foreach (Rigidbody rb in Active<Rigidbody>())
                if (!rb.isKinematic)
                    rb.transform.position += rb.velocity * deltaTime;
            foreach (NavMeshAgent agent in Active<NavMeshAgent>())
                agent.Step(deltaTime);

            foreach (MonoBehaviour mb in Active<MonoBehaviour>())
            {
                if (mb.enabled && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            // Only Start and Update are sent each frame; Unity also calls FixedUpdate and
            // LateUpdate, which no script receives here.
            foreach (MonoBehaviour mb in Active<MonoBehaviour>())
                if (mb.enabled && mb.gameObject.activeInHierarchy)
                    Call(mb, "Update");

            foreach (Invocation invocation in invokes.ToArray())
            {
                if (invocation.due > Time.time)
                    continue;
                if (invocation.rate < 0 || invocation.owner.gameObject.destroyed)
                    invokes.Remove(invocation);
                else
                    invocation.due += invocation.rate;
                if (!invocation.owner.gameObject.destroyed)
                    Call(invocation.owner, invocation.method);
            }

            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(coroutine);
                else if (Time.frameCount > coroutine.frame && Time.time >= coroutine.resumeAt && !coroutine.MoveNext())
                    coroutines.Remove(coroutine);
            }

            DestroyDue();
            Input.EndFrame();
        }

        // Clears the scene and the engine's state, for a new run in the same process.
        public static void Reset()
        {
            GameObject.all.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            Time.time = Time.deltaTime = Time.frameCount = 0;
            Input.axes.Clear();
            Input.buttons.Clear();
            Input.EndFrame();
            Input.mouseScrollDelta = new Vector2(0, 0);
            SceneManager.Reset();
            EventSystem.current = null;
            Cursor.lockState = CursorLockMode.None;
        }

        internal static T[] Active<T>() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        // Unity's messages are found by name, private methods included.
        internal static void Call(MonoBehaviour mb, string method, object arg = null)
        {
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy)
                Call(mb, "OnEnable");
        }

        // Sends Awake and OnEnable, or OnDisable, to what the change turns on or off.
        internal static void Change(GameObject root, Action change)
        {
            GameObject[] tree = root.Tree().ToArray();
            bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < tree.Length; i++)
            {
                if (tree[i].activeInHierarchy == before[i])
                    continue;
                foreach (MonoBehaviour mb in tree[i].components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!before[i])
                        Wake(mb);
                    else if (mb.enabled)
                        Call(mb, "OnDisable");
                }
            }
        }

        private static void DestroyDue()
        {
            foreach ((GameObject obj, float due) in destroys.ToArray())
            {
                if (due > Time.time)
                    continue;
                destroys.Remove((obj, due));
                if (obj.destroyed)
                    continue;
                Change(obj, () =>
                {
                    foreach (GameObject g in obj.Tree())
                        g.destroyed = true;
                });
                obj.transform.parent?.children.Remove(obj.transform);
                GameObject.all.RemoveAll(g => g.destroyed);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    // The host sets the axes, the held buttons (mouse buttons as "mouse 0") and the scroll;
    // Down and Up come from the change since the last frame.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttons = new HashSet<string>();
        public static Vector2 mouseScrollDelta;
        private static readonly HashSet<string> lastButtons = new HashSet<string>();

        /// <summary>
        /// Gives the host's value at once, and 0 for an axis never set; Unity's GetAxis smooths
        /// keyboard axes by the Input Manager's settings and throws for an axis that is not
        /// defined.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        /// <summary>
        /// A button that was never set reads as released here; Unity throws for a button name that
        /// is not defined in the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName) && !lastButtons.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !buttons.Contains(buttonName) && lastButtons.Contains(buttonName);
        public static bool GetMouseButtonDown(int button) => GetButtonDown("mouse " + button);

        internal static void EndFrame()
        {
            lastButtons.Clear();
            lastButtons.UnionWith(buttons);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Draws nothing; Unity shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }
}
