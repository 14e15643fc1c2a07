// Stand-in for the Unity engine's Instantiate: copies an object with its children and components,
// copying the serialized fields (public or [SerializeField]) and pointing references inside the
// copied hierarchy at the copies, as Unity does. Own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)original).gameObject;
            if (source == null) return (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
            GameObject clone;
            Engine.Suspended++;
            try
            {
                clone = CloneTree(source, map);
                Func<object, object> remap = o => Remap(o, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    Component from = pair.Key as Component;
                    if (from == null) continue;
                    CopyFields(from, (Component)pair.Value, remap);
                    ((Component)pair.Value).OnCloned(from, remap);
                }
                clone.name = source.name + "(Clone)";
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally { Engine.Suspended--; }
            if (clone.IsLive) Engine.Activate(clone);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = clone;
            foreach (Component c in source.m_Components)
            {
                if (c.m_Destroyed) continue;
                if (c is Transform) { map[c] = clone.transform; continue; }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.Children)
            {
                if (child.m_Destroyed) continue;
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> fields;
            if (fieldCache.TryGetValue(type, out fields)) return fields;
            fields = new List<FieldInfo>();
            // Public readonly fields pass this filter and are copied, though Unity's serializer
            // skips readonly fields.
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        fields.Add(f);
            fieldCache[type] = fields;
            return fields;
        }

        static void CopyFields(Component from, Component to, Func<object, object> remap)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, remap(f.GetValue(from)));
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference value, such as an instance of a plain [Serializable] class or a
            // Dictionary, ends up shared between the original and the copy; Unity copies
            // serializable classes by value and does not copy unserializable types such as
            // Dictionary.
            return value;
        }

        class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
