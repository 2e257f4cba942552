// Not a Unity API: the scene-file helper of the engine stand-in. It fills the still-empty serialized
// GameObject/Component fields of the game's components as a scene file would.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        public static void Wire(params GameObject[] roots)
        {
            var shared = new List<Component>();
            var queue = new Queue<Component>();
            Build(() =>
            {
                foreach (GameObject root in roots)
                {
                    foreach (Component component in root.GetComponentsInChildren<Component>(true))
                    {
                        queue.Enqueue(component);
                        if (IsGameType(component.GetType()))
                        {
                            shared.Add(component);
                        }
                    }
                }
                while (queue.Count > 0)
                {
                    Component component = queue.Dequeue();
                    if (IsGameType(component.GetType()))
                    {
                        WireFields(component, shared, queue);
                    }
                }
            });
        }

        private static bool IsGameType(Type type)
        {
            return type.Assembly != typeof(Object).Assembly;
        }

        private static void WireFields(Component component, List<Component> shared, Queue<Component> queue)
        {
            for (Type type = component.GetType(); type != null && IsGameType(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type fieldType = field.FieldType;
                    if (Cloner.IsSerialized(field) && IsSerializableClass(fieldType) && field.GetValue(component) == null)
                    {
                        field.SetValue(component, NewSerializable(fieldType, 0));
                        continue;
                    }
                    if (!Cloner.IsSerialized(field) || field.IsDefined(typeof(HideInInspector), true)
                        || !typeof(Object).IsAssignableFrom(fieldType) || fieldType.IsAbstract
                        || Object.IsAlive(field.GetValue(component) as Object))
                    {
                        continue;
                    }
                    object value = null;
                    if (fieldType == typeof(GameObject))
                    {
                        value = NewChild(component, field.Name);
                    }
                    else if (typeof(Transform).IsAssignableFrom(fieldType))
                    {
                        value = NewChild(component, field.Name).transform;
                    }
                    else if (typeof(Component).IsAssignableFrom(fieldType))
                    {
                        if (fieldType == typeof(Component) || fieldType == typeof(Behaviour) || fieldType == typeof(MonoBehaviour))
                        {
                            continue;
                        }
                        Component found = !IsGameType(fieldType) ? null : shared.Find(candidate => fieldType.IsInstanceOfType(candidate)
                            && Object.IsAlive(candidate) && string.Equals(candidate.gameObject.name, field.Name, StringComparison.OrdinalIgnoreCase));
                        if (found == null)
                        {
                            GameObject child = NewChild(component, field.Name);
                            found = child.AddComponent(fieldType);
                            foreach (Component added in child.components)
                            {
                                queue.Enqueue(added);
                            }
                            if (IsGameType(fieldType))
                            {
                                shared.Add(found);
                            }
                        }
                        value = found;
                    }
                    else if (fieldType != typeof(Object) && !typeof(ScriptableObject).IsAssignableFrom(fieldType))
                    {
                        value = Placeholder(fieldType, field.Name);
                    }
                    if (value != null)
                    {
                        field.SetValue(component, value);
                    }
                }
            }
        }

        // A scene file never holds null for a field of a [Serializable] class: it gets a default instance.
        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System")
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        private static object NewSerializable(Type type, int depth)
        {
            object instance = Activator.CreateInstance(type, true);
            for (Type t = type; depth < 7 && t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Cloner.IsSerialized(field) && IsSerializableClass(field.FieldType) && field.GetValue(instance) == null)
                    {
                        field.SetValue(instance, NewSerializable(field.FieldType, depth + 1));
                    }
                }
            }
            return instance;
        }

        private static GameObject NewChild(Component owner, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }
    }
}
