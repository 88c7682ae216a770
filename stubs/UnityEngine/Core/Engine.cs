// The host entry of the Unity engine stand-in: runs [RuntimeInitializeOnLoadMethod]s, steps frames in Unity's order, quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class InvokeCall
        {
            public readonly string MethodName;
            public float Time;
            public readonly float RepeatRate;

            public InvokeCall(string methodName, float time, float repeatRate)
            {
                MethodName = methodName;
                Time = time;
                RepeatRate = repeatRate;
            }
        }

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<(Object obj, float time)> s_DelayedDestroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static float s_FixedAccumulator;

        // Seconds a frame lasts (unscaled).
        public static float FrameDuration { get; set; } = 1f / 60f;

        // Errors and exceptions that the game logged, in order.
        public static List<string> Errors { get; } = new List<string>();

        // Hooks of the other stand-ins (physics, tweens, input) into the frame loop.
        internal static event Action FixedStepped;
        internal static event Action Updated;
        internal static event Action LateUpdated;
        internal static event Action FrameEnded;
        internal static event Action ResetDone;

        // Runs every [RuntimeInitializeOnLoadMethod] of the game's assembly, as Unity does at start (in the order of their class names).
        public static void Start(Assembly gameAssembly)
        {
            var methods = gameAssembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (method: m, attribute: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(p => p.attribute != null)
                .OrderBy(p => p.attribute.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1)
                .ThenBy(p => p.method.DeclaringType.FullName, StringComparer.Ordinal)
                .ToList();
            foreach (var (method, _) in methods)
            {
                try
                {
                    method.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        // Quits the way Unity does: Application.quitting is raised.
        public static void Quit()
        {
            // Only the event is raised: no OnApplicationQuit message goes out and nothing is
            // disabled or destroyed, unlike Unity when the player closes.
            Application.RaiseQuitting();
        }

        // A prefab asset: its scripts don't run until it is instantiated.
        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_IsPrefab = true;
            return go;
        }

        // Destroys every object and sets time back to zero, for a new start in the same process.
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.transform.parent == null && Object.IsAlive(go))
                {
                    DestroyNow(go);
                }
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_DestroyQueue.Clear();
            s_DelayedDestroys.Clear();
            s_FixedAccumulator = 0f;
            Errors.Clear();
            Time.ResetTime();
            Application.ResetQuitting();
            SceneManagement.SceneManager.ResetScenes();
            ResetDone?.Invoke();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                StepFrame();
            }
        }

        // Steps frames until the time has passed (scaled time, or unscaled when time is stopped).
        public static void StepSeconds(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / FrameDuration));
            Step(frames);
        }

        private static void StepFrame()
        {
            // Every frame lasts exactly FrameDuration, whereas Unity measures the real length of
            // each frame.
            Time.Advance(FrameDuration);
            SceneManagement.SceneManager.ProcessPendingLoads();
            RunStarts();
            s_FixedAccumulator += Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.InFixedStep = true;
                ForEachRunning(b => Call(b, "FixedUpdate"));
                FixedStepped?.Invoke();
                Time.InFixedStep = false;
            }
            ForEachRunning(b => Call(b, "Update"));
            Updated?.Invoke();
            RunInvokes();
            RunCoroutines(false);
            ForEachRunning(b => Call(b, "LateUpdate"));
            LateUpdated?.Invoke();
            // End-of-frame coroutines resume right after LateUpdate, with no rendering between,
            // unlike Unity, where they wait until the frame has been rendered.
            RunCoroutines(true);
            FrameEnded?.Invoke();
            foreach (var delayed in s_DelayedDestroys.Where(d => d.time <= Time.time).ToList())
            {
                s_DelayedDestroys.Remove(delayed);
                Object.Destroy(delayed.obj);
            }
            // Queued destroys happen last, after end-of-frame coroutines have run; Unity finishes
            // them after the Update loop and before rendering, so ahead of those coroutines.
            ProcessDestroyQueue();
        }

        private static void ForEachRunning(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && IsRunning(b))
                {
                    action(b);
                }
            }
        }

        private static bool IsRunning(MonoBehaviour b) => !b.m_Destroyed && b.enabled && b.m_GameObject != null && b.m_GameObject.IsLive;

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started && b.m_Awoken && IsRunning(b))
                {
                    b.m_Started = true;
                    SendMessage(b, "Start", null);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                foreach (InvokeCall call in b.m_Invokes.ToArray())
                {
                    if (b.m_Destroyed || call.Time > Time.time)
                    {
                        continue;
                    }
                    if (call.RepeatRate > 0f)
                    {
                        call.Time += call.RepeatRate;
                        if (!b.isActiveAndEnabled)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        b.m_Invokes.Remove(call);
                    }
                    SendMessage(b, call.MethodName, null);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                foreach (Coroutine coroutine in b.m_Coroutines.ToArray())
                {
                    if (coroutine.m_Done || b.m_Destroyed || !b.m_GameObject.IsLive)
                    {
                        continue;
                    }
                    if (endOfFrame ? coroutine.WaitsForEndOfFrame : coroutine.IsReady(false))
                    {
                        coroutine.MoveNext();
                    }
                }
            }
        }

        // Registration
        internal static void Register(GameObject go) => s_GameObjects.Add(go);

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour b)
            {
                s_Behaviours.Add(b);
            }
        }

        internal static void Unregister(GameObject go) => s_GameObjects.Remove(go);

        internal static IEnumerable<GameObject> LiveGameObjects() => s_GameObjects.Where(g => !g.m_Destroyed && !g.transform.root.gameObject.m_IsPrefab).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        // Life cycle
        internal static void Activate(GameObject go)
        {
            if (!go.IsLive)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.IsLive)
                {
                    Activate(c);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Activate(Component component)
        {
            if (component.m_Destroyed)
            {
                return;
            }
            if (component is MonoBehaviour b)
            {
                if (!b.m_Awoken)
                {
                    b.m_Awoken = true;
                    SendMessage(b, "Awake", null);
                }
                if (b.enabled && !b.m_EnabledCalled && IsRunning(b))
                {
                    Enable(b);
                }
            }
            else
            {
                component.OnEngineActivated();
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    if (b.m_EnabledCalled)
                    {
                        Disable(b);
                    }
                    foreach (Coroutine coroutine in b.m_Coroutines.ToArray())
                    {
                        coroutine.Stop();
                    }
                }
                else
                {
                    c.OnEngineDeactivated();
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void Enable(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour b)
            {
                if (!b.m_Awoken)
                {
                    b.m_Awoken = true;
                    SendMessage(b, "Awake", null);
                }
                if (!b.m_EnabledCalled && IsRunning(b))
                {
                    b.m_EnabledCalled = true;
                    SendMessage(b, "OnEnable", null);
                }
            }
            else
            {
                behaviour.OnEngineActivated();
            }
        }

        internal static void Disable(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour b)
            {
                if (b.m_EnabledCalled)
                {
                    b.m_EnabledCalled = false;
                    SendMessage(b, "OnDisable", null);
                }
            }
            else
            {
                behaviour.OnEngineDeactivated();
            }
        }

        // Destruction
        internal static void QueueDestroy(Object obj)
        {
            if (!s_DestroyQueue.Contains(obj))
            {
                s_DestroyQueue.Add(obj);
            }
        }

        internal static void ScheduleDestroy(Object obj, float time) => s_DelayedDestroys.Add((obj, time));

        private static void ProcessDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] queue = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in queue)
                {
                    if (Object.IsAlive(obj))
                    {
                        DestroyNow(obj);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    if (go.IsLive)
                    {
                        Deactivate(go);
                    }
                    DestroyHierarchy(go);
                    go.transform.parent?.m_Children.Remove(go.transform);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c, true);
                    break;
                default:
                    SendMessage(obj, "OnDestroy", null);
                    obj.OnDestroyedByEngine();
                    break;
            }
        }

        private static void DestroyHierarchy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                DestroyComponent(c, false);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyHierarchy(child.gameObject);
            }
            go.transform.OnDestroyedByEngine();
            go.OnDestroyedByEngine();
        }

        private static void DestroyComponent(Component c, bool detach)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            if (c is MonoBehaviour b)
            {
                if (b.m_EnabledCalled)
                {
                    Disable(b);
                }
                if (b.m_Awoken)
                {
                    SendMessage(b, "OnDestroy", null);
                }
                b.m_Coroutines.Clear();
                b.m_Invokes.Clear();
                s_Behaviours.Remove(b);
            }
            else if (c is Behaviour be && be.enabled && c.m_GameObject.IsLive)
            {
                be.OnEngineDeactivated();
            }
            c.OnDestroyedByEngine();
            if (detach)
            {
                c.m_GameObject.m_Components.Remove(c);
            }
        }

        // Messages: the most derived method of that name, public or not, as Unity finds it.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo method))
            {
                return method;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length)
                    .FirstOrDefault();
                if (method != null)
                {
                    break;
                }
            }
            s_Methods[(type, name)] = method;
            return method;
        }

        // Calls the message and runs an IEnumerator result as a coroutine, as Unity does for Start and the like.
        internal static object SendMessage(Object target, string name, object argument)
        {
            object result = Invoke(target, name, argument);
            // Any message that returns an IEnumerator, Awake included, is started as a coroutine
            // here; in Unity, Awake cannot act as a coroutine.
            if (result is IEnumerator routine && target is MonoBehaviour b && name != null)
            {
                b.StartCoroutine(routine);
                return null;
            }
            return result;
        }

        internal static object Invoke(Object target, string name, object argument)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static void Call(MonoBehaviour b, string name)
        {
            if (FindMethod(b.GetType(), name) != null)
            {
                SendMessage(b, name, null);
            }
        }
    }
}
