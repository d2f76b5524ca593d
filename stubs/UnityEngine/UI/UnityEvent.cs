// Stand-in for the Unity engine: UnityEvent family; listeners added at run time are really called by Invoke,
// after the persistent ones a scene sets (AddPersistentListener), which RemoveAllListeners keeps, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> persistent = new List<Delegate>(), calls = new List<Delegate>();
        protected void AddCall(Delegate d) { if (d != null) calls.Add(d); }
        protected void RemoveCall(Delegate d) => calls.RemoveAll(c => c.Equals(d));
        /// <summary>
        /// Persistent listeners are always called here, whereas Unity skips any whose call state is
        /// Off.
        /// </summary>
        protected Delegate[] Calls() => persistent.Concat(calls).ToArray();
        public void RemoveAllListeners() => calls.Clear();
        // What a scene file holds: a listener set in the editor.
        public void AddPersistentListener(Delegate d) => persistent.Add(d);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { foreach (var d in Calls()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 a) { foreach (var d in Calls()) ((UnityAction<T0>)d)(a); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 a, T1 b) { foreach (var d in Calls()) ((UnityAction<T0, T1>)d)(a, b); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 a, T1 b, T2 c) { foreach (var d in Calls()) ((UnityAction<T0, T1, T2>)d)(a, b, c); }
    }
}
