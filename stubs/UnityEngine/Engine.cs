// Stand-in for the Unity engine (UnityEngine): the player loop, scenes, coroutines and Invoke.
// Not an engine type: the start, tests and other stand-ins drive frames and scenes through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        static int pendingLevel = -1;
        static bool building;

        // Raised each frame after Update, coroutines and Invokes (tweens advance here).
        public static event Action AfterUpdate;

        // Raised by Reset; stand-ins with static state clear it.
        public static event Action Resetting;

        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        public static void AddResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        // Takes a GameObject out of the scene: it becomes a prefab that only Instantiate uses.
        public static GameObject Prefab(GameObject root)
        {
            root.isAsset = true;
            return root;
        }

        public static void RunLater(Action action)
        {
            later.Add(action);
        }

        // Ends the current scene's objects and builds scene index with its registered builder.
        public static void LoadScene(int index)
        {
            EndScene();
            building = true;
            try
            {
                scenes[index]();
            }
            finally
            {
                building = false;
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (CanAwake(behaviour.gameObject))
                {
                    Awake(behaviour);
                }
            }
        }

        internal static void RequestLoadLevel(int index)
        {
            pendingLevel = index;
        }

        // Active root objects of the scene, for the start's screen listing.
        public static List<GameObject> SceneRoots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.IsAsset)
                {
                    yield return go;
                }
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        // One frame: later actions, Start, Update, coroutines, Invokes, tweens, animators, destroys.
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            Action[] due = later.ToArray();
            later.Clear();
            foreach (Action action in due)
            {
                Guard(action);
            }

            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour behaviour in behaviours.ToArray())
                {
                    if (!behaviour.started && behaviour.awoken && Runs(behaviour))
                    {
                        behaviour.started = true;
                        startedAny = true;
                        Call(behaviour, "Start", false, null);
                    }
                }
            }

            // Each frame sends only Update here, with no FixedUpdate or LateUpdate pass as Unity's
            // player loop has.
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Call(behaviour, "Update", false, null);
                }
            }

            foreach (Coroutine routine in coroutines.ToArray())
            {
                if (routine.done || routine.stopped || !Object.Alive(routine.owner))
                {
                    coroutines.Remove(routine);
                }
                else if (routine.Ready())
                {
                    Advance(routine);
                    if (routine.done)
                    {
                        coroutines.Remove(routine);
                    }
                }
            }

            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (!Object.Alive(invoke.target))
                {
                    invokes.Remove(invoke);
                }
                else if (invoke.time <= Time.time && invoke.frame < Time.frameCount)
                {
                    invokes.Remove(invoke);
                    Call(invoke.target, invoke.methodName, false, null);
                }
            }

            if (AfterUpdate != null)
            {
                Guard(AfterUpdate);
            }

            foreach (GameObject go in SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components.ToArray())
                    {
                        Animator animator = component as Animator;
                        if (Object.Alive(animator) && animator.enabled)
                        {
                            animator.Advance(deltaTime);
                        }
                    }
                }
            }

            foreach (KeyValuePair<Object, float> entry in destroys.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    destroys.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(behaviour => behaviour.destroyed);

            if (pendingLevel >= 0)
            {
                LoadScene(pendingLevel);
            }
        }

        // OnApplicationPause(paused) to every behaviour.
        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", true, paused);
        }

        // OnApplicationQuit to every behaviour.
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", false, null);
        }

        // A fresh world for tests: every object gone, time at zero, stand-ins told to clear.
        public static void Reset()
        {
            if (Resetting != null)
            {
                Resetting();
            }
            EndScene();
            later.Clear();
            resources.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
        }

        static void EndScene()
        {
            pendingLevel = -1;
            // Every registered object is destroyed, prefabs included, whereas Unity keeps objects
            // marked DontDestroyOnLoad across a scene load.
            foreach (GameObject go in objects.ToArray())
            {
                DestroyNow(go);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
        }

        static void Broadcast(string methodName, bool hasValue, object value)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (Object.Alive(behaviour) && behaviour.gameObject.activeInHierarchy && !behaviour.gameObject.IsAsset)
                {
                    Call(behaviour, methodName, hasValue, value);
                }
            }
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return Object.Alive(behaviour) && behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.gameObject.IsAsset;
        }

        internal static bool CanAwake(GameObject go)
        {
            return !building && go.activeInHierarchy && !go.IsAsset;
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake", false, null);
            }
        }

        internal static void AwakeTree(GameObject root)
        {
            if (!CanAwake(root))
            {
                return;
            }
            OnActivated(root);
            foreach (Transform child in root.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    AwakeTree(child.gameObject);
                }
            }
        }

        internal static void OnActivated(GameObject go)
        {
            if (building || go.IsAsset)
            {
                return;
            }
            foreach (Component component in go.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (Object.Alive(behaviour))
                {
                    Awake(behaviour);
                }
            }
        }

        // Coroutines stop when their object is deactivated.
        internal static void OnDeactivated(GameObject go)
        {
            foreach (Coroutine routine in coroutines)
            {
                if (routine.owner.gameObject == go)
                {
                    routine.stopped = true;
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                go.transform.AttachTo(null);
                // Nothing here sends OnDestroy or OnDisable, which Unity sends to the behaviours
                // of a destroyed object.
                foreach (Component component in go.components)
                {
                    component.destroyed = true;
                }
                go.destroyed = true;
                return;
            }
            Component single = obj as Component;
            if (single != null)
            {
                single.destroyed = true;
                single.gameObject.components.Remove(single);
                return;
            }
            obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                coroutine.done = true;
                return coroutine;
            }
            Advance(coroutine);
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        static void Advance(Coroutine routine)
        {
            bool more;
            try
            {
                more = routine.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                routine.done = true;
                return;
            }
            routine.Wait(routine.routine.Current);
            IEnumerator nested = routine.routine.Current as IEnumerator;
            if (nested != null)
            {
                routine.waitFor = StartCoroutine(routine.owner, nested);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float delay)
        {
            invokes.Add(new PendingInvoke { target = target, methodName = methodName, time = Time.time + delay, frame = Time.frameCount });
        }

        // Finds the method by name on the type or its bases, whatever its access; true if found.
        internal static bool Call(MonoBehaviour target, string methodName, bool hasValue, object value)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, hasValue ? 1 : 0);
            if (method == null)
            {
                return false;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] arguments = parameters.Length == 0 ? null : new object[] { hasValue ? value : null };
            try
            {
                object result = method.Invoke(target, arguments);
                // Any called method that returns an IEnumerator is run as a coroutine, Awake and
                // Update included. Unity does this for Start but not for Awake or Update.
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                {
                    StartCoroutine(target, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string methodName, int preferredArguments)
        {
            string key = type.FullName + ":" + methodName;
            MethodInfo[] found;
            if (!methodCache.TryGetValue(key, out found))
            {
                List<MethodInfo> candidates = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.Name == methodName && method.GetParameters().Length <= 1 && !method.IsAbstract)
                        {
                            candidates.Add(method);
                        }
                    }
                }
                found = candidates.ToArray();
                methodCache[key] = found;
            }
            foreach (MethodInfo method in found)
            {
                if (method.GetParameters().Length == preferredArguments)
                {
                    return method;
                }
            }
            return found.Length > 0 ? found[0] : null;
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        static void LogException(Exception e)
        {
            Debug.LogError("Exception: " + e);
        }

        class PendingInvoke
        {
            public MonoBehaviour target;
            public string methodName;
            public float time;
            public int frame;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal bool stopped;
        internal Coroutine waitFor;
        float resumeTime;
        int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Wait(object instruction)
        {
            yieldFrame = Time.frameCount;
            waitFor = instruction as Coroutine;
            WaitForSeconds wait = instruction as WaitForSeconds;
            resumeTime = wait == null ? 0 : Time.time + wait.seconds;
        }

        internal bool Ready()
        {
            if (Time.frameCount <= yieldFrame || Time.time < resumeTime)
            {
                return false;
            }
            return waitFor == null || waitFor.done || waitFor.stopped;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
