// Stand-in for the Unity engine: Object.Instantiate (deep copy of an object tree with its components
// and serialized field values; a UnityEvent's persistent listeners, such as a Button's onClick set by a
// prefab, point at the copies) and which fields count as serialized.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Any other object is a memberwise copy here that keeps its name and shares its
            // arrays, lists and referenced objects with the original, whereas Unity copies the
            // serialized data into a new object whose name ends in (Clone).
            if (source == null) return original.ShallowCopy();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            foreach (var pair in pairs)
                if (!pair.Value.destroyed) PlayerLoop.ComponentAdded(pair.Value);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name);
            copy.blank = source.blank;
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.tagName = source.tagName;
            if (parent != null) copy.transform.Attach(parent);
            CopyTransform(source.transform, copy.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = copy.CreateComponent(c.GetType());
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.children.ToArray())
                if (!child.destroyed) CopyTree(child.owner, copy.transform, map, pairs);
            return copy;
        }

        static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localRotation = from.localRotation;
            if (from is RectTransform rf && to is RectTransform rt) rt.sizeDelta = rf.sizeDelta;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            foreach (FieldInfo f in Serialization.Fields(from.GetType()))
            {
                object value;
                if (TryCopy(f.GetValue(from), f.FieldType, map, out value)) f.SetValue(to, value);
            }
        }

        // Copies a serializable value: references into the copied tree point at the copies, and
        // arrays and lists are new ones. False for a type Unity does not serialize.
        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value is UnityEventBase evt)
            {
                result = evt.CloneForInstantiate(o => (Object)Map(o, map));
                return true;
            }
            Type element = Serialization.ElementType(type);
            if (element != null)
            {
                // An array or list of plain class instances is not copied here, so the copy keeps
                // the value its constructor gave; Unity copies [Serializable] class elements as
                // well.
                if (!Serialization.IsSimple(element)) return false;
                if (value != null)
                    result = Serialization.Collection(type, element, ((IEnumerable)value).Cast<object>().Select(v => Map(v, map)).ToList());
                return true;
            }
            // A field of plain class type likewise stays as the constructor set it, unlike Unity,
            // which copies [Serializable] class values.
            if (!Serialization.IsSimple(type)) return false;
            result = Map(value, map);
            return true;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            Object copy;
            if (value is Object o && map.TryGetValue(o, out copy)) return copy;
            return value;
        }
    }

    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        // Serialized instance fields: public or [SerializeField] ones of game types, every field that
        // an engine type declares (its state). The engine's base classes hold no such field.
        internal static FieldInfo[] Fields(Type type)
        {
            lock (cache)
            {
                FieldInfo[] fields;
                if (cache.TryGetValue(type, out fields)) return fields;
                var list = new List<FieldInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                    }
                }
                fields = list.ToArray();
                cache[type] = fields;
                return fields;
            }
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(object);
        }

        // Primitives, strings, enums, structs (Vector3, Color...) and UnityEngine.Object references.
        internal static bool IsSimple(Type t)
        {
            return t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t);
        }

        // The element type of T[] or List<T>, else null.
        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        // A new T[] or List<T> (type, of element T) holding items.
        internal static object Collection(Type type, Type element, List<object> items)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (object item in items) list.Add(item);
            return list;
        }
    }

    // A field or property of an object by name (any access, inherited ones too).
    internal static class Member
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Flags | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        internal static PropertyInfo Property(Type type, string name)
        {
            return type.GetProperties(Flags).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
        }
    }
}
