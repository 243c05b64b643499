// Stand-in for the engine's player loop, scene loading, Time and coroutines; Host is the host side that drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // host side
    public static class Host
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Renderer> renderers = new List<Renderer>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static bool inFrame;
        internal static bool inFixedStep;
        private static bool deferAwake;
        private static int pendingLevel = -1;
        private static int frameCount;
        private static double fixedTimeOwed;

        // host side: lays out build index n (the start sets it)
        public static Action<int> LevelLayout;

        // host side: called after each physics step
        public static Action AfterFixedStep;

        // host side: texts drawn by GUILayout.Label in the last frame
        public static List<string> GuiLabels = new List<string>();

        // host side: set by Application.Quit()
        public static bool QuitRequested;

        private static bool Halted => pendingLevel >= 0;

        // host side: a new GameObject outside the scene
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isPrefab = true;
            return go;
        }

        // host side: every live scene object, active or not, in the order made
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.InScene)
                    yield return go;
        }

        // host side: destroys the scene (all but kept objects), lays out level n, then wakes what the layout made
        public static void LoadLevel(int n)
        {
            pendingLevel = -1;
            foreach (GameObject go in objects.ToArray())
                if (go.InScene && go.transform.parent is null && !go.keep)
                    DestroyObject(go);
            Application.loadedLevel = n;
            long first = GameObject.lastSerial;
            deferAwake = true;
            try
            {
                LevelLayout?.Invoke(n);
            }
            finally
            {
                deferAwake = false;
            }
            foreach (GameObject go in objects.FindAll(o => o.serial > first))
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b)
                        Refresh(b);
        }

        // host side: runs round(seconds * 60) frames, fewer once the game has asked to quit
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame();
        }

        // host side: one frame of 1/60 s real time
        public static void Frame()
        {
            inFrame = true;
            try
            {
                RunFrame();
            }
            finally
            {
                inFrame = false;
                inFixedStep = false;
                Input.EndFrame();
            }
            if (Halted)
                LoadLevel(pendingLevel);
        }

        private static void RunFrame()
        {
            frameCount++;
            Time.frameDelta = Time.timeScale / 60f;
            Time.now += Time.frameDelta;
            Time.real += 1.0 / 60.0;

            foreach (MonoBehaviour b in Snapshot())
            {
                if (Halted)
                    return;
                if (b.live && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }

            fixedTimeOwed += Math.Min(Time.frameDelta, 1.0 / 3.0);
            while (fixedTimeOwed >= Time.fixedDeltaTime - 1e-9)
            {
                fixedTimeOwed -= Time.fixedDeltaTime;
                inFixedStep = true;
                if (!Each("FixedUpdate"))
                    return;
                Physics.Step(Time.fixedDeltaTime);
                inFixedStep = false;
                AfterFixedStep?.Invoke();
                if (Halted)
                    return;
            }

            if (!Each("Update"))
                return;
            if (!ResumeCoroutines(false))
                return;
            foreach (Invocation i in invokes.ToArray())
            {
                if (Halted)
                    return;
                if (i.owner.destroyed)
                    invokes.Remove(i);
                else if (Time.now + 1e-6 >= i.due && invokes.Remove(i))
                    Send(i.owner, i.method);
            }
            if (!Each("LateUpdate"))
                return;
            // End-of-frame coroutines resume here, before OnGUI, where the engine resumes them
            // after every camera and the GUI have drawn.
            if (!ResumeCoroutines(true))
                return;
            GuiLabels.Clear();
            // OnGUI is sent once per frame here, where the engine sends it for each GUI event, at
            // least layout and repaint.
            if (!Each("OnGUI"))
                return;
            renderers.RemoveAll(r => r.destroyed);
            // A renderer counts as seen from the first frame it is enabled on a live object, with
            // no camera involved, and this loop never sends OnBecameInvisible.
            foreach (Renderer r in renderers.ToArray())
            {
                if (r.seen || r.destroyed || !r.enabled || !r.gameObject.Live)
                    continue;
                r.seen = true;
                foreach (Component c in r.gameObject.components.ToArray())
                {
                    if (Halted)
                        return;
                    if (c is MonoBehaviour b && b.live)
                        Send(b, "OnBecameVisible");
                }
            }
        }

        private static MonoBehaviour[] Snapshot()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.ToArray();
        }

        // Sends a message to every started, enabled behaviour on an active object; false when a level load stopped it.
        private static bool Each(string message)
        {
            foreach (MonoBehaviour b in Snapshot())
            {
                // Once a level load is asked for, no further behaviour gets this or any later
                // message of the frame, where the engine finishes the frame before it loads.
                if (Halted)
                    return false;
                if (b.live && b.started)
                    Send(b, message);
            }
            return !Halted;
        }

        // host side: OnTriggerEnter/Stay/Exit to target's enabled behaviours with other's collider
        public static void SendTrigger(string message, GameObject target, GameObject other)
        {
            Collider collider = other.GetComponent<Collider>() ?? other.AddComponent<Collider>();
            SendTo(target, message, collider);
        }

        // host side: OnCollisionEnter/Exit to target's enabled behaviours, about other
        public static void SendCollision(string message, GameObject target, GameObject other)
        {
            SendTo(target, message, new Collision(other));
        }

        // host side: OnBecameVisible or OnBecameInvisible to target's enabled behaviours, as the camera sends them
        public static void SendVisibility(GameObject target, bool visible)
        {
            SendTo(target, visible ? "OnBecameVisible" : "OnBecameInvisible");
        }

        // host side: OnApplicationPause to every live behaviour
        public static void SendPause(bool paused)
        {
            foreach (MonoBehaviour b in Snapshot())
                if (b.live)
                    Send(b, "OnApplicationPause", paused);
        }

        private static void SendTo(GameObject target, string message, params object[] args)
        {
            foreach (Component c in target.components.ToArray())
                if (c is MonoBehaviour b && b.live)
                    Send(b, message, args);
        }

        // host side: destroys everything and puts time, input and the device back to their defaults
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            foreach (MonoBehaviour b in behaviours)
                b.live = false;
            objects.Clear();
            behaviours.Clear();
            bodies.Clear();
            renderers.Clear();
            coroutines.Clear();
            invokes.Clear();
            GuiLabels.Clear();
            QuitRequested = false;
            inFrame = inFixedStep = deferAwake = false;
            pendingLevel = -1;
            frameCount = 0;
            fixedTimeOwed = 0;
            Time.Reset();
            Application.Reset();
            Input.Reset();
            PlayerPrefs.UseFile(null);
            PlayerPrefs.DeleteAll();
            Random.Reset();
            RenderSettings.Reset();
        }

        internal static void RequestLoad(int n)
        {
            if (inFrame)
                pendingLevel = n;
            else
                LoadLevel(n);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters)
                    {
                        found = m;
                        break;
                    }
            methods[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), message, args.Length);
            if (m != null)
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);
        }

        // Brings a behaviour's messages in line with its state: Awake on first activation, then OnEnable/OnDisable.
        internal static void Refresh(MonoBehaviour b)
        {
            if (deferAwake || b.destroyed || b.gameObject.dying)
                return;
            GameObject go = b.gameObject;
            if (!b.awoken && go.Live)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool active = go.Live;
            if (!active)
                StopCoroutines(b, null);
            bool live = active && b.awoken && b.enabled && !b.destroyed;
            if (live == b.live)
                return;
            b.live = live;
            Send(b, live ? "OnEnable" : "OnDisable");
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b)
                    Refresh(b);
            foreach (Transform child in go.transform.children.ToArray())
                RefreshTree(child.gameObject);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.dying)
                return;
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
                g.dying = true;
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour b && b.live)
                    {
                        b.live = false;
                        Send(b, "OnDisable");
                    }
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour b && b.awoken)
                    {
                        StopCoroutines(b, null);
                        Send(b, "OnDestroy");
                    }
            go.transform.Attach(null);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                    c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        private static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, tree);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
                StopCoroutines(b, null);
                if (b.awoken)
                    Send(b, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            // On an inactive object nothing starts and null comes back without any message, where
            // the engine logs an error.
            if (routine == null || owner.destroyed || !owner.gameObject.Live)
                return null;
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, owner) && (method == null || co.method == method))
                    Finish(co);
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        // Runs a coroutine to its next yield and notes what it waits for.
        private static void Step(Coroutine co)
        {
            co.endOfFrame = false;
            co.until = -1;
            co.waitFor = null;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch
            {
                Finish(co);
                throw;
            }
            if (!more || co.done)
            {
                Finish(co);
                return;
            }
            co.frame = frameCount;
            // Any other yielded value waits one frame, as null does; a yielded IEnumerator is not
            // run here, where the engine runs it as a nested coroutine.
            switch (co.routine.Current)
            {
                case WaitForSeconds w:
                    co.until = Time.now + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.endOfFrame = true;
                    break;
                case Coroutine inner:
                    co.waitFor = inner;
                    break;
            }
        }

        private static bool ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (Halted)
                    return false;
                if (co.done)
                    continue;
                if (co.owner.destroyed)
                {
                    Finish(co);
                    continue;
                }
                bool ready = endOfFrame
                    ? co.endOfFrame
                    : !co.endOfFrame && co.frame < frameCount
                      && (co.waitFor != null ? co.waitFor.done : co.until < 0 || Time.now + 1e-6 >= co.until);
                if (ready)
                    Step(co);
            }
            return !Halted;
        }
    }

    public static class Time
    {
        internal static double now;
        internal static double real;
        internal static float frameDelta;

        // Inside FixedUpdate this is the fixed step, as in the engine.
        public static float deltaTime => Host.inFixedStep ? fixedDeltaTime : frameDelta;

        public static float time => (float)now;

        // The engine keeps the physics step at 0.0001 s or more.
        public static float fixedDeltaTime { get { return fdt; } set { fdt = Math.Max(value, 0.0001f); } }
        static float fdt = 0.02f;

        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// Advances 1/60 s per frame, not by the wall clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)real;

        internal static void Reset()
        {
            now = real = 0;
            frameDelta = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal int frame;
        internal double until = -1;
        internal bool endOfFrame;
        internal Coroutine waitFor;

        internal Coroutine()
        {
        }
    }
}
