// Stand-in for UnityEngine.GameObject: name, tag, active state, components and their lookups.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool prefabRoot;
        private bool active = true;
        private readonly RectTransform rectTransform;

        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every GameObject here carries a RectTransform as its first component and as its
            // transform. Unity gives a plain GameObject a Transform and gives a RectTransform only
            // to UI objects.
            rectTransform = new RectTransform();
            rectTransform.gameObject = this;
            this.components.Add(rectTransform);
            EngineLoop.Register(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return rectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = rectTransform.parent;
                return active && !destroyed && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        internal bool InPrefab
        {
            get
            {
                for (Transform t = rectTransform; t != null; t = t.parent)
                {
                    if (t.gameObject.prefabRoot)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            EngineLoop.RefreshTree(this);
        }

        public bool CompareTag(string value)
        {
            // An undefined tag just compares unequal here and gives false, while Unity reports an
            // error for a tag that is not defined in its tag list.
            return tag == value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return rectTransform;
            }
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            AddExisting(component);
            EngineLoop.RefreshTree(this);
            return component;
        }

        internal void AddExisting(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            EngineLoop.Register(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            return components.FindAll(type.IsInstanceOfType).ToArray();
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            Collect(result, false, true, false);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(result, true, includeInactive, true);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(result, true, includeInactive, false);
            return result.ToArray();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = rectTransform; t != null; t = t.parent)
            {
                t.gameObject.Collect(result, false, includeInactive, false);
            }
            return result.ToArray();
        }

        private bool Collect<T>(List<T> result, bool children, bool includeInactive, bool firstOnly)
        {
            if (includeInactive || activeInHierarchy)
            {
                foreach (Component component in components)
                {
                    if (component is T)
                    {
                        result.Add((T)(object)component);
                        if (firstOnly)
                        {
                            return true;
                        }
                    }
                }
            }
            if (children)
            {
                foreach (Transform child in rectTransform.children)
                {
                    if (child.gameObject.Collect(result, true, includeInactive, firstOnly) && firstOnly)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
