// Stand-in for Unity's GameObject: active state, components, Find by name among active objects;
// SetActive runs Awake / OnEnable / OnDisable as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            FrameLoop.objects.Add(this);
            foreach (var type in components) if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.CopyFrom(transform);
                components[components.IndexOf(transform)] = rect;
                rect.gameObject = this;
                foreach (var child in transform.children.ToList()) child.SetParent(rect, false);
                transform.parent?.children.Insert(transform.parent.children.IndexOf(transform), rect);
                transform.parent?.children.Remove(transform);
                rect.parentTransform = transform.parent;
                transform = rect;
                return rect;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour mb && activeInHierarchy && !FrameLoop.loadingScene) mb.Wake();
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (var child in t.children.ToList()) Collect(child, includeInactive, found);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            if (!value) foreach (var mb in Behaviours()) if (was) mb.Deactivate();
            active = value;
            if (value && activeInHierarchy && !FrameLoop.loadingScene) foreach (var mb in Behaviours()) mb.Activate();
        }

        // The behaviours of this object and its children, parents before children.
        internal List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            CollectBehaviours(transform, list);
            return list;
        }
        static void CollectBehaviours(Transform t, List<MonoBehaviour> list)
        {
            foreach (var c in t.gameObject.components.ToList()) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            foreach (var child in t.children.ToList()) if (child.gameObject.activeSelf) CollectBehaviours(child, list);
        }

        internal void WakeAfterClone()
        {
            if (activeInHierarchy && !FrameLoop.loadingScene) foreach (var mb in Behaviours()) mb.Activate();
        }

        internal GameObject CloneHierarchy(Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { active = active, layer = layer };
            map[this] = copy;
            if (transform is RectTransform) copy.AddComponent(typeof(RectTransform));
            copy.transform.CopyFrom(transform);
            map[transform] = copy.transform;
            foreach (var c in components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in transform.children)
            {
                var cg = child.gameObject.CloneHierarchy(map);
                cg.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var root in FrameLoop.objects.Where(g => g && g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return FrameLoop.objects.FirstOrDefault(g => g && g.name == name && g.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList()) c.Message(methodName, value);
        }
    }
}
