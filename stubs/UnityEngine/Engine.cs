// Stand-in for the Unity engine's own runtime (the engine does not run here): the host-facing
// Engine class (tables of scenes and prefabs, frames, input) and the object registry behind
// GameObject/Component lifetimes (Awake, OnEnable, OnDisable, OnDestroy, Destroy at frame end).
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        // Tables the host fills before starting.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string DataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dragrace");
        public static bool QuitRequested;

        // "Class.field" names of serialized fields the filling of scenes and prefabs leaves as they
        // are (fields a saved scene would hold empty because the code assigns them at run time).
        public static readonly HashSet<string> LeaveAsIs = new HashSet<string>();

        // Exceptions thrown by the game's code inside engine calls (logged and swallowed, as Unity does).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal const string DontDestroyScene = "DontDestroyOnLoad";

        // Live objects (not prefab templates), in creation order.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static int templateDepth;
        internal static int deferAwake;
        internal static string activeScene = "";
        internal static string pendingScene;
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();

        // Forgets every object, scene, event subscription and timer; Time back to 0. The host's
        // Scenes and Prefabs tables are kept; the prefabs built from them are forgotten.
        public static void Reset()
        {
            // The old game's objects end as on quitting: destroyed, so cached references compare null.
            foreach (GameObject go in RootObjects().ToList())
                DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            animators.Clear();
            templateDepth = 0;
            deferAwake = 0;
            activeScene = "";
            pendingScene = null;
            QuitRequested = false;
            Exceptions.Clear();
            Resources.Clear();
            SceneManagement.SceneManager.ClearEvents();
            Application.Clear();
            Input.Clear();
            Time.Reset();
            EventSystems.EventSystem.current = null;
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            if (templateDepth > 0)
            {
                go.isTemplate = true;
                return;
            }
            go.sceneName = activeScene;
            objects.Add(go);
        }

        internal static Component AddComponent(GameObject go, Type type, bool activate)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return go.m_transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && !go.isTemplate)
                behaviours.Add(mb);
            if (c is Animator a && !go.isTemplate)
                animators.Add(a);
            if (activate && !go.isTemplate)
            {
                // A component added at run time starts with the serializer's defaults.
                FillDefaults(c);
                if (c is Behaviour b)
                    Activate(b);
            }
            return c;
        }

        // Awake (once, when first active), then OnEnable if enabled; Start is queued.
        internal static void Activate(Behaviour b)
        {
            GameObject go = b.m_gameObject;
            if (b.destroyed || go.isTemplate || deferAwake > 0 || !go.activeInHierarchy)
                return;
            if (b is MonoBehaviour mb)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    CallMessage(mb, "Awake");
                    if (mb.destroyed || !go.activeInHierarchy)
                        return;
                }
                if (mb.enabled && !mb.enableCalled)
                {
                    mb.enableCalled = true;
                    CallMessage(mb, "OnEnable");
                    if (!mb.started && !pendingStart.Contains(mb))
                        pendingStart.Add(mb);
                }
            }
            if (b.enabled)
                b.OnEngineEnable();
        }

        internal static void Deactivate(Behaviour b)
        {
            if (b is MonoBehaviour mb)
            {
                if (!mb.enableCalled)
                    return;
                mb.enableCalled = false;
                CallMessage(mb, "OnDisable");
            }
            b.OnEngineDisable();
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_gameObject == null || b.m_gameObject.isTemplate || !b.m_gameObject.activeInHierarchy)
                return;
            if (b.enabled)
                Activate(b);
            else
                Deactivate(b);
        }

        // The object's active-in-hierarchy state flipped: run the callbacks down its subtree.
        internal static void ActiveChanged(GameObject go)
        {
            if (go.isTemplate || go.destroyed)
                return;
            bool active = go.activeInHierarchy;
            foreach (GameObject g in SubtreeOfActiveSelf(go))
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is Behaviour b) || c.destroyed)
                        continue;
                    if (active)
                        Activate(b);
                    else
                    {
                        Deactivate(b);
                        if (b is MonoBehaviour mb)
                            StopCoroutines(mb, co => true);
                    }
                }
            }
        }

        // go and the objects under it whose own active flag is set (those follow go's state).
        static IEnumerable<GameObject> SubtreeOfActiveSelf(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.m_transform.children.ToArray())
                if (c.m_gameObject.m_activeSelf)
                    foreach (GameObject g in SubtreeOfActiveSelf(c.m_gameObject))
                        yield return g;
        }

        internal static int RootIndex(GameObject go)
        {
            int i = 0;
            foreach (GameObject o in objects)
            {
                if (ReferenceEquals(o, go))
                    return i;
                if (ReferenceEquals(o.m_transform.m_parent, null) && !o.destroyed)
                    i++;
            }
            return 0;
        }

        // ---- lookups ----

        internal static IEnumerable<GameObject> RootObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && ReferenceEquals(go.m_transform.m_parent, null))
                    yield return go;
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (GameObject root in RootObjects())
                foreach (GameObject go in root.m_transform.Walk(false))
                    yield return go;
        }

        internal static GameObject Find(string name)
        {
            // Unity treats a leading '/' as limiting the first name to root objects; here the
            // slashes are trimmed, so the first name may match an active object at any depth.
            string first = name.TrimStart('/');
            string rest = null;
            int slash = first.IndexOf('/');
            if (slash >= 0)
            {
                rest = first.Substring(slash + 1);
                first = first.Substring(0, slash);
            }
            foreach (GameObject go in ActiveObjects())
            {
                if (go.name != first)
                    continue;
                if (rest == null)
                    return go;
                Transform t = go.m_transform.Find(rest);
                if (t != null && t.m_gameObject.activeInHierarchy)
                    return t.m_gameObject;
            }
            return null;
        }

        internal static List<Object> FindObjects(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in ActiveObjects())
            {
                if (type.IsInstanceOfType(go))
                    list.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        list.Add(c);
            }
            return list;
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        internal static void FlushDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>(go.m_transform.Walk(true));
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        EndComponent(c);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                        c.destroyed = true;
                    RemoveRef(objects, g);
                }
                if (!ReferenceEquals(go.m_transform.m_parent, null))
                    RemoveRef(go.m_transform.m_parent.children, go.m_transform);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.m_gameObject);
            }
            else if (obj is Component c)
            {
                EndComponent(c);
                c.destroyed = true;
                if (c.m_gameObject != null)
                    RemoveRef(c.m_gameObject.components, c);
            }
            else
                obj.destroyed = true;
        }

        // OnDisable and OnDestroy of a component about to go; its coroutines and invokes stop.
        static void EndComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is Behaviour b && !c.m_gameObject.isTemplate)
            {
                if (c.m_gameObject.activeInHierarchy && b.enabled)
                    Deactivate(b);
                if (b is MonoBehaviour mb)
                {
                    StopCoroutines(mb, co => true);
                    CancelInvoke(mb, null);
                    if (mb.awoken)
                        CallMessage(mb, "OnDestroy");
                    RemoveRef(behaviours, mb);
                    RemoveRef(pendingStart, mb);
                }
                if (b is Animator a)
                    RemoveRef(animators, a);
            }
        }

        // Removes that very object (a destroyed object equals every other destroyed one).
        static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0)
                list.RemoveAt(i);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_gameObject;
            if (go == null)
                return;
            // Unity applies DontDestroyOnLoad only to root objects and warns otherwise; here a
            // child, or a component on it, marks the scene of its whole root hierarchy.
            go.m_transform.root.m_gameObject.sceneName = DontDestroyScene;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        // Every method of that name (any access) in the type and its bases, most derived first.
        static MethodInfo[] Methods(Type type, string name)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name), out var found))
                    return found;
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                            list.Add(m);
                found = list.ToArray();
                methodCache[(type, name)] = found;
                return found;
            }
        }

        // The method a message of that name (and argument) reaches: one taking the argument, else
        // one taking nothing.
        internal static MethodInfo FindMethod(Type type, string name, object arg, bool hasArg)
        {
            MethodInfo none = null;
            foreach (MethodInfo m in Methods(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    if (none == null)
                        none = m;
                }
                else if (hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                    return m;
                else if (!hasArg && none == null && ps[0].IsOptional)
                    none = m;
            }
            if (none != null)
                return none;
            // A one-argument method called without an argument gets its default.
            foreach (MethodInfo m in Methods(type, name))
                if (m.GetParameters().Length == 1 && !hasArg)
                    return m;
            return null;
        }

        // Calls the method, logging what it throws as Unity does; a returned IEnumerator runs as a
        // coroutine of the behaviour.
        internal static object Call(Object target, MethodInfo m, object arg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                }
                object result = m.Invoke(target, args);
                // Any message returning an IEnumerator starts as a coroutine here, including Awake
                // or Update, which Unity does not run as coroutines.
                if (result is System.Collections.IEnumerator e && target is MonoBehaviour mb && m.Name != "GetEnumerator")
                    return StartCoroutine(mb, e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                LogException(ex.InnerException ?? ex);
                return null;
            }
        }

        internal static void LogException(Exception ex)
        {
            Exceptions.Add(ex);
            Debug.LogException(ex);
        }

        internal static bool CallMessage(MonoBehaviour mb, string name) => CallMessage(mb, name, null, false);

        internal static bool CallMessage(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, arg, hasArg);
            if (m == null)
                return false;
            Call(mb, m, arg);
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool received = false;
            if (!go.destroyed && go.activeInHierarchy)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                        received |= CallMessage(mb, name, arg, hasArg);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- start ----

        internal static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.destroyed || mb.started)
                        continue;
                    if (!mb.isActiveAndEnabled)
                        continue;
                    mb.started = true;
                    CallMessage(mb, "Start");
                }
            }
        }
    }
}
