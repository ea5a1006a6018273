// Stand-in for Unity's engine core: GameObject, a named holder of components in a Transform hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal int sceneHandle;
        internal Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            sceneHandle = SceneManagement.SceneManager.ActiveHandle;
            // Every object gets a RectTransform here, where Unity gives a plain Transform unless
            // the object is part of a UI.
            transformValue = new RectTransform();
            transformValue.gameObject = this;
            components.Add(transformValue);
            if (!asset) EngineLoop.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => transformValue;
        /// <summary>
        /// Layer and tag take any value here; Unity accepts only layers 0 to 31 and only tags
        /// defined in its tag manager, and CompareTag there also reports an undefined tag.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            var before = EngineLoop.ActiveStates(this);
            activeSelfValue = value;
            EngineLoop.HierarchyChanged(this, before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transformValue;
            var c = AddComponentRaw(type);
            Serialization.FillDefaults(c, this, 0);
            if (!isAsset) EngineLoop.ComponentAdded(c);
            return c;
        }
        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => Walk(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transformValue; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy || t.gameObject == this) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transformValue.children.ToArray())
                foreach (var g in child.gameObject.Walk(includeInactive)) yield return g;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            // Components on an inactive object still get the message here; Unity sends no messages
            // to inactive objects.
            foreach (var c in components.ToArray())
                if (!c.destroyed && EngineLoop.Call(c, methodName, value)) found = true;
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// A name containing '/' is matched whole here, while Unity reads it as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
            => EngineLoop.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }
}
