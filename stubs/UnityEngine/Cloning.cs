// Stand-in for Unity's Instantiate: clones a GameObject tree with its components; serialized fields are
// copied, references into the cloned tree point at the clones, lists and arrays are new instances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (source == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = null;
            EngineLoop.deferDepth++;
            try
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                    }
                }
                Vector3 worldPosition = source.transform.position;
                if (parent != null)
                {
                    clone.transform.Attach(parent);
                }
                if (parent == null)
                {
                    clone.transform.position = worldPosition;
                }
            }
            finally
            {
                EngineLoop.deferDepth--;
            }
            EngineLoop.RefreshTree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            ((RectTransform)copy.transform).CopyRectFrom((RectTransform)source.transform);
            copy.SetActive(source.activeSelf);
            copy.tag = source.tag;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.AddExisting(componentCopy);
                map[component] = componentCopy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            if (source is Behaviour)
            {
                ((Behaviour)target).enabled = ((Behaviour)source).enabled;
            }
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        object value = CopyValue(field.GetValue(source), map);
                        if (value != Skip)
                        {
                            field.SetValue(target, value);
                        }
                    }
                }
            }
        }

        // Unity copies serialized fields; the stand-ins' own components keep all their state.
        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            if (field.DeclaringType.Assembly == typeof(Object).Assembly)
            {
                return true;
            }
            return !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null stays null here, whereas Unity's serializer turns a null field of a
            // [Serializable] class type, array or list into a fresh or empty instance.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            Type type = value.GetType();
            if (value is Array)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    object element = CopyValue(array.GetValue(i), map);
                    copy.SetValue(element == Skip ? null : element, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object element in (IList)value)
                {
                    object copy = CopyValue(element, map);
                    list.Add(copy == Skip ? null : copy);
                }
                return list;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || value is Delegate || (type.Namespace ?? "").StartsWith("System"))
            {
                return Skip;
            }
            object result = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            // Registering the copy first keeps shared references and cycles pointing at one copy,
            // whereas Unity's serializer writes such objects inline, so each reference gets its
            // own copy.
            map[value] = result;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field is copied here, private ones included, whereas Unity copies only
                    // the public or [SerializeField] fields of such a class.
                    object fieldValue = CopyValue(field.GetValue(value), map);
                    field.SetValue(result, fieldValue == Skip ? null : fieldValue);
                }
            }
            return result;
        }
    }
}
