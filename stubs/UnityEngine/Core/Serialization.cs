// Stand-in for Unity's serializer: which fields are serialized, the defaults the deserializer gives
// fields that no scene fills, and reading field values from JSON (assets, prefabs, JsonUtility).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Defaults are filled only down to a depth of six here, whereas Unity's serializer follows
        /// nested serializable classes up to ten levels.
        /// </summary>
        const int MaxDepth = 6;
        [ThreadStatic] static int _childDepth;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        /// <summary>The types Unity serializes: primitives, enums, strings, engine objects and structs, [Serializable] types, arrays and lists of them.</summary>
        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            // A list whose elements are themselves lists counts as serialized here, unlike Unity,
            // which does not serialize nested collections.
            if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                   || t.IsValueType && t.Assembly == EngineAssembly
                   || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t) && !t.IsInterface
                      && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
        }

        static bool IsSerializableClass(Type t)
            => t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
               && t.IsDefined(typeof(SerializableAttribute), false) && !IsList(t) && !typeof(IDictionary).IsAssignableFrom(t)
               && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Gives null serialized fields what Unity's deserializer and the absent scene would (design.md).</summary>
        internal static void FillDefaults(object target, GameObject owner, int depth, Component self = null)
        {
            if (target == null || depth > MaxDepth || target.GetType().Assembly == EngineAssembly) return;
            self = self ?? target as Component;
            foreach (var f in SerializedFields(target.GetType()))
            {
                var ft = f.FieldType;
                if (ft.IsValueType)
                {
                    if (!ft.IsPrimitive && !ft.IsEnum && ft.Assembly != EngineAssembly && ft.IsDefined(typeof(SerializableAttribute), false))
                    {
                        var boxed = f.GetValue(target);
                        FillDefaults(boxed, owner, depth + 1, self);
                        f.SetValue(target, boxed);
                    }
                    continue;
                }
                var value = f.GetValue(target);
                if (value != null)
                {
                    if (IsSerializableClass(ft)) FillDefaults(value, owner, depth + 1, self);
                    continue;
                }
                f.SetValue(target, DefaultFor(ft, f.Name, owner, depth, self));
            }
        }

        static object DefaultFor(Type ft, string fieldName, GameObject owner, int depth, Component self)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (IsList(ft)) return Activator.CreateInstance(ft);
            if (IsSerializableClass(ft))
            {
                var inst = Activator.CreateInstance(ft, true);
                FillDefaults(inst, owner, depth + 1, self);
                return inst;
            }
            // Null GameObject, component and ScriptableObject fields get an object here: a
            // matching component up the hierarchy, a new child named after the field, a new
            // ScriptableObject or a placeholder. Unity's deserializer leaves unassigned object
            // references null.
            if (!typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract && !typeof(Component).IsAssignableFrom(ft)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(ft)) return ScriptableObject.CreateInstance(ft);
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                if (owner == null) return null;
                if (!typeof(Transform).IsAssignableFrom(ft) && ft != typeof(GameObject))
                    for (var t = owner.transform; t != null; t = t.parent)
                    {
                        var found = t.gameObject.components.FirstOrDefault(c => c != self && !c.destroyed && ft.IsInstanceOfType(c));
                        if (found != null) return found;
                    }
                if (ft.IsAbstract || _childDepth >= MaxDepth) return null;
                _childDepth++;
                try
                {
                    var child = new GameObject(fieldName, owner.isAsset);
                    child.transform.SetParent(owner.transform, false);
                    if (ft == typeof(GameObject)) return child;
                    if (typeof(Transform).IsAssignableFrom(ft)) return child.transform;
                    return child.AddComponent(ft);
                }
                finally { _childDepth--; }
            }
            if (ft == typeof(Object)) return null;
            var placeholder = (Object)Activator.CreateInstance(ft, true);
            placeholder.name = fieldName;
            return placeholder;
        }

        static FieldInfo FindField(Type type, string name) => SerializedFields(type).FirstOrDefault(f => f.Name == name);

        /// <summary>Sets the fields (or, on engine types, properties) of target named in a JSON object.</summary>
        internal static void Apply(JObject json, object target, Func<string, Type, Object> resolve)
        {
            var type = target.GetType();
            foreach (var p in json.Properties())
            {
                var f = FindField(type, p.Name);
                if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, resolve)); continue; }
                var prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (prop != null && prop.CanWrite && type.Assembly == EngineAssembly)
                    prop.SetValue(target, Convert(p.Value, prop.PropertyType, resolve));
            }
        }

        internal static object Convert(JToken token, Type type, Func<string, Type, Object> resolve)
        {
            if (token == null || token.Type == JTokenType.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                return token.Type == JTokenType.String && resolve != null ? resolve((string)token, type) : null;
            if (type.IsArray || IsList(type))
            {
                var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = ((JArray)token).Select(t => Convert(t, elem, resolve)).ToList();
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (type.IsEnum && token.Type == JTokenType.String) return Enum.Parse(type, (string)token);
            if (token is JObject obj && !type.IsPrimitive && type != typeof(string) && !typeof(IDictionary).IsAssignableFrom(type))
            {
                var inst = Activator.CreateInstance(type, true);
                Apply(obj, inst, resolve);
                return inst;
            }
            return token.ToObject(type);
        }

        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

        sealed class FieldsResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
                => SerializedFields(type).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Select(f =>
                {
                    var p = CreateProperty(f, memberSerialization);
                    p.Readable = p.Writable = true;
                    return p;
                }).ToList();
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Serialization.JsonSettings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // Any type that Activator can construct is accepted here, engine objects included,
            // unlike Unity's FromJson, which rejects types derived from UnityEngine.Object such as
            // MonoBehaviour and ScriptableObject.
            var inst = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, inst);
            return inst;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            try { Serialization.Apply(JObject.Parse(json), objectToOverwrite, null); }
            catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }
    }
}
