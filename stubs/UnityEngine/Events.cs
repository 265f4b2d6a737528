// Stand-in for the Unity engine's UnityEngine.Events, written for this project: listeners in the
// order added; an exception in one is printed and the others still run, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        protected void Call(params object[] args)
        {
            foreach (Delegate call in calls.ToArray())
            {
                try
                {
                    call.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Engine.LogException(e.InnerException);
                }
            }
        }

        /// <summary>
        /// A copy whose listeners on copied objects call the copies (Instantiate).
        /// </summary>
        internal UnityEventBase Remapped(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(d => d.Target != null && map.ContainsKey(d.Target)
                ? Delegate.CreateDelegate(d.GetType(), map[d.Target], d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke() { Call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0) { Call(arg0); }
    }
}
