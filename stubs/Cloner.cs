// A stand-in for the Unity engine API, written for this project: Object.Instantiate's deep copy of an object
// tree, its components' serialized fields, with references into the tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// worldPositionStays is never read here. Unity uses it to choose between keeping the
        /// copy's world position and keeping its local position under the new parent.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (original is Component component)
            {
                source = component.gameObject;
            }
            if (source == null)
            {
                MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
                Object copy = (Object)memberwise.Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.suspended++;
            try
            {
                root = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    if (pair.Key is Component from)
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
                root.name = source.name + "(Clone)";
                root.transform.Attach(parent);
            }
            finally
            {
                Engine.suspended--;
            }
            Engine.RefreshTree(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                added.go = copy;
                copy.components.Add(added);
                Engine.Added(added);
                map[c] = added;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        static bool IsEngine(Type type)
        {
            return type.Assembly == typeof(Object).Assembly;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                CopyDeclaredFields(t, from, to, map, 0);
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabledFlag = b.enabledFlag;
            }
        }

        static void CopyDeclaredFields(Type type, object from, object to, Dictionary<Object, Object> map, int depth)
        {
            bool engine = IsEngine(type);
            foreach (FieldInfo field in type.GetFields(Fields))
            {
                if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsLiteral || (!engine && (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))))
                {
                    continue;
                }
                if (!engine && !Serializable(field.FieldType, 0))
                {
                    continue;
                }
                field.SetValue(to, Copy(field.GetValue(from), map, depth));
            }
        }

        static bool Serializable(Type type, int depth)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || typeof(UnityEventBase).IsAssignableFrom(type))
            {
                return true;
            }
            if (IsEngine(type) && type.IsValueType)
            {
                return true;
            }
            // Nested containers pass this check. For example, int[][] is an array checked at depth
            // 0, then int[] at depth 1 (still below 2), then int, so the field is copied. Unity
            // does not serialize jagged arrays or lists of lists and skips such fields when it
            // clones.
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && depth < 2 && Serializable(type.GetElementType(), depth + 1);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return depth < 2 && Serializable(type.GetGenericArguments()[0], depth + 1);
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type);
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is UnityEventBase e)
            {
                return e.Copy(x =>
                {
                    Object mapped;
                    return !ReferenceEquals(x, null) && map.TryGetValue(x, out mapped) ? mapped : x;
                });
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(Copy(item, map, depth));
                }
                return copy;
            }
            if (type.IsValueType || depth >= 10 || !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }
            object instance = Activator.CreateInstance(type, true);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                CopyDeclaredFields(t, value, instance, map, depth + 1);
            }
            return instance;
        }
    }
}
