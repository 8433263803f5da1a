// Stand-in for the Unity engine (UnityEngine.GameObject): plain C# replacement, no native side.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Template;           // a registered resource: it and its children stay out of the scene
        internal bool m_DontDestroyOnLoad;
        private string m_Tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this, typeof(Transform));
        }

        // A RectTransform among the types becomes the object's transform.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = typeof(Transform);
            foreach (Type t in components)
                if (typeof(Transform).IsAssignableFrom(t))
                    transformType = t;
            Engine.Register(this, transformType);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        internal GameObject(string name, Type transformType, bool clone)
        {
            this.name = name;
            Engine.Register(this, transformType);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored in this stub, unlike Unity, where setting a tag that is not
            // defined in the project's tag list throws.
            set { m_Tag = value; }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf || m_Template)
                    return false;
                Transform parent = m_Transform.m_Parent;
                return parent == null || parent.m_GameObject.activeInHierarchy;
            }
        }

        // activeSelf along the parent chain, templates included: what GetComponent*(includeInactive: false) accepts.
        internal bool activeForSearch
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf)
                    return false;
                Transform parent = m_Transform.m_Parent;
                return parent == null || parent.m_GameObject.activeForSearch;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was == now)
                return;
            if (now)
                Engine.Activate(this);
            else
                Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Adds the RequireComponent types first; Awake/OnEnable run at once on an active object.
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return Engine.ReplaceTransform(this, componentType);
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (required.m_Type0 != null && GetComponent(required.m_Type0) == null)
                    AddComponent(required.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, c);
            if (activeInHierarchy)
                Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T)
                    return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_Components)
                if (c is T)
                    found.Add((T)(object)c);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        // Depth first, this object first; inactive objects only when asked.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (includeInactive || activeForSearch)
            {
                T found = GetComponent<T>();
                if (found != null)
                    return found;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                T found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (includeInactive || activeForSearch)
                foreach (Component c in m_Components)
                    if (c is T)
                        found.Add((T)(object)c);
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.CollectInChildren(found, includeInactive);
        }

        // This object first, then up the parents; inactive objects are skipped.
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeForSearch)
                    continue;
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        // Every component's method of that name (private too); a parameterless one ignores the value.
        // Not sent to an inactive object; an error line when nothing receives it.
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
                return;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c.m_Destroyed)
                    continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                if (m == null)
                    continue;
                received = true;
                Engine.Call(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
