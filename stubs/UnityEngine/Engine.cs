// Stand-in for the Unity engine's player loop: Awake/OnEnable/Start/Update/OnDisable/OnDestroy called by name
// (the most derived declaration only), coroutines and their yield instructions, deferred destruction, scenes and
// prefab assets registered by the host. Unity itself is not available here; Driver (below) is the API through
// which the host and the tests run frames and feed input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object current;
        internal bool done;
        internal float resumeTime;
        internal int lastStepFrame;
        internal int lastStepPhase;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static int deferDepth;
        internal static int assetDepth;
        internal static int frameCount;
        private static int phase;
        internal static string activeScene = string.Empty;
        private static bool runStarted;
        internal static string pendingScene;
        internal static AsyncOperation pendingSceneOperation;

        internal static void Register(GameObject go)
        {
            if (assetDepth > 0)
            {
                go.isAsset = true;
                return;
            }
            go.sceneName = activeScene;
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneRoots()
        {
            return objects.Where(go => !go.destroyed && !go.isAsset && go.transform.parent == null).ToList();
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return SceneRoots().SelectMany(Subtree).ToList();
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var result = new List<GameObject>();
            var stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                result.Add(t.gameObject);
                for (int i = t.children.Count - 1; i >= 0; i--)
                {
                    stack.Push(t.children[i]);
                }
            }
            return result;
        }

        internal static GameObject FindByPath(GameObject root, string path, bool includeInactive, bool skipRoot = false)
        {
            string[] names = path.Split('/');
            GameObject current = root;
            int start = 0;
            if (!skipRoot)
            {
                if (root.name != names[0])
                {
                    return null;
                }
                start = 1;
            }
            for (int i = start; i < names.Length && current != null; i++)
            {
                current = current.transform.children.Select(c => c.gameObject)
                    .FirstOrDefault(go => go.name == names[i] && (includeInactive || go.activeInHierarchy));
            }
            return current != null && (includeInactive || current.activeInHierarchy) ? current : null;
        }

        internal static List<GameObject> ActiveObjectsIn(GameObject root)
        {
            return Subtree(root).Where(go => go.activeInHierarchy).ToList();
        }

        // Messages -------------------------------------------------------------------------------------------

        internal static MethodInfo FindMessage(Type type, string message)
        {
            if (!messageCache.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        break;
                    }
                }
                messageCache[(type, message)] = method;
            }
            return method;
        }

        internal static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), message);
            if (method == null)
            {
                return;
            }
            if (Invoke(method, behaviour, null) is IEnumerator routine)
            {
                StartCoroutine(behaviour, routine);
            }
        }

        internal static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void OnComponentAdded(Component component)
        {
            if (component.owner.isAsset || !(component is MonoBehaviour behaviour))
            {
                return;
            }
            behaviours.Add(behaviour);
            if (deferDepth > 0)
            {
                pendingAwake.Add(behaviour);
            }
            else
            {
                TryAwake(behaviour);
            }
        }

        internal static void BeginDefer() { deferDepth++; }

        internal static void EndDefer()
        {
            if (--deferDepth > 0)
            {
                return;
            }
            List<MonoBehaviour> pending = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (MonoBehaviour behaviour in pending)
            {
                TryAwake(behaviour);
            }
        }

        private static void TryAwake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken || behaviour.destroyed || behaviour.owner.isAsset || !behaviour.owner.activeInHierarchy)
            {
                return;
            }
            behaviour.awoken = true;
            Call(behaviour, "Awake");
            if (behaviour.enabledFlag && !behaviour.destroyed && behaviour.owner.activeInHierarchy)
            {
                CallEnable(behaviour);
            }
        }

        private static void CallEnable(MonoBehaviour behaviour)
        {
            if (!behaviour.enabledCalled)
            {
                behaviour.enabledCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        private static void CallDisable(MonoBehaviour behaviour)
        {
            if (behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        internal static void OnEnabledChanged(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken || behaviour.owner.isAsset || !behaviour.owner.activeInHierarchy)
            {
                return;
            }
            if (behaviour.enabledFlag)
            {
                CallEnable(behaviour);
            }
            else
            {
                CallDisable(behaviour);
            }
        }

        internal static void OnHierarchyActivationChanged(GameObject root, List<GameObject> activeBefore)
        {
            if (root.isAsset)
            {
                return;
            }
            List<GameObject> subtree = Subtree(root);
            foreach (GameObject go in subtree.Where(g => activeBefore.Contains(g) && !g.activeInHierarchy))
            {
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.awoken)
                    {
                        CallDisable(behaviour);
                        StopCoroutines(behaviour);
                    }
                }
            }
            foreach (GameObject go in subtree.Where(g => !activeBefore.Contains(g)))
            {
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!go.activeInHierarchy)
                    {
                        break;
                    }
                    if (!behaviour.awoken)
                    {
                        if (deferDepth == 0)
                        {
                            TryAwake(behaviour);
                        }
                    }
                    else if (behaviour.enabledFlag)
                    {
                        CallEnable(behaviour);
                    }
                }
            }
        }

        // Coroutines -----------------------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.owner.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.RemoveAll(c => ReferenceEquals(c.owner, owner));
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.lastStepFrame = frameCount;
            coroutine.lastStepPhase = phase;
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.current = coroutine.routine.Current;
            if (coroutine.current is WaitForSeconds wait)
            {
                coroutine.resumeTime = Time.time + wait.seconds;
            }
        }

        private static bool IsReady(Coroutine coroutine, bool endOfFrame)
        {
            object current = coroutine.current;
            if (endOfFrame)
            {
                return current is WaitForEndOfFrame && coroutine.lastStepPhase < phase;
            }
            if (coroutine.lastStepFrame >= frameCount)
            {
                return false;
            }
            switch (current)
            {
                case WaitForEndOfFrame _: return false;
                // The wait counts time from the step that yielded, within a small tolerance, and
                // time here moves only as RunFrame advances it.
                case WaitForSeconds _: return Time.time >= coroutine.resumeTime - 1E-05f;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case Coroutine child: return child.done;
                case AsyncOperation operation: return operation.isDone;
                // Any other yielded value, a plain IEnumerator included, waits a single frame
                // here, where Unity runs a yielded IEnumerator as a nested coroutine and resumes
                // only after it ends.
                default: return true;
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            phase++;
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutines.Contains(coroutine))
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.owner.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                    continue;
                }
                if (IsReady(coroutine, endOfFrame))
                {
                    Step(coroutine);
                }
            }
        }

        // Destruction ----------------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj)
        {
            if (!(obj is null) && !obj.destroyed && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            // A Transform passed in is skipped without any message, where Unity refuses to destroy
            // one and logs an error.
            if (obj is GameObject go)
            {
                List<GameObject> subtree = Subtree(go);
                List<MonoBehaviour> dying = subtree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (MonoBehaviour behaviour in dying.Where(b => b.awoken))
                {
                    CallDisable(behaviour);
                }
                foreach (MonoBehaviour behaviour in dying.Where(b => b.awoken))
                {
                    Call(behaviour, "OnDestroy");
                }
                foreach (GameObject g in subtree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                coroutines.RemoveAll(c => c.owner.destroyed);
            }
            else if (obj is Component component && !(component is Transform))
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    CallDisable(behaviour);
                    Call(behaviour, "OnDestroy");
                    StopCoroutines(behaviour);
                }
                component.destroyed = true;
                component.owner.components.Remove(component);
                behaviours.RemoveAll(b => b.destroyed);
            }
        }

        // Scenes and prefabs ---------------------------------------------------------------------------------

        internal static void LoadSceneNow(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out Action build))
            {
                // An unregistered scene throws here, where Unity logs an error that the scene
                // couldn't be loaded and goes on.
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            }
            foreach (GameObject root in SceneRoots().Where(r => !r.keptOnLoad).ToList())
            {
                DestroyNow(root);
            }
            activeScene = name;
            BeginDefer();
            try
            {
                build();
            }
            finally
            {
                EndDefer();
            }
            if (!runStarted)
            {
                runStarted = true;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Stubs")))
                {
                    foreach (MethodInfo method in assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                    {
                        // Every such method runs once, after the first scene has been built and
                        // awoken, whatever its load type, where Unity runs BeforeSceneLoad methods
                        // before that scene's Awake calls.
                        if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                        {
                            method.Invoke(null, null);
                        }
                    }
                }
            }
        }

        internal static GameObject GetPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab))
            {
                return prefab;
            }
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build))
            {
                return null;
            }
            assetDepth++;
            try
            {
                prefab = build();
            }
            finally
            {
                assetDepth--;
            }
            foreach (GameObject go in Subtree(prefab))
            {
                go.isAsset = true;
            }
            prefabs[path] = prefab;
            return prefab;
        }

        // The frame --------------------------------------------------------------------------------------------

        internal static void RunFrame()
        {
            frameCount++;
            // Time advances by the fixed Driver.DeltaTime each frame, not by the real time that
            // passed as in Unity.
            Time.deltaTime = Driver.DeltaTime;
            Time.time += Driver.DeltaTime;
            Time.frameCount = frameCount;
            Input.BeginFrame();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                AsyncOperation operation = pendingSceneOperation;
                pendingScene = null;
                pendingSceneOperation = null;
                LoadSceneNow(scene);
                if (operation != null)
                {
                    operation.isDone = true;
                }
            }
            EventSystems.PointerInput.ProcessFrame();
            phase++;
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (!behaviour.destroyed && behaviour.awoken && !behaviour.started && behaviour.enabledFlag && behaviour.owner.activeInHierarchy)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (!behaviour.destroyed && behaviour.started && behaviour.enabledFlag && behaviour.owner.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            ResumeCoroutines(false);
            UI.LayoutGroup.RebuildAll();
            ResumeCoroutines(true);
            ProcessDestroys();
            Input.EndFrame();
        }

        internal static void Reset()
        {
            pendingAwake.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            foreach (GameObject root in SceneRoots().ToList())
            {
                DestroyNow(root);
            }
            objects.Clear();
            behaviours.Clear();
            prefabs.Clear();
            pendingScene = null;
            pendingSceneOperation = null;
            activeScene = string.Empty;
            runStarted = false;
            deferDepth = 0;
            Time.time = 0f;
        }
    }

    /// <summary>
    /// What Unity's player does for the scripts, for the host and the tests: register scenes and prefab assets,
    /// load a scene, run frames and feed input (keys, clicks, hovering, the mouse, the wheel, touches, typing).
    /// </summary>
    public static class Driver
    {
        public static float DeltaTime = 1f / 30f;

        /// <summary>Where Debug lines go; the host prints them, a test may collect them.</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>Exceptions that scripts threw inside engine calls (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build)
        {
            Engine.sceneBuilders[name] = build;
            if (!Engine.sceneOrder.Contains(name))
            {
                Engine.sceneOrder.Add(name);
            }
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            Engine.prefabBuilders[path] = build;
            Engine.prefabs.Remove(path);
        }

        /// <summary>The prefab asset registered under the path (built on first use).</summary>
        public static GameObject Prefab(string path)
        {
            return Engine.GetPrefab(path);
        }

        public static void LoadScene(string name)
        {
            Engine.LoadSceneNow(name);
        }

        public static void RunFrame() { Engine.RunFrame(); }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame();
            }
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds / DeltaTime));
        }

        /// <summary>Presses a key for one frame and runs that frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.QueueKey(key);
            Engine.RunFrame();
        }

        /// <summary>Clicks at the centre of an object, as a person would, and runs the frame. False when the object is inactive, blocked, or covered by another (which then takes the click).</summary>
        public static bool Click(GameObject target)
        {
            return EventSystems.PointerInput.Click(target);
        }

        /// <summary>Moves the pointer over an object and runs the frame.</summary>
        public static void Hover(GameObject target)
        {
            EventSystems.PointerInput.Hover(target);
        }

        /// <summary>Focuses an input field (or picks a dropdown's option) and types the text into it, then runs the frame.</summary>
        public static bool Type(GameObject target, string text)
        {
            return EventSystems.PointerInput.Type(target, text);
        }

        public static void MouseDown(Vector2 position) { Input.QueueMouse(position, true, false); Engine.RunFrame(); }
        public static void MouseMove(Vector2 position) { Input.QueueMouse(position, false, false); EventSystems.PointerInput.UpdateHover(); Engine.RunFrame(); }
        public static void MouseUp(Vector2 position) { Input.QueueMouse(position, false, true); Engine.RunFrame(); }
        public static void Scroll(float delta) { Input.QueueScroll(delta); Engine.RunFrame(); }

        /// <summary>Sets the touches held from the next frame on (none: an empty call).</summary>
        public static void SetTouches(params Touch[] touches) { Input.QueueTouches(touches); }

        /// <summary>The object at a path of names from a scene root, active or not.</summary>
        public static GameObject Find(string path)
        {
            foreach (GameObject root in Engine.SceneRoots())
            {
                GameObject found = Engine.FindByPath(root, path.Trim('/'), true);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static IEnumerable<GameObject> Roots { get { return Engine.SceneRoots(); } }

        /// <summary>Destroys every object (kept ones too) and clears the frame state, for a fresh start.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Input.Clear();
            EventSystems.PointerInput.Clear();
            Exceptions.Clear();
            QuitRequested = false;
            PlayerPrefs.Reload();
        }
    }
}
