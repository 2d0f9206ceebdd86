// Stand-in for Unity's Component, Behaviour and MonoBehaviour: Unity messages are found by name
// (private ones too), coroutines, Invoke / InvokeRepeating / CancelInvoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && mb.awoken)
                    mb.Message(value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;

        // Per-frame work of an engine component (an animator, a director), run after Update.
        internal virtual void Tick() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Invocation> invocations = new List<Invocation>();

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMessage(Type type, string name)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                return messages[(type, name)] = m;
            }
        }

        // Calls a Unity message or an invoked method by name; a message that returns IEnumerator runs as a coroutine.
        internal object Message(string name, object arg)
        {
            var m = FindMessage(GetType(), name);
            if (m == null) return null;
            object result;
            try
            {
                result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            if (result is IEnumerator routine) StartCoroutine(routine);
            return result;
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                FrameLoop.behaviours.Add(this);
                Message("Awake", null);
            }
            if (enabled && go.activeInHierarchy) Message("OnEnable", null);
        }
        internal void Activate() => Wake();
        internal void Deactivate()
        {
            if (awoken && enabled) Message("OnDisable", null);
            coroutines.Clear();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public void Invoke(string methodName, float time) => invocations.Add(new Invocation { method = methodName, at = Time.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invocations.Add(new Invocation { method = methodName, at = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => invocations.Clear();
        public void CancelInvoke(string methodName) => invocations.RemoveAll(i => i.method == methodName);

        internal void RunInvocations()
        {
            foreach (var inv in invocations.Where(i => i.at <= Time.time).ToList())
            {
                if (!invocations.Contains(inv)) continue;
                if (inv.rate > 0) inv.at += inv.rate; else invocations.Remove(inv);
                Message(inv.method, null);
            }
        }

        internal class Invocation
        {
            public string method;
            public float at, rate;
        }
    }
}
