// Stand-in for Unity's Resources folders, in plain form (design.md): <path>.json fills a ScriptableObject,
// <path>.txt is a TextAsset, <path>.prefab.json builds a GameObject, art is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static readonly string[] artExtensions = { ".png", ".jpg", ".psd", ".tga" };

        internal static void ClearCache() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            path = path.TrimEnd('/');
            bool wantsPrefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsPrefab && System.IO.File.Exists(File(path, ".prefab.json")))
            {
                var go = (GameObject)Cached(path + "#prefab", () => BuildPrefab(path));
                return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!System.IO.File.Exists(File(path, ".json"))) return null;
                return Cached(path + "#" + type.Name, () =>
                {
                    var so = ScriptableObject.CreateInstance(type);
                    so.name = Path.GetFileName(path);
                    Serialization.Apply(JObject.Parse(System.IO.File.ReadAllText(File(path, ".json"))), so, Resolver(null));
                    Serialization.FillDefaults(so, null, 0);
                    return so;
                });
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var file = new[] { ".txt", ".json", ".csv", ".bytes" }.Select(e => File(path, e)).FirstOrDefault(System.IO.File.Exists);
                return file == null ? null : new TextAsset(System.IO.File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            // A type with no matching asset file still gets a new blank object named after the
            // path, so Load never returns null for a missing path here, unlike Unity, which
            // returns null when nothing is found.
            if (wantsPrefab || type.IsAbstract) return null;
            return Cached(path + "#" + type.Name, () => Placeholder(type, Path.GetFileName(path)));
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path.Trim('/'));
            if (!Directory.Exists(dir)) return new Object[0];
            var names = Directory.GetFiles(dir).Select(f => Path.GetFileName(f)).OrderBy(n => n, StringComparer.Ordinal);
            bool art = !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
                       && !typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(TextAsset);
            return names.Where(n => !art || artExtensions.Contains(Path.GetExtension(n).ToLowerInvariant()))
                .Select(n => Load(path.Trim('/') + "/" + StripExtension(n), type)).Where(o => o != null).ToArray();
        }

        static string StripExtension(string n) => n.EndsWith(".prefab.json") ? n.Substring(0, n.Length - 12) : Path.GetFileNameWithoutExtension(n);
        static string File(string path, string ext) => Path.Combine(Root, path + ext);
        static Object Cached(string key, Func<Object> make)
        {
            if (!cache.TryGetValue(key, out var o) || o == null) cache[key] = o = make();
            return o;
        }
        static Object Placeholder(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        internal static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .Where(x => typeof(Component).IsAssignableFrom(x))
                .FirstOrDefault(x => x.FullName == name || x.Name == name || x.FullName?.Replace('+', '.') == name);
            return typeCache[name] = t;
        }

        /// <summary>Resolves a reference written in a JSON value: "@Child/Path" inside the prefab, else a Resources path.</summary>
        static Func<string, Type, Object> Resolver(GameObject prefabRoot) => (s, type) =>
        {
            if (s.StartsWith("@"))
            {
                if (prefabRoot == null) return null;
                var rel = s.Substring(1).Trim('/');
                var t = rel.Length == 0 || rel == "." ? prefabRoot.transform : prefabRoot.transform.Find(rel);
                if (t == null) { Debug.LogError("Prefab reference not found: " + s); return null; }
                return type == typeof(GameObject) ? t.gameObject : typeof(Component).IsAssignableFrom(type) ? t.gameObject.GetComponent(type) : null;
            }
            if (s.Length == 0) return null;
            if (typeof(Component).IsAssignableFrom(type)) return Load<GameObject>(s)?.GetComponent(type);
            return Load(s, type);
        };

        static GameObject BuildPrefab(string path)
        {
            var json = JObject.Parse(System.IO.File.ReadAllText(File(path, ".prefab.json")));
            var pending = new List<(Component, JObject)>();
            var root = BuildNode(json, null, pending);
            var resolve = Resolver(root);
            foreach (var (c, values) in pending) Serialization.Apply(values, c, resolve);
            return root;
        }

        static GameObject BuildNode(JObject node, GameObject parent, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)node["name"] ?? "GameObject", true);
            go.activeSelfValue = (bool?)node["active"] ?? true;
            go.layer = (int?)node["layer"] ?? 0;
            go.tag = (string)node["tag"] ?? "Untagged";
            if (parent != null) go.transform.SetParentSilently(parent.transform);
            if (node["components"] is JObject comps)
                foreach (var p in comps.Properties())
                {
                    var type = FindType(p.Name);
                    if (type == null) { Debug.LogError("Prefab component type not found: " + p.Name); continue; }
                    var c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponentRaw(type);
                    pending.Add((c, p.Value as JObject ?? new JObject()));
                }
            if (node["children"] is JArray children)
                foreach (var child in children.OfType<JObject>()) BuildNode(child, go, pending);
            return go;
        }
    }
}
