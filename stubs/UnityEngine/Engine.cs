// Stand-in for Unity's engine: the player loop (EngineHost), lifecycle messages, invokes, coroutines, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private const double Eps = 1e-6;
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Component> s_components = new List<Component>();
        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        private static readonly List<Invocation> s_invokes = new List<Invocation>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<AsyncOperation> s_pendingLoads = new List<AsyncOperation>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static HashSet<long> s_prevPairs = new HashSet<long>();
        private static int s_assetDepth;
        private static int s_invokeSeq;
        internal static bool Building;
        internal static string s_sceneName = "";
        internal static int s_frame;
        internal static bool s_inFixed;
        private static int s_fixedSteps;

        public static TextWriter LogWriter { get; set; } = Console.Out;
        public static List<Exception> Exceptions { get; } = new List<Exception>();
        public static bool QuitRequested { get; internal set; }

        internal static bool InAssetMode => s_assetDepth > 0;

        // Simulated time in seconds (frames are exactly 1/60 s).
        internal static double Now => s_frame / 60.0;

        // ---- Host API ----

        public static void Reset()
        {
            Building = false;
            s_assetDepth = 0;
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && go.transform.m_parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            s_objects.Clear();
            s_components.Clear();
            s_scenes.Clear();
            s_prefabs.Clear();
            s_invokes.Clear();
            s_coroutines.Clear();
            s_pendingLoads.Clear();
            s_prevPairs.Clear();
            s_frame = 0;
            s_fixedSteps = 0;
            s_inFixed = false;
            Input.Clear();
            QuitRequested = false;
            s_sceneName = "";
            RenderSettings.skybox = null;
            Exceptions.Clear();
        }

        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;

        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            GameObject root;
            s_assetDepth++;
            try
            {
                root = build();
            }
            finally
            {
                s_assetDepth--;
            }
            s_prefabs[path] = root;
            return root;
        }

        internal static GameObject FindPrefab(string path) => s_prefabs.TryGetValue(path, out GameObject go) ? go : null;

        public static void LoadScene(string name)
        {
            Action build;
            if (!s_scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in SceneRoots())
            {
                if (!root.m_kept)
                {
                    DestroyGameObject(root);
                }
            }
            s_sceneName = name;
            Building = true;
            try
            {
                build();
            }
            finally
            {
                Building = false;
            }
            foreach (Component c in s_components.ToArray())
            {
                if (!c.m_destroyed && !c.m_isAsset && c.gameObject.activeInHierarchy)
                {
                    Wake(c);
                }
            }
        }

        internal static void QueueLoad(AsyncOperation op) => s_pendingLoads.Add(op);

        public static void Run(float seconds)
        {
            int start = s_frame;
            while ((s_frame - start) / 60.0 < seconds - Eps && !QuitRequested)
            {
                Step();
            }
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.m_destroyed && b.m_awoken && b.gameObject.activeInHierarchy)
                {
                    Send(b, "OnApplicationPause", paused);
                }
            }
        }

        public static List<GameObject> SceneRoots()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in s_objects)
            {
                if (!go.m_destroyed && !go.m_isAsset && go.transform.m_parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        // ---- One frame ----

        public static void Step()
        {
            s_objects.RemoveAll(o => o.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
            s_frame++;

            // Scene loads requested by LoadSceneAsync.
            if (s_pendingLoads.Count > 0)
            {
                var loads = s_pendingLoads.ToArray();
                s_pendingLoads.Clear();
                foreach (AsyncOperation op in loads)
                {
                    // A LoadSceneAsync load completes whole at the start of the next frame, and
                    // isDone is true straight after; Unity loads in the background over one or
                    // more frames.
                    LoadScene(op.m_scene);
                    op.m_done = true;
                }
            }

            // Fixed steps of 0.02 s (integer test: (n+1)/50 <= frame/60).
            s_inFixed = true;
            // The step count follows the fixed 1/60 s frame rather than measured time, so there
            // are five steps every six frames: frame 1 gets none, and frames 2 to 6 get one each.
            // Live does not check m_started, so a newly woken behaviour can get FixedUpdate before
            // its Start; in Unity, Start comes first.
            while ((s_fixedSteps + 1) * 6 <= s_frame * 5)
            {
                s_fixedSteps++;
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (Live(b))
                    {
                        Send(b, "FixedUpdate");
                    }
                }
            }
            s_inFixed = false;

            // Start, then Update.
            List<MonoBehaviour> snap = Behaviours();
            foreach (MonoBehaviour b in snap)
            {
                if (!b.m_started && Live(b))
                {
                    b.m_started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in snap)
            {
                if (b.m_started && Live(b))
                {
                    Send(b, "Update");
                }
            }

            RunInvokes();
            RunCoroutines();

            // Engine components advance (animation, audio, particles).
            foreach (Component c in Live<Component>())
            {
                Hook(() => c.EngineTick(1f / 60f));
            }

            CheckTriggers();
            Input.EndFrame();
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (Component c in s_components)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.m_isAsset)
                {
                    list.Add(b);
                }
            }
            return list;
        }

        private static bool Live(MonoBehaviour b) => !b.m_destroyed && b.m_awoken && b.m_enabled && b.gameObject.activeInHierarchy;

        // ---- Registry and lifecycle ----

        internal static void RegisterObject(GameObject go) => s_objects.Add(go);
        internal static void RegisterComponent(Component c) => s_components.Add(c);

        // Awake (once) then OnEnable for a component whose object is active in the hierarchy.
        internal static void Wake(Component c)
        {
            if (c.m_destroyed || c.m_isAsset || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                Hook(c.EngineAwake);
                if (c.m_destroyed)
                {
                    return;
                }
            }
            SendEnable(c);
        }

        // OnEnable once per enabled period (only for an enabled component on an active object).
        private static void SendEnable(Component c)
        {
            if (c.IsOn && !c.m_enableSent && c.gameObject.activeInHierarchy)
            {
                c.m_enableSent = true;
                Hook(c.EngineEnable);
            }
        }

        private static void SendDisable(Component c)
        {
            if (c.m_enableSent)
            {
                c.m_enableSent = false;
                Hook(c.EngineDisable);
            }
        }

        // Wakes a subtree that has just become active, depth-first.
        internal static void Activate(GameObject go)
        {
            if (go.m_destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Wake(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        private static void Deactivate(GameObject go, HashSet<GameObject> done)
        {
            done.Add(go);
            foreach (Component c in go.m_components.ToArray())
            {
                SendDisable(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Deactivate(child.gameObject, done);
            }
        }

        // Called when an object's active state (or its parent) changed; `was` = active in hierarchy before.
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (go.m_isAsset || was == now)
            {
                return;
            }
            if (now)
            {
                if (!Building)
                {
                    Activate(go);
                }
                return;
            }
            var set = new HashSet<GameObject>();
            Deactivate(go, set);
            foreach (Coroutine co in s_coroutines)
            {
                if (set.Contains(co.m_owner.gameObject))
                {
                    co.m_done = true;
                }
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed || go.m_dying)
            {
                return;
            }
            var tree = new List<GameObject>();
            CollectTree(go.transform, tree);
            foreach (GameObject g in tree)
            {
                g.m_dying = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    SendDisable(c);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    if (c.m_awoken && !c.m_destroyed)
                    {
                        Hook(c.EngineDestroy);
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                g.m_destroyed = true;
                foreach (Component c in g.m_components)
                {
                    c.m_destroyed = true;
                }
            }
            Transform t = go.transform;
            if (t.m_parent != null)
            {
                t.m_parent.m_children.Remove(t);
                t.m_parent = null;
            }
        }

        private static void CollectTree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.m_children)
            {
                CollectTree(child, list);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_dying)
            {
                return;
            }
            c.m_dying = true;
            SendDisable(c);
            if (c.m_awoken)
            {
                Hook(c.EngineDestroy);
            }
            c.m_destroyed = true;
            c.gameObject.m_components.Remove(c);
        }

        // ---- Messages ----

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == paramCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_methods[key] = found;
            return found;
        }

        // Calls a message by name if the behaviour's class declares it; exceptions are reported.
        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            int n = arg == null ? 0 : 1;
            MethodInfo m = FindMethod(b.GetType(), name, n);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(b, n == 0 ? null : new object[] { arg });
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        private static void Hook(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Exceptions.Add(e);
            string where = "";
            if (e.StackTrace != null)
            {
                where = " " + e.StackTrace.Split('\n')[0].Trim();
            }
            Debug.LogError(e.GetType().Name + ": " + e.Message + where);
        }

        // ---- Invokes ----

        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public double repeat;
            public int seq;
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
        {
            if (FindMethod(b.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_invokes.Add(new Invocation { owner = b, method = method, due = Now + time, repeat = repeat, seq = s_invokeSeq++ });
        }

        internal static void CancelInvokes(MonoBehaviour b, string method) => s_invokes.RemoveAll(i => ReferenceEquals(i.owner, b) && i.method == method);
        internal static bool IsInvoking(MonoBehaviour b, string method) => s_invokes.Exists(i => ReferenceEquals(i.owner, b) && i.method == method && !b.m_destroyed);

        private static void RunInvokes()
        {
            while (true)
            {
                Invocation next = null;
                foreach (Invocation i in s_invokes)
                {
                    if (i.due <= Now + Eps && (next == null || i.due < next.due || (i.due == next.due && i.seq < next.seq)))
                    {
                        next = i;
                    }
                }
                if (next == null)
                {
                    return;
                }
                s_invokes.Remove(next);
                if (next.owner.m_destroyed)
                {
                    continue;
                }
                if (next.repeat > 0)
                {
                    next.due += next.repeat;
                    s_invokes.Add(next);
                }
                Send(next.owner, next.method);
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = b };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine up to its next yield that waits.
        private static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.m_done = true;
                    return;
                }
                if (co.m_done)
                {
                    return;
                }
                if (!more)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                    {
                        co.m_done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co.m_stack.Push((IEnumerator)y);
                    continue;
                }
                co.m_wait = y;
                co.m_waitFrame = s_frame;
                if (y is WaitForSeconds)
                {
                    co.m_until = Now + ((WaitForSeconds)y).m_seconds;
                }
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            if (co.m_waitFrame >= s_frame)
            {
                return false;
            }
            object y = co.m_wait;
            if (y is WaitForSeconds)
            {
                return Now + Eps >= co.m_until;
            }
            // A WWW or web request wait ends on the first frame it is checked after the yield,
            // however long the request would take; in Unity it lasts until the request is done.
            if (y is WWW)
            {
                ((WWW)y).Finish();
                return true;
            }
            if (y is UnityEngine.Networking.UnityWebRequestAsyncOperation)
            {
                ((UnityEngine.Networking.UnityWebRequestAsyncOperation)y).m_request.Finish();
                return true;
            }
            if (y is AsyncOperation)
            {
                return ((AsyncOperation)y).isDone;
            }
            if (y is Coroutine)
            {
                return ((Coroutine)y).m_done;
            }
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done)
                {
                    continue;
                }
                MonoBehaviour b = co.m_owner;
                if (b.m_destroyed || !b.gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                    continue;
                }
                if (Ready(co))
                {
                    Advance(co);
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---- Triggers ----

        // Enabled components of type T on active, non-asset objects, in creation order (a snapshot).
        internal static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (Component c in s_components)
            {
                T col = c as T;
                if (col != null && !col.m_destroyed && !col.m_isAsset && col.IsOn && col.gameObject.activeInHierarchy)
                {
                    list.Add(col);
                }
            }
            return list;
        }

        /// <summary>
        /// Triggers are found once per frame after Update, from axis-aligned box overlaps of every
        /// enabled collider pair, and only OnTriggerEnter is sent. Unity raises triggers in the
        /// physics step and needs a Rigidbody and an isTrigger collider in the pair. It also sends
        /// OnTriggerStay and OnTriggerExit.
        /// </summary>
        private static void CheckTriggers()
        {
            List<Collider> live = Live<Collider>();
            var mins = new List<Vector3>();
            var maxs = new List<Vector3>();
            foreach (Collider col in live)
            {
                Vector3 min, max;
                col.GetBox(out min, out max);
                mins.Add(min);
                maxs.Add(max);
            }
            var now = new HashSet<long>();
            var enters = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (ReferenceEquals(live[i].gameObject, live[j].gameObject))
                    {
                        continue;
                    }
                    if (mins[i].x < maxs[j].x && mins[j].x < maxs[i].x && mins[i].y < maxs[j].y && mins[j].y < maxs[i].y
                        && mins[i].z < maxs[j].z && mins[j].z < maxs[i].z)
                    {
                        long key = ((long)live[i].m_id << 32) | (uint)live[j].m_id;
                        now.Add(key);
                        if (!s_prevPairs.Contains(key))
                        {
                            enters.Add(new KeyValuePair<Collider, Collider>(live[i], live[j]));
                        }
                    }
                }
            }
            s_prevPairs = now;
            foreach (var pair in enters)
            {
                SendTrigger(pair.Key, pair.Value);
                SendTrigger(pair.Value, pair.Key);
            }
        }

        private static void SendTrigger(Collider self, Collider other)
        {
            if (self.m_destroyed || other.m_destroyed)
            {
                return;
            }
            foreach (Component c in self.gameObject.m_components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                // Disabled behaviours are skipped here; Unity sends trigger messages to disabled
                // MonoBehaviours too.
                if (b != null && !b.m_destroyed && b.m_enabled && b.m_awoken)
                {
                    Send(b, "OnTriggerEnter", other);
                }
            }
        }
    }

    // ---- Yield instructions ----

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_waitFrame;
        internal double m_until;
        internal bool m_done;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) => m_seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal string m_scene;
        internal virtual bool isDone => m_done;
    }

    public static class Time
    {
        public static float time => (float)EngineHost.Now;
        /// <summary>
        /// Outside FixedUpdate every frame is exactly 1/60 s here; Unity's deltaTime is the
        /// measured time of the last frame.
        /// </summary>
        public static float deltaTime => EngineHost.s_inFixed ? fixedDeltaTime : 1f / 60f;
        /// <summary>
        /// Fixed and read-only in this stub; Unity's fixedDeltaTime defaults to 0.02 but can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount => EngineHost.s_frame;
    }
}
