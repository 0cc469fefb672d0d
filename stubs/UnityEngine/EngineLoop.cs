// Stand-in for the Unity engine's player loop: lifecycle messages, frames, coroutines, Invoke, Destroy, Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public const float FrameSeconds = 0.016f;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        private static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
        private static readonly List<InvokeState> invokes = new List<InvokeState>();
        private static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static bool inFrame;

        public static bool Loaded { get; private set; }

        public static event Action onFrame;

        internal static float Now
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static void Register(GameObject go)
        {
            lock (roots)
            {
                roots.Add(go);
            }
        }

        internal static void Reparented(GameObject go)
        {
            lock (roots)
            {
                roots.Remove(go);
                if (go.transform.parent == null && !go.destroyed)
                {
                    roots.Add(go);
                }
            }
        }

        public static IEnumerable<GameObject> AllGameObjects()
        {
            List<GameObject> all = new List<GameObject>();
            List<GameObject> rootList;
            lock (roots)
            {
                rootList = roots.ToList();
            }
            foreach (GameObject root in rootList.Where(r => !r.isAsset && !r.destroyed))
            {
                Collect(root, all);
            }
            return all;
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children.ToList())
            {
                if (!child.gameObject.destroyed)
                {
                    Collect(child.gameObject, all);
                }
            }
        }

        public static IEnumerable<Component> AllComponents()
        {
            return AllGameObjects().SelectMany(g => g.components.Where(c => !c.destroyed).ToList());
        }

        public static GameObject FindRoot(string name)
        {
            lock (roots)
            {
                return roots.FirstOrDefault(r => !r.isAsset && !r.destroyed && r.name == name);
            }
        }

        /// <summary>Loads the scene in place of the scene file: fills the serialized references of every object
        /// created so far, sets the scene's values from the optional file, then wakes them all (Awake, then OnEnable);
        /// Start runs before the first frame.</summary>
        public static void LoadScene(string sceneValues = null)
        {
            if (sceneValues != null)
            {
                SceneLoader.MakeRoots(sceneValues);
            }
            SceneLoader.FillScene();
            if (sceneValues != null)
            {
                SceneLoader.ApplyValues(sceneValues);
            }
            Loaded = true;
            List<Behaviour> behaviours = AllComponents().OfType<Behaviour>().ToList();
            foreach (Behaviour b in behaviours)
            {
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    SendMessage(b, "Awake");
                }
            }
            foreach (GameObject go in AllGameObjects().ToList())
            {
                Refresh(go);
            }
        }

        /// <summary>A scene manager: a component type that keeps a static field of its own type.</summary>
        public static bool IsManager(Type type)
        {
            return typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition && SceneLoader.IsSingleton(type);
        }

        /// <summary>Ends the scene: every object is destroyed and the loop starts anew (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in AllGameObjects().Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            lock (roots)
            {
                roots.Clear();
            }
            pendingStart.Clear();
            SceneLoader.assets.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Loaded = false;
            Input.Clear();
            Application.quitRequested = false;
        }

        internal static void Refresh(GameObject go)
        {
            if (go == null || go.destroyed)
            {
                return;
            }
            bool live = go.IsLive;
            bool active = live && go.activeInHierarchy;
            foreach (Component component in go.components.ToList())
            {
                Behaviour b = component as Behaviour;
                if (b == null || b.destroyed)
                {
                    continue;
                }
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    SendMessage(b, "Awake");
                }
                bool shouldEnable = active && b.enabled && !b.destroyed;
                if (shouldEnable && !b.enabledState)
                {
                    b.enabledState = true;
                    SendMessage(b, "OnEnable");
                    if (!b.started && !pendingStart.Contains(b))
                    {
                        pendingStart.Add(b);
                    }
                }
                else if (!shouldEnable && b.enabledState)
                {
                    b.enabledState = false;
                    SendMessage(b, "OnDisable");
                }
                if (!active)
                {
                    StopAllCoroutines(b as MonoBehaviour);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Refresh(child.gameObject);
            }
        }

        private static MethodInfo Message(Type type, string name)
        {
            lock (messages)
            {
                if (!messages.TryGetValue((type, name), out MethodInfo method))
                {
                    for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                    {
                        method = t.GetMethod(name, AnyInstance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    }
                    messages[(type, name)] = method;
                }
                return method;
            }
        }

        internal static void SendMessage(Component target, string name)
        {
            MethodInfo method = Message(target.GetType(), name);
            if (method == null)
            {
                return;
            }
            object result = Call(() => method.Invoke(target, null));
            if (result is IEnumerator routine && target is MonoBehaviour mono)
            {
                StartCoroutine(mono, routine);
            }
        }

        internal static object Call(Func<object> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            }
        }

        /// <summary>Runs one frame: Start, Update, coroutines, Invoke, end of frame, Destroy.</summary>
        public static void Frame()
        {
            if (inFrame)
            {
                return;
            }
            inFrame = true;
            try
            {
                Time.BeginFrame(Now);
                foreach (Behaviour b in pendingStart.ToList())
                {
                    pendingStart.Remove(b);
                    if (b.enabledState && !b.started && !b.destroyed)
                    {
                        b.started = true;
                        SendMessage(b, "Start");
                    }
                }
                foreach (Behaviour b in AllComponents().OfType<Behaviour>().ToList())
                {
                    if (b.enabledState && b.started && !b.destroyed)
                    {
                        SendMessage(b, "Update");
                    }
                }
                foreach (InvokeState invoke in invokes.ToList())
                {
                    if (Time.time >= invoke.at && invokes.Contains(invoke))
                    {
                        invokes.Remove(invoke);
                        if (invoke.owner && invoke.owner.enabledState)
                        {
                            MethodInfo method = invoke.owner.GetType().GetMethod(invoke.method, AnyInstance, null, Type.EmptyTypes, null);
                            Call(() => method.Invoke(invoke.owner, null));
                        }
                    }
                }
                StepCoroutines(false);
                Call(() =>
                {
                    onFrame?.Invoke();
                    return null;
                });
                StepCoroutines(true);
                float now = Time.time;
                foreach (var entry in destroyQueue.ToList())
                {
                    if (entry.at <= now)
                    {
                        destroyQueue.Remove(entry);
                        DestroyNow(entry.target);
                    }
                }
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        /// <summary>Runs frames about every 16 ms for the given real time.</summary>
        public static void Run(float seconds)
        {
            RunUntil(() => false, seconds);
        }

        /// <summary>Runs frames about every 16 ms until the condition holds or the time is out; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            float end = Now + timeoutSeconds;
            while (true)
            {
                if (condition())
                {
                    return true;
                }
                if (Now >= end || Application.quitRequested)
                {
                    return false;
                }
                float frameStart = Now;
                Frame();
                int rest = (int)((FrameSeconds - (Now - frameStart)) * 1000f);
                if (rest > 0)
                {
                    Thread.Sleep(rest);
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!obj)
            {
                return;
            }
            destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                // Every OnDestroy runs before any component of the object is gone, so it still finds its siblings.
                foreach (Component component in go.components.ToList())
                {
                    DestroyComponent(component);
                }
                go.components.ForEach(c => c.destroyed = true);
                go.destroyed = true;
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                lock (roots)
                {
                    roots.Remove(go);
                }
            }
            else if (obj is Component component && !(obj is Transform))
            {
                DestroyComponent(component);
                component.destroyed = true;
                component.gameObject.RemoveComponent(component);
            }
            else
            {
                // A Transform is only marked destroyed here and stays on its object, unlike Unity,
                // which refuses to destroy a Transform and logs an error.
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Behaviour b)
            {
                if (b.enabledState)
                {
                    b.enabledState = false;
                    SendMessage(b, "OnDisable");
                }
                StopAllCoroutines(b as MonoBehaviour);
                if (b.awoken)
                {
                    SendMessage(b, "OnDestroy");
                }
                pendingStart.Remove(b);
                invokes.RemoveAll(i => i.owner == b);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            CoroutineState state = new CoroutineState { owner = owner, handle = new Coroutine() };
            state.stack.Push(routine);
            coroutines.Add(state);
            Step(state);
            return state.handle;
        }

        internal static void StopCoroutine(Coroutine handle)
        {
            CoroutineState state = coroutines.FirstOrDefault(c => c.handle == handle);
            if (state != null)
            {
                Finish(state);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            if (owner == null)
            {
                return;
            }
            foreach (CoroutineState state in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList())
            {
                Finish(state);
            }
        }

        private static void Finish(CoroutineState state)
        {
            coroutines.Remove(state);
            state.handle.done = true;
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (CoroutineState state in coroutines.ToList())
            {
                if (!coroutines.Contains(state) || state.endOfFrame != endOfFrame)
                {
                    continue;
                }
                if (state.wait == null || !state.wait())
                {
                    Step(state);
                }
            }
        }

        private static void Step(CoroutineState state)
        {
            state.wait = null;
            state.endOfFrame = false;
            while (state.stack.Count > 0)
            {
                IEnumerator top = state.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(state);
                    return;
                }
                if (!coroutines.Contains(state))
                {
                    return;
                }
                if (!moved)
                {
                    state.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    state.stack.Push(nested);
                    continue;
                }
                state.wait = WaitFor(current, out state.endOfFrame);
                return;
            }
            Finish(state);
        }

        private static Func<bool> WaitFor(object instruction, out bool endOfFrame)
        {
            endOfFrame = instruction is WaitForEndOfFrame;
            float now = Time.time;
            switch (instruction)
            {
                case WaitForSeconds seconds:
                    float until = now + seconds.seconds;
                    return () => Time.time < until;
                case Coroutine other:
                    return () => !other.done;
                case CustomYieldInstruction custom:
                    return () => custom.keepWaiting;
                case AsyncOperation operation:
                    return () => !operation.isDone;
                default:
                    return null;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeState { owner = owner, method = method, at = Time.time + delay });
        }

        private class CoroutineState
        {
            public MonoBehaviour owner;
            public Coroutine handle;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Func<bool> wait;
            public bool endOfFrame;
        }

        private class InvokeState
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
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

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public static class Time
    {
        private static float lastFrame = -1f;

        /// <summary>
        /// Time.time here is the real stopwatch time at the start of the frame and ignores
        /// timeScale, unlike Unity, where it is scaled game time; so WaitForSeconds and Invoke
        /// delays in this stub run on real time.
        /// </summary>
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float now)
        {
            // The first frame gets a fixed delta of FrameSeconds (0.016); later frames take the
            // real gap between two frame starts.
            unscaledDeltaTime = lastFrame < 0f ? EngineLoop.FrameSeconds : now - lastFrame;
            deltaTime = unscaledDeltaTime * timeScale;
            lastFrame = now;
            time = now;
            frameCount++;
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttons = new HashSet<int>();

        /// <summary>
        /// Settable here; in Unity it is read-only and follows the real pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>The host console's key press: the key is down and held for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            // Nothing in this stub adds to buttons, so GetMouseButton always gives false, where
            // Unity reports the real mouse state.
            return buttons.Contains(button);
        }

        internal static void EndFrame()
        {
            // Every key is released at the end of each frame, so GetKey is true only in the frame
            // after PressKey, just like GetKeyDown; in Unity GetKey stays true for as long as the
            // key is held.
            held.Clear();
            down.Clear();
            buttons.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
        }
    }
}
