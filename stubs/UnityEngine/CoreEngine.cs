// Stand-in for the Unity engine's player loop, scene loading and Instantiate; EngineHost is the stand-in's own host API (not Unity's).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static readonly List<string> openedUrls = new List<string>();   // Application.OpenURL, in order
        public static bool quitRequested;                                       // Application.Quit was called
        public static bool userDeniesAuthorization;                             // RequestUserAuthorization answers no
        public static readonly List<Exception> exceptions = new List<Exception>(); // thrown by messages and coroutines (each also logged)
        private static readonly List<string> log = new List<string>();
        private static List<MethodInfo> resetHooks;

        // A fresh engine. Every static class of the stand-ins with a public static ResetForHost() is reset too.
        public static void Reset()
        {
            for (int pass = 0; pass < 3 && Engine.objects.Count > 0; pass++)
                foreach (GameObject go in Engine.objects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                        Engine.DestroyNow(go);
            foreach (GameObject go in Engine.objects)
                go.m_Destroyed = true;
            foreach (Component c in Engine.components)
                c.m_Destroyed = true;
            Engine.objects.Clear();
            Engine.components.Clear();
            Engine.coroutines.Clear();
            Engine.destroyQueue.Clear();
            Engine.scenes.Clear();
            Engine.pendingLoads.Clear();
            Engine.pendingLevel = null;
            Engine.sceneName = "";
            Engine.time = 0;
            Engine.levelTime = 0;
            Engine.frameCount = 0;
            Engine.building = false;
            Resources.assets.Clear();
            Input.ResetForEngine();
            Application.ResetForEngine();
            Shader.ClearGlobals();
            if (resetHooks == null)
            {
                resetHooks = new List<MethodInfo>();
                foreach (Type t in typeof(EngineHost).Assembly.GetTypes())
                {
                    MethodInfo m = t.IsGenericTypeDefinition ? null : t.GetMethod("ResetForHost", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
                    if (m != null)
                        resetHooks.Add(m);
                }
            }
            foreach (MethodInfo m in resetHooks)
                m.Invoke(null, null);
            openedUrls.Clear();
            quitRequested = false;
            userDeniesAuthorization = false;
            exceptions.Clear();
            log.Clear();
        }

        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes[name] = build;
        }

        // A GameObject becomes a template: out of the scene, never awake, kept across loads; Instantiate copies it.
        public static void RegisterResource(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null && !go.m_Template)
            {
                bool was = go.activeInHierarchy;
                go.m_Template = true;
                if (was)
                    Engine.Deactivate(go);
            }
            Resources.assets.RemoveAll(a => a.Key == path);
            Resources.assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        // Loads at once, like a game's first scene.
        public static void LoadScene(string name)
        {
            if (!Engine.scenes.ContainsKey(name))
                throw new ArgumentException("No scene registered as " + name);
            Engine.LoadNow(name);
        }

        public static string sceneName { get { return Engine.sceneName; } }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Engine.DeltaTime - 1e-3);
            for (int i = 0; i < frames; i++)
                Engine.Frame();
        }

        public static void SetPointer(bool down, Vector2 position)
        {
            Input.pointerDown = down;
            Input.pointerPosition = position;
        }

        public static void PressKey(KeyCode key)
        {
            Input.pendingKeys.Add(key);
        }

        public static void SetGyro(Quaternion attitude)
        {
            Input.gyro.attitude = attitude;
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (Component c in Engine.components.ToArray())
            {
                if (!c.m_Live || c.m_Destroyed)
                    continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), "OnApplicationPause");
                if (m != null && m.GetParameters().Length == 1)
                    Engine.Call(c, m, new object[] { paused });
            }
        }

        public static List<GameObject> RootObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
                if (!go.m_Destroyed && !go.m_Template && go.m_Transform.m_Parent == null)
                    roots.Add(go);
            return roots;
        }

        public static List<string> TakeLog()
        {
            List<string> lines = new List<string>(log);
            log.Clear();
            return lines;
        }

        public static void Print(string line)
        {
            log.Add(line);
        }
    }

    internal static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this step, whereas Unity's deltaTime follows the
        /// real frame time; so a WaitForSeconds(1) yielded in one frame resumes thirty frames
        /// later.
        /// </summary>
        internal const float DeltaTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();       // creation order
        internal static readonly List<Component> components = new List<Component>();      // creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        internal static string pendingLevel;
        internal static int pendingFrames;  // frames still to run before pendingLevel loads
        internal static string sceneName = "";
        internal static double time;
        internal static double levelTime;
        internal static int frameCount;
        internal static bool building;      // a scene builder runs: nothing wakes until it is done
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // ---- objects ----

        internal static void Register(GameObject go, Type transformType)
        {
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            go.m_Transform = t;
            objects.Add(go);
            Attach(go, t);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            components.Add(c);
        }

        // AddComponent<RectTransform> on a plain Transform swaps it, keeping place, parent and children.
        internal static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.m_Transform;
            if (type.IsInstanceOfType(old))
                return old;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = go;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = t;
                t.m_Children.Add(child);
            }
            go.m_Components[go.m_Components.IndexOf(old)] = t;
            components[components.IndexOf(old)] = t;
            go.m_Transform = t;
            old.m_Destroyed = true;
            return t;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (type == typeof(GameObject))
            {
                for (int i = 0; i < objects.Count; i++)
                    if (objects[i].activeInHierarchy)
                        yield return objects[i];
                yield break;
            }
            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy)
                    yield return c;
            }
        }

        // ---- lifecycle ----

        private static bool IsEnabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || b.m_Enabled;
        }

        // Awake then OnEnable for each component not yet awake/enabled, this object first, then its active children.
        internal static void Activate(GameObject go)
        {
            if (building || !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components.ToArray())
                Wake(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf)
                    Activate(child.m_GameObject);
        }

        internal static void Wake(Component c)
        {
            GameObject go = c.m_GameObject;
            if (building || c.m_Destroyed || !go.activeInHierarchy)
                return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, "Awake");
                if (c.m_Destroyed || !go.activeInHierarchy)
                    return;
            }
            if (!c.m_Live && IsEnabled(c))
            {
                c.m_Live = true;
                Send(c, "OnEnable");
            }
        }

        // OnDisable for every enabled component below go; their coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Live)
                {
                    c.m_Live = false;
                    Send(c, "OnDisable");
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    KillCoroutines(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Deactivate(child.m_GameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Enabled)
            {
                Wake(b);
            }
            else if (b.m_Live)
            {
                b.m_Live = false;
                Send(b, "OnDisable");
            }
        }

        internal static void WakeAll()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                    Activate(go);
        }

        // The first method of that name with at most one parameter, private ones and base classes included
        // (a parameterless one preferred); null when there is none.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                methods[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(name, out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    int count = m.GetParameters().Length;
                    if (count == 0 || (count == 1 && found == null))
                        found = m;
                }
            }
            byName[name] = found;
            return found;
        }

        // A parameterless message; a Start (or other message) returning IEnumerator runs as a coroutine.
        private static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null || m.GetParameters().Length != 0)
                return;
            IEnumerator routine = Call(c, m, null) as IEnumerator;
            if (routine != null && c is MonoBehaviour)
                StartCoroutine((MonoBehaviour)c, routine);
        }

        // As Unity does, an exception ends only this call: it is logged and kept in EngineHost.exceptions.
        internal static object Call(Component c, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        private static void Report(Exception e)
        {
            EngineHost.exceptions.Add(e);
            // Only the top line of the stack trace goes into the log, whereas Unity's log keeps
            // the whole trace.
            string trace = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
            EngineHost.Print("Exception: " + e.GetType().Name + ": " + e.Message + trace);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            frameCount++;
            time += DeltaTime;
            levelTime += DeltaTime;
            Input.BeginFrame();
            foreach (Component c in components.ToArray())
            {
                if (c.m_Live && !c.m_Destroyed && !c.m_Started)
                {
                    c.m_Started = true;
                    Send(c, "Start");
                }
            }
            foreach (Component c in components.ToArray())
            {
                if (!c.m_Live || c.m_Destroyed)
                    continue;
                if (!c.m_Started)
                {
                    c.m_Started = true;
                    Send(c, "Start");
                    if (!c.m_Live || c.m_Destroyed)
                        continue;
                }
                Send(c, "Update");
            }
            RunCoroutines();
            foreach (Component c in components.ToArray())
                if (c.m_Live && !c.m_Destroyed && c.m_Started)
                    Send(c, "LateUpdate");
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
            if (pendingLevel != null && pendingFrames-- <= 0)
            {
                string level = pendingLevel;
                List<AsyncOperation> operations = new List<AsyncOperation>(pendingLoads);
                pendingLevel = null;
                pendingLoads.Clear();
                if (scenes.ContainsKey(level))
                    LoadNow(level);
                else
                    Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been added to the build settings.");
                foreach (AsyncOperation operation in operations)
                    operation.isDone = true;
            }
        }

        // Every root that is not DontDestroyOnLoad (nor a template) goes, the builder runs, then the new objects wake.
        internal static void LoadNow(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && !go.m_Template && !go.m_DontDestroyOnLoad && go.m_Transform.m_Parent == null)
                    DestroyNow(go);
            sceneName = name;
            levelTime = 0;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            WakeAll();
        }

        // ---- destroy ----

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed || obj.m_DestroyPending)
                return;
            obj.m_DestroyPending = true;
            destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                Deactivate(go);
                DestroyTree(go);
                Transform parent = go.m_Transform.m_Parent;
                if (parent != null)
                    parent.m_Children.Remove(go.m_Transform);
                objects.RemoveAll(o => o.m_Destroyed);
                components.RemoveAll(x => x.m_Destroyed);
            }
            else if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (c != null)
            {
                if (c.m_Live)
                {
                    c.m_Live = false;
                    Send(c, "OnDisable");
                }
                if (c.m_Awoken)
                    Send(c, "OnDestroy");
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                components.Remove(c);
                if (c is MonoBehaviour)
                    KillCoroutines((MonoBehaviour)c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                DestroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awoken && !c.m_Destroyed)
                    Send(c, "OnDestroy");
                c.m_Destroyed = true;
                if (c is MonoBehaviour)
                    KillCoroutines((MonoBehaviour)c);
            }
            go.m_Destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void KillCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.m_Owner == owner)
                    co.m_Done = true;
        }

        private static bool Running(MonoBehaviour owner)
        {
            return !owner.m_Destroyed && owner.m_GameObject.activeInHierarchy;
        }

        // After Update: every coroutine whose wait is over takes its next step.
        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.m_Done)
                    continue;
                if (!Running(co.m_Owner))
                {
                    co.m_Done = true;
                    continue;
                }
                if (co.m_WaitingOn != null || frameCount < co.m_ResumeFrame)
                    continue;
                if (co.m_WaitOperation != null && !co.m_WaitOperation.isDone)
                    continue;
                if (time + 1e-5 < co.m_ResumeTime)
                    continue;
                Step(co);
            }
            coroutines.RemoveAll(co => co.m_Done);
        }

        // null, 0 or anything else waits a frame; WaitForSeconds game time; an AsyncOperation until done;
        // a Coroutine or IEnumerator (started here) until it ends, the waiting one resuming right then.
        private static void Step(Coroutine co)
        {
            co.m_WaitOperation = null;
            co.m_ResumeTime = 0;
            object current;
            try
            {
                if (!co.m_Routine.MoveNext())
                {
                    Finish(co);
                    return;
                }
                current = co.m_Routine.Current;
            }
            catch (Exception e)
            {
                Report(e);
                co.m_Done = true;
                return;
            }
            if (co.m_Done)
                return;
            // A value not matched below, such as a WaitForEndOfFrame, resumes only in the next
            // frame's coroutine pass after Update, whereas Unity resumes a WaitForEndOfFrame at
            // the end of the current frame.
            co.m_ResumeFrame = frameCount + 1;
            if (current is WaitForSeconds)
                co.m_ResumeTime = time + ((WaitForSeconds)current).m_Seconds;
            else if (current is AsyncOperation)
                co.m_WaitOperation = (AsyncOperation)current;
            else if (current is IEnumerator)
                WaitFor(co, StartCoroutine(co.m_Owner, (IEnumerator)current));
            else if (current is Coroutine)
                WaitFor(co, (Coroutine)current);
        }

        private static void WaitFor(Coroutine co, Coroutine child)
        {
            if (child == null || child.m_Done)
                return;
            co.m_WaitingOn = child;
            child.m_Waiter = co;
        }

        private static void Finish(Coroutine co)
        {
            if (co.m_Done)
                return;
            co.m_Done = true;
            Coroutine waiter = co.m_Waiter;
            if (waiter != null && !waiter.m_Done && waiter.m_WaitingOn == co)
            {
                waiter.m_WaitingOn = null;
                if (Running(waiter.m_Owner))
                    Step(waiter);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            if (ReferenceEquals(original, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component)
                source = ((Component)original).m_GameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.m_DestroyPending = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            root.m_Transform.m_LocalPosition = source.m_Transform.position;
            root.m_Transform.m_LocalRotation = source.m_Transform.rotation;
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component)
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (root.activeInHierarchy)
                Activate(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            Transform from = source.m_Transform;
            GameObject go = new GameObject(source.name, from.GetType(), true);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            Transform t = go.m_Transform;
            t.m_LocalPosition = from.m_LocalPosition;
            t.m_LocalRotation = from.m_LocalRotation;
            t.m_LocalScale = from.m_LocalScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            map[source] = go;
            map[from] = t;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (Transform child in from.m_Children)
                CloneTree(child.m_GameObject, t, map);
            return go;
        }

        // The fields declared below the engine's own bookkeeping classes, plus enabled.
        private static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
        {
            Behaviour b = source as Behaviour;
            if (b != null)
                ((Behaviour)copy).m_Enabled = b.m_Enabled;
            // Every instance field declared on the script's own classes is a candidate, private
            // ones without [SerializeField] and [NonSerialized] ones included, whereas Unity's
            // Instantiate copies only the fields it serializes.
            for (Type t = source.GetType(); t != typeof(Transform) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                CopyDeclaredFields(t, source, copy, map, false);
        }

        // Delegates are never copied (Unity does not serialize them). On a component, readonly fields and a
        // value of a class that is neither [Serializable] nor a UnityEngine.Object (a Dictionary, a UnityEvent...)
        // are left to the copy's own initializer when it set one; "all" (a deep-copied plain object) copies the rest.
        private static void CopyDeclaredFields(Type t, object source, object copy, Dictionary<object, object> map, bool all)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (IsDelegate(f.FieldType) || (f.IsInitOnly && !all))
                    continue;
                object value = f.GetValue(source);
                // A value of a type that is not copied, a Dictionary say, is skipped only when the
                // copy's initializer already set the field; with no initializer the clone shares
                // the source's object, whereas Unity would leave such an unserialized field null.
                if (!all && value != null && !IsCopied(value.GetType()) && f.GetValue(copy) != null)
                    continue;
                f.SetValue(copy, CopyValue(value, map));
            }
        }

        // Objects inside the cloned hierarchy map to their clones; arrays, List<T> and [Serializable] plain
        // classes and structs are copied deeply; anything else is shared.
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
                return value;
            object done;
            if (map.TryGetValue(value, out done))
                return done;
            if (value is Object)
                return value;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array array = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            // A plain [Serializable] object met twice maps to one copy through map, so shared
            // references and cycles survive, a null one stays null and the runtime subclass is
            // kept; Unity's Instantiate, for fields without [SerializeReference], gives each field
            // its own instance of the declared type and fills a null with a new one.
            if (IsSerializable(t))
            {
                object copy = t.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(t);
                if (!t.IsValueType)
                    map[value] = copy;
                for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
                    CopyDeclaredFields(bt, value, copy, map, true);
                return copy;
            }
            return value;
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsDelegate(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return IsDelegate(t.GetElementType());
            return IsList(t) && IsDelegate(t.GetGenericArguments()[0]);
        }

        private static bool IsSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || (t.Namespace != "System" && !t.Namespace.StartsWith("System.", StringComparison.Ordinal)));
        }

        private static bool IsCopied(Type t)
        {
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray || IsList(t) || IsSerializable(t);
        }
    }
}
