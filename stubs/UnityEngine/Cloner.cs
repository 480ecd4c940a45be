// Stand-in for Unity's Instantiate: clones a whole hierarchy with its components' serialized fields and
// points references inside the clone at the clone's own objects, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly stubs = typeof(Object).Assembly;

        internal static GameObject GameObjectOf(Object o)
        {
            if (o is GameObject g) return g;
            if (o is Component c) return c.gameObject;
            return null;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            var source = GameObjectOf(original);
            // Only a GameObject or a Component is cloned. Any other Object comes back as the very
            // same instance, where Unity's Instantiate returns a copy, of a ScriptableObject for
            // one.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            var order = new List<GameObject>();
            var root = CloneTree(source, map, order);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component oc) CopyFields(oc, pair.Value, map, 0);
            if (parent != null) root.transform.SetParent(parent, false);
            if (!Engine.BuildingScene && !Engine.BuildingPrefab)
                foreach (var g in order)
                    if (g.activeInHierarchy)
                        foreach (var c in g.components.ToArray()) Engine.Wake(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> order)
        {
            var g = new GameObject(true) { name = source.name, tag = source.tag, layer = source.layer };
            g.activeSelfValue = source.activeSelfValue;
            g.isPrefab = Engine.BuildingPrefab;
            Engine.Register(g);
            map[source] = g;
            order.Add(g);
            foreach (var c in source.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectValue = g;
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var cg = CloneTree(child.gameObject, map, order);
                cg.transform.parentValue = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (fieldCache.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly == stubs || f.IsPublic || f.IsDefined(typeof(SerializeField))) list.Add(f);
                }
            result = list.ToArray();
            fieldCache[type] = result;
            return result;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
            {
                object value;
                if (Copy(f.GetValue(from), map, depth, out value)) f.SetValue(to, value);
            }
        }

        static bool Copy(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            // Structs are taken as they are, so references and lists inside them are neither
            // pointed at the clone nor duplicated, and a null serializable-class field stays null.
            // Unity serializes through both, and gives such a null field a fresh instance.
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            // A value nested more than nine levels deep is not set, so the clone keeps what its
            // constructor gave that field; Unity's serialization limit is ten levels.
            if (depth > 8) return false;
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    object item;
                    if (Copy(array.GetValue(i), map, depth + 1, out item)) copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)value)
                {
                    object item;
                    copy.Add(Copy(e, map, depth + 1, out item) ? item : null);
                }
                result = copy;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) ctor.Invoke(copy, null);
                foreach (var f in AllFields(type))
                {
                    object item;
                    if (Copy(f.GetValue(value), map, depth + 1, out item)) f.SetValue(copy, item);
                }
                result = copy;
                return true;
            }
            return false;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Flags))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
        }
    }
}
