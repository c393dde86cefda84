// Stand-in for the Unity engine (not Unity): the frame loop that calls the scripts' messages, runs
// Invoke and coroutines, steps the plain 2D physics and loads scenes. The host (the example) builds
// the scenes through SceneBuilder, runs frames and feeds Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        const float FixedStep = 0.02f;
        const double Eps = 1e-6;

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<GameObject, double>> destroys = new List<KeyValuePair<GameObject, double>>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static bool building;
        internal static double scaledTime;
        static double realTime;
        static double fixedTime;
        static int frame;
        static string pendingScene;

        /// <summary>Builds the named scene with new GameObjects; set by the host.</summary>
        public static Action<string> SceneBuilder;

        public static string SceneName { get; private set; }

        /// <summary>Set once Application.Quit has run.</summary>
        public static bool Quit { get; internal set; }

        public static IReadOnlyList<GameObject> Objects
        {
            get { return objects; }
        }

        /// <summary>Empties the world and starts the clocks again, for a fresh run.</summary>
        public static void Reset()
        {
            Unload();
            scaledTime = realTime = fixedTime = 0;
            frame = 0;
            Time.time = 0;
            Time.timeScale = 1f;
            Quit = false;
            pendingScene = null;
            Input.Clear();
            // A fixed seed of 1 makes every run repeat the same random numbers; Unity seeds its
            // generator differently at each launch.
            Random.state = new System.Random(1);
        }

        /// <summary>A prefab: built by the scene but not part of it, so nothing finds or updates it.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false);
        }

        public static void Load(string scene)
        {
            Unload();
            SceneName = scene;
            building = true;
            try
            {
                SceneBuilder(scene);
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.ToList())
            {
                if (go.activeInHierarchy)
                {
                    Behaviours(go).ForEach(Awaken);
                }
            }
        }

        internal static void LoadLater(string scene)
        {
            pendingScene = scene;
        }

        static void Unload()
        {
            objects.ForEach(MarkDestroyed);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            contacts.Clear();
        }

        /// <summary>Runs one frame: Start, FixedUpdate with physics, Update, Invokes, coroutines, then destroys and scene loads.</summary>
        public static void Frame()
        {
            frame++;
            Input.NextFrame();
            realTime += FrameTime;
            // Every frame advances by exactly 0.02 s times timeScale, whatever the host's speed;
            // in Unity, deltaTime follows the real time between frames.
            double delta = FrameTime * Time.timeScale;
            scaledTime += delta;
            Time.time = (float)scaledTime;

            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }

            while (fixedTime + FixedStep <= scaledTime + Eps)
            {
                fixedTime += FixedStep;
                Time.deltaTime = FixedStep;
                ForStarted("FixedUpdate");
                Physics();
            }

            Time.deltaTime = (float)delta;
            ForStarted("Update");

            foreach (Invocation i in invokes.Where(i => i.at <= scaledTime + Eps).OrderBy(i => i.at).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed)
                {
                    Send(i.owner, i.method);
                }
            }

            foreach (Coroutine c in routines.ToList())
            {
                if (!c.stopped && Ready(c))
                {
                    Step(c);
                }
            }
            routines.RemoveAll(c => c.stopped);

            foreach (var d in destroys.Where(d => d.Value <= scaledTime + Eps).ToList())
            {
                destroys.Remove(d);
                Remove(d.Key);
            }

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }
        }

        static List<MonoBehaviour> Live()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(Behaviours).ToList();
        }

        static List<MonoBehaviour> Behaviours(GameObject go)
        {
            return go.components.OfType<MonoBehaviour>().ToList();
        }

        static bool Alive(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        static void ForStarted(string message)
        {
            foreach (MonoBehaviour b in Live())
            {
                if (b.started && Alive(b))
                {
                    Send(b, message);
                }
            }
        }

        internal static void Join(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
            if (!building && go.activeInHierarchy)
            {
                Behaviours(go).ForEach(Awaken);
            }
        }

        internal static void Awaken(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            Send(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (MonoBehaviour b in Behaviours(go))
            {
                if (active)
                {
                    Awaken(b);
                }
                else
                {
                    // Deactivating an object stops its coroutines, as in Unity.
                    routines.ForEach(c => c.stopped |= c.owner == b);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, active);
                }
            }
        }

        internal static void Destroy(GameObject go, float t)
        {
            destroys.Add(new KeyValuePair<GameObject, double>(go, scaledTime + t));
        }

        static void Remove(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
            MarkDestroyed(go);
            go.transform.SetParent(null);
            objects.Remove(go);
            routines.ForEach(c => c.stopped |= c.owner.gameObject == go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
        }

        /// <summary>Calls a script's message by name, private ones too; an exception is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[key] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.stopped = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.stopped = true;
                return;
            }
            c.wait = c.routine.Current;
            c.resumeFrame = frame + 1;
            if (c.wait is WaitForSeconds w)
            {
                c.resumeAt = scaledTime + w.seconds;
            }
            else if (c.wait is WaitForSecondsRealtime r)
            {
                c.resumeAt = realTime + r.seconds;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is WaitForSeconds)
            {
                return scaledTime + Eps >= c.resumeAt;
            }
            if (c.wait is WaitForSecondsRealtime)
            {
                return realTime + Eps >= c.resumeAt;
            }
            if (frame < c.resumeFrame)
            {
                return false;
            }
            try
            {
                return !(c.wait is WaitUntil u) || u.predicate();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.stopped = true;
                return false;
            }
        }

        /// <summary>Plain 2D physics: force over mass for one step, linear drag, no gravity, then trigger messages.</summary>
        static void Physics()
        {
            foreach (GameObject go in objects.Where(go => go.activeInHierarchy).ToList())
            {
                Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    rb.velocity += rb.force / rb.mass * FixedStep;
                    rb.velocity *= 1f / (1f + rb.drag * FixedStep);
                    rb.force = Vector2.zero;
                    go.transform.position += (Vector3)(rb.velocity * FixedStep);
                }
            }

            List<BoxCollider2D> boxes = objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<BoxCollider2D>()).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    // Boxes on any two different active objects are paired, and any overlap sends
                    // trigger messages. Unity sends these only when at least one side has a
                    // Rigidbody2D and is a trigger collider, and it keeps solid colliders from
                    // passing through each other, which nothing here does.
                    if (boxes[i].gameObject != boxes[j].gameObject && boxes[i].Overlaps(boxes[j]))
                    {
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach (var pair in now)
            {
                if (!contacts.Contains(pair))
                {
                    Trigger(pair, "OnTriggerEnter2D");
                }
                Trigger(pair, "OnTriggerStay2D");
            }
            foreach (var pair in contacts.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed))
            {
                Trigger(pair, "OnTriggerExit2D");
            }
            contacts = now;
        }

        static void Trigger((BoxCollider2D a, BoxCollider2D b) pair, string message)
        {
            Behaviours(pair.a.gameObject).ForEach(s => Send(s, message, pair.b));
            Behaviours(pair.b.gameObject).ForEach(s => Send(s, message, pair.a));
        }
    }
}
