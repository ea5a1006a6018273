// Stand-in for Unity's Instantiate: copies a hierarchy with its components' serialized field values,
// re-pointing references inside the copied hierarchy to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                // With no GameObject behind it, the copy gets every instance field, private and
                // non-serialized ones included, and plain reference objects that are not marked
                // Serializable are shared rather than copied; Unity's Instantiate copies only
                // serialized fields.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var pairs = new List<(Component src, Component dst)>();
            var root = CopyObject(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map, src.GetType().Assembly == Serialization.EngineAssembly);

            var t = root.transform;
            if (parent != null)
            {
                Vector3 pos = t.localPosition; Quaternion rot = t.localRotation;
                t.SetParentSilently(parent);
                if (worldPositionStays && position == null) { t.position = pos; t.rotation = rot; }
                root.sceneHandle = parent.root.gameObject.sceneHandle;
            }
            if (position != null) t.position = position.Value;
            if (rotation != null) t.rotation = rotation.Value;
            // A prefab's null fields get their defaults where the copy lands, as its scene would give them.
            if (srcRoot.isAsset)
                foreach (var (src, dst) in pairs) Serialization.FillDefaults(dst, dst.gameObject, 0);
            foreach (var g in root.Walk(true).ToArray())
                foreach (var c in g.components.ToArray()) if (!(c is Transform)) EngineLoop.ComponentAdded(c);
            return map[original] as Object;
        }

        static GameObject CopyObject(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    var copy = go.AddComponentRaw(c.GetType());
                    map[c] = copy;
                    pairs.Add((c, copy));
                }
            foreach (var child in src.transform.children)
                CopyObject(child.gameObject, map, pairs).transform.SetParentSilently(go.transform);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool allFields)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabledSilently = sb.enabled;
            var type = src.GetType();
            IEnumerable<FieldInfo> fields = allFields ? AllFields(type) : Serialization.SerializedFields(type);
            foreach (var f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !(t == typeof(Transform) && f.FieldType == typeof(Transform))) yield return f;
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), null, map), i);
                    return arr;
            }
            var vt = value.GetType();
            if (vt.IsValueType) return value;
            // Dictionaries are copied entry by entry here, though Unity's serializer does not keep
            // them, so a clone made in Unity gets no copy of their contents.
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, null, map);
                return copy;
            }
            if (Serialization.IsList(vt))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value) list.Add(CopyValue(item, null, map));
                return list;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(vt)
                && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var copy = Activator.CreateInstance(vt, true);
                CopyFields(value, copy, map, false);
                return copy;
            }
            return value;
        }
    }
}
