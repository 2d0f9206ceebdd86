// Stand-in for Unity's events (UnityEngine.Events): Invoke calls the persistent calls (a target and a
// public method name, as the inspector wires them; a clone calls its own copy of a target inside it)
// and then the listeners added at run time, which a clone does not keep.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;
        }

        List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        public void AddPersistentListener(Object target, string methodName) => persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        // With a fixed argument (an object, int, float, string or bool), as the inspector sets one.
        public void AddPersistentListener(Object target, string methodName, object argument) => persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        public void RemoveAllListeners() => listeners.Clear();

        internal void InvokePersistent(object arg)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                var m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).First(x => x.Name == call.methodName && x.GetParameters().Length <= 1
                    && (call.argument == null || x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(call.argument)));
                m.Invoke(call.target, m.GetParameters().Length == 1 ? new[] { call.argument ?? arg } : null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokePersistent(arg0);
    }
}
