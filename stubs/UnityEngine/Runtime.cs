// Stand-in for the Unity engine: frame time, keys, scene loading, and the host's side of the
// frame loop (EngineHost). Not the engine; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>A fixed step of 1/60 s, scaled.</summary>
        public static float deltaTime => timeScale / 60f;

        internal static float time;
    }

    public enum KeyCode { A, D, E, Q, R, S, W, Escape, LeftShift, LeftControl, JoystickButton0, JoystickButton2, JoystickButton3, JoystickButton7 }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => now.Contains(key);

        /// <summary>True in the frame the key goes down.</summary>
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);

        /// <summary>True in the frame the key comes up.</summary>
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);

        /// <summary>-1, 0 or 1: A/D for "Horizontal", S/W for "Vertical".</summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : Axis(KeyCode.W, KeyCode.S);

        /// <summary>
        /// Gives raw -1, 0 or 1 with no smoothing, and any name but "Horizontal" reads W and S,
        /// unlike Unity, which eases GetAxis values and throws for an axis that is not set up.
        /// </summary>
        static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
    }

    public static class Cursor
    {
        /// <summary>
        /// Only stored; setting it hides nothing, unlike Unity's cursor.
        /// </summary>
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>Build index of the scene now loaded.</summary>
        public static int loadedLevel { get; internal set; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(string name) => LoadLevel(EngineHost.scenes.FindIndex(s => s.name == name));

        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= EngineHost.scenes.Count)
            {
                Console.Error.WriteLine("Scene " + index + " couldn't be loaded: not in the build");
                return;
            }
            EngineHost.pendingLoad = index;
        }

        /// <summary>
        /// Returns nothing and, like LoadLevel, loads at the frame's end, where Unity's returns an
        /// AsyncOperation and loads in the background.
        /// </summary>
        public static void LoadLevelAsync(int index) => LoadLevel(index);

        /// <summary>
        /// Only raises the flag the host reads and closes nothing, unlike a Unity player, which
        /// quits.
        /// </summary>
        public static void Quit() => EngineHost.QuitCalled = true;
    }

    /// <summary>
    /// Stand-in only, not an engine API: what the host program (the example and the tests) uses to
    /// do the engine's part: register and load scenes, hold keys, run frames, read the Quit flag and
    /// list the scene's objects.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        internal static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();
        internal static int pendingLoad = -1;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool QuitCalled { get; internal set; }
        public static int FrameCount { get; private set; }
        public static string SceneName => scenes[Application.loadedLevel].name;
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Scenes take build indices in the order they are registered.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                scenes.Add((name, build));
            }
            else
            {
                scenes[index] = (name, build);
            }
        }

        /// <summary>Loads a scene now, with no keys held and the Quit flag down.</summary>
        public static void LoadScene(string name)
        {
            QuitCalled = false;
            Input.held.Clear();
            Input.now.Clear();
            Load(scenes.FindIndex(s => s.name == name));
        }

        /// <summary>These keys are held from the next frame on, the others released.</summary>
        public static void HoldKeys(params KeyCode[] keys) => Input.held = new HashSet<KeyCode>(keys);

        /// <summary>One frame: Start where due, Update, invokes, coroutines, then destroys and a
        /// scene load.</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.time += Time.deltaTime;
            Input.before = Input.now;
            Input.now = new HashSet<KeyCode>(Input.held);

            List<MonoBehaviour> running = new List<MonoBehaviour>(scripts);
            foreach (MonoBehaviour script in running)
            {
                if (!script.started && Runs(script))
                {
                    script.started = true;
                    // A Start that returns IEnumerator is only called, so its body never runs,
                    // unlike Unity, which runs such a Start as a coroutine.
                    Call(script, "Start");
                }
            }
            foreach (MonoBehaviour script in running)
            {
                if (script.started && Runs(script))
                {
                    // No FixedUpdate or LateUpdate is called here, unlike Unity, which calls both.
                    Call(script, "Update");
                }
            }
            foreach (Invoke invoke in invokes.ToArray())
            {
                if (invoke.owner && invoke.owner.gameObject.activeInHierarchy && Time.time >= invoke.next)
                {
                    invoke.next += invoke.rate;
                    Call(invoke.owner, invoke.method);
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutine.readyFrame <= FrameCount && Time.time >= coroutine.readyTime && coroutines.Contains(coroutine) && !coroutine.Step())
                {
                    coroutines.Remove(coroutine);
                }
            }

            foreach (Object gone in destroyQueue.ToArray())
            {
                Remove(gone);
            }
            destroyQueue.Clear();
            if (pendingLoad >= 0)
            {
                Load(pendingLoad);
            }
        }

        static bool Runs(MonoBehaviour script) => script.Alive && script.enabled && script.gameObject.activeInHierarchy;

        static void Load(int index)
        {
            foreach (GameObject o in objects)
            {
                // Objects are only flagged as destroyed; no OnDisable or OnDestroy is called,
                // unlike Unity's scene unload.
                o.destroyed = true;
            }
            objects.Clear();
            scripts.Clear();
            colliders.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            ignoredPairs.Clear();
            pendingLoad = -1;
            Application.loadedLevel = index;
            scenes[index].build();
        }

        internal static void Track(Component component)
        {
            if (component is MonoBehaviour script)
            {
                scripts.Add(script);
            }
            if (component is Collider collider)
            {
                colliders.Add(collider);
            }
        }

        static void Remove(Object gone)
        {
            if (gone is GameObject o)
            {
                o.destroyed = true;
                objects.Remove(o);
                o.transform.parent?.children.Remove(o.transform);
                foreach (Component c in o.components)
                {
                    Untrack(c);
                }
                foreach (Transform child in o.transform.children.ToArray())
                {
                    Remove(child.gameObject);
                }
            }
            else if (gone is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                Untrack(c);
            }
        }

        static void Untrack(Component c)
        {
            scripts.Remove(c as MonoBehaviour);
            colliders.Remove(c as Collider);
        }

        /// <summary>Calls a script's method by name, private ones too; an exception is logged, as the
        /// engine's console does, and the frame goes on.</summary>
        internal static object Call(Component target, string method)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                {
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, method)] = info;
            }
            try
            {
                return info?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
                return null;
            }
        }

        internal static void Log(Exception e) => Console.Error.WriteLine(e);

        internal class Coroutine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal int readyFrame;
            internal float readyTime;

            /// <summary>Runs to the next yield; false once finished or failed.</summary>
            internal bool Step()
            {
                try
                {
                    if (!body.MoveNext())
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Log(e);
                    return false;
                }
                readyFrame = FrameCount + 1;
                // Every yielded value but WaitForSeconds waits exactly one frame here, where Unity
                // also honours others such as WaitForEndOfFrame or a yielded coroutine.
                readyTime = body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                return true;
            }
        }

        internal class Invoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float next, rate;
        }
    }
}
