// Stands in for UnityEngine.Events: UnityAction and UnityEvent / UnityEvent<T0>.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A listener that is a method of a UnityEngine.Object not yet awake (wired while a scene is built, or on a prefab
    /// template) acts as an inspector (persistent) call: Instantiate copies it, pointed at the clone when its target is
    /// inside the cloned hierarchy. Other listeners are runtime ones and are not copied, as in Unity.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<(Delegate call, bool persistent)> calls = new List<(Delegate, bool)>();

        protected void Add(Delegate d) => calls.Add((d, d.Target is Object o && !(o is Component c && c.awoken)));
        protected Delegate[] Snapshot() => calls.Select(x => x.call).ToArray();

        internal UnityEventBase Clone(Dictionary<object, object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var (d, persistent) in calls)
                if (persistent)
                    e.calls.Add((Delegate.CreateDelegate(d.GetType(), map.TryGetValue(d.Target, out var m) ? m : d.Target, d.Method), true));
            return e;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }
}
