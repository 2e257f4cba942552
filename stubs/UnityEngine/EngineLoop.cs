// Not a Unity API: the host side of the engine stand-in. It keeps the live objects, sends the lifecycle
// messages (found by name, private too), runs the frame loop, Destroy queue and scene switches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        private class SceneEntry
        {
            public string name;
            public int buildIndex;
            public Action build;
        }

        private struct PendingDestroy
        {
            public Object target;
            public double time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Transform> roots = new List<Transform>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
        private static readonly List<SceneEntry> scenes = new List<SceneEntry>();
        private static readonly List<KeyValuePair<SceneEntry, AsyncOperation>> pendingLoads = new List<KeyValuePair<SceneEntry, AsyncOperation>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int deferDepth;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

        public static bool IsQuitting { get; internal set; }

        public static Vector3 MousePosition { get; set; }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes.RemoveAll(scene => scene.name == name);
            scenes.Add(new SceneEntry { name = name, buildIndex = buildIndex, build = build });
        }

        public static void LoadFirstScene(string name)
        {
            SceneEntry scene = scenes.Find(entry => entry.name == name);
            if (scene == null)
            {
                throw new ArgumentException("Scene not registered: " + name);
            }
            LoadNow(scene);
        }

        public static void Frame()
        {
            ProcessSceneLoads();
            Time.Advance();
            keysDown = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    IEnumerator routine = Call(behaviour, "Start") as IEnumerator;
                    if (routine != null && Object.IsAlive(behaviour) && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
            // FixedUpdate is sent exactly once per frame, whatever the frame's time step. Unity
            // runs as many fixed steps as Time.fixedDeltaTime fits into the elapsed time, which
            // can be zero or several.
            Send("FixedUpdate");
            Coroutines.Run(Coroutines.Phase.Fixed);
            Send("Update");
            Coroutines.Run(Coroutines.Phase.Update);
            DG.Tweening.TweenRunner.Update(Time.deltaTime);
            Send("LateUpdate");
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            ProcessDestroys();
            keysDown.Clear();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.Step - 1e-4);
            for (int i = 0; i < frames && !IsQuitting; i++)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.live && FindMethod(behaviour.GetType(), message, args.Length) != null)
                {
                    Call(behaviour, message, args);
                }
            }
        }

        public static List<T> FindAll<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            foreach (GameObject go in SceneObjects(includeInactive))
            {
                if (go is T)
                {
                    result.Add((T)(object)go);
                }
                foreach (Component component in go.components)
                {
                    if (component is T)
                    {
                        result.Add((T)(object)component);
                    }
                }
            }
            return result;
        }

        public static GameObject MakePrefab(GameObject go)
        {
            go.prefabRoot = true;
            RefreshTree(go);
            return go;
        }

        // Runs build with the lifecycle messages held back, then Awake/OnEnable for what it made, as a scene load does.
        public static void Build(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            RefreshAll();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            roots.Add(go.transform);
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour)
            {
                behaviours.Add((MonoBehaviour)component);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (Object.IsAlive(go) && !go.InPrefab && (includeInactive || go.activeInHierarchy))
                {
                    yield return go;
                }
            }
        }

        internal static void ReportException(Exception exception, Object context, string what)
        {
            // Exceptions go straight to stderr, even when Debug.logger.logEnabled is off. Unity
            // sends them through Debug.LogException to its console.
            if (exception is TargetInvocationException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            string owner = ReferenceEquals(context, null) ? "" : context.GetType().Name + ".";
            Console.Error.WriteLine("Exception in " + owner + what + ": " + exception);
        }

        // ---- messages and the lifecycle ----

        internal static MethodInfo FindMethod(Type type, string name, int argumentCount)
        {
            var key = (type, name, argumentCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == argumentCount && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException exception)
            {
                ReportException(exception, behaviour, name);
                return null;
            }
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.live && behaviour.started && FindMethod(behaviour.GetType(), message, 0) != null)
                {
                    Call(behaviour, message);
                }
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (deferDepth > 0 || !Object.IsAlive(go))
            {
                return;
            }
            foreach (Component component in go.components.ToArray())
            {
                RefreshComponent(component);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        private static void RefreshAll()
        {
            if (deferDepth > 0)
            {
                return;
            }
            foreach (Transform root in roots.ToArray())
            {
                RefreshTree(root.gameObject);
            }
        }

        internal static void RefreshComponent(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (deferDepth > 0 || behaviour == null || behaviour.destroying)
            {
                return;
            }
            GameObject go = behaviour.gameObject;
            if (!behaviour.awoken && go.activeInHierarchy && !go.InPrefab)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            bool shouldLive = Object.IsAlive(behaviour) && !behaviour.destroying && behaviour.enabled
                && go.activeInHierarchy && !go.InPrefab;
            if (shouldLive && !behaviour.live)
            {
                behaviour.live = true;
                Call(behaviour, "OnEnable");
            }
            else if (!shouldLive && behaviour.live)
            {
                behaviour.live = false;
                Call(behaviour, "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                Coroutines.StopAll(behaviour);
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object target, float delay)
        {
            destroyQueue.Add(new PendingDestroy { target = target, time = Time.timeExact + delay });
        }

        private static void ProcessDestroys()
        {
            while (true)
            {
                int index = destroyQueue.FindIndex(entry => entry.time <= Time.timeExact + 1e-6);
                if (index < 0)
                {
                    return;
                }
                Object target = destroyQueue[index].target;
                destroyQueue.RemoveAt(index);
                DestroyNow(target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!Object.IsAlive(target) || target.destroying)
            {
                return;
            }
            if (target is GameObject)
            {
                GameObject go = (GameObject)target;
                var tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject member in tree)
                {
                    member.destroying = true;
                    foreach (Component component in member.components.ToArray())
                    {
                        MonoBehaviour behaviour = component as MonoBehaviour;
                        if (behaviour != null && behaviour.live)
                        {
                            behaviour.live = false;
                            Call(behaviour, "OnDisable");
                        }
                    }
                }
                foreach (GameObject member in tree)
                {
                    foreach (Component component in member.components.ToArray())
                    {
                        DestroyComponent(component);
                    }
                }
                go.transform.Attach(null);
                roots.Remove(go.transform);
                foreach (GameObject member in tree)
                {
                    member.destroyed = true;
                    objects.Remove(member);
                }
            }
            else if (target is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + target.name + "'.");
            }
            else if (target is Component)
            {
                Component component = (Component)target;
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.gameObject, tree);
            }
        }

        private static void DestroyComponent(Component component)
        {
            component.destroying = true;
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                if (behaviour.live)
                {
                    behaviour.live = false;
                    Call(behaviour, "OnDisable");
                }
                if (behaviour.awoken)
                {
                    Call(behaviour, "OnDestroy");
                }
                Coroutines.StopAll(behaviour);
                behaviours.Remove(behaviour);
            }
            component.destroyed = true;
        }

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(string name, int buildIndex)
        {
            SceneEntry scene = scenes.Find(entry => name != null ? entry.name == name : entry.buildIndex == buildIndex);
            if (scene == null)
            {
                Debug.LogError("Scene '" + (name ?? buildIndex.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var operation = new AsyncOperation();
            pendingLoads.Add(new KeyValuePair<SceneEntry, AsyncOperation>(scene, operation));
            return operation;
        }

        private static void ProcessSceneLoads()
        {
            // Each queued load whose allowSceneActivation is set finishes in one step here, at the
            // start of the next Frame and before time advances. In Unity, an asynchronous load may
            // take several frames and reports partial progress meanwhile.
            while (pendingLoads.Count > 0)
            {
                AsyncOperation operation = pendingLoads[0].Value;
                if (!operation.allowSceneActivation)
                {
                    return;
                }
                SceneEntry scene = pendingLoads[0].Key;
                pendingLoads.RemoveAt(0);
                LoadNow(scene);
                operation.Finish();
            }
        }

        private static void LoadNow(SceneEntry scene)
        {
            foreach (Transform root in roots.ToArray())
            {
                GameObject go = root.gameObject;
                // Objects marked as prefabs stay in the object lists and survive a scene switch.
                // In Unity, prefabs are assets and never part of a loaded scene.
                if (!go.keepOnLoad && !go.prefabRoot)
                {
                    DestroyNow(go);
                }
            }
            Build(scene.build);
        }
    }
}
