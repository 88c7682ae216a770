// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): the runtime listener list shared by every UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added from code are runtime state: Instantiate does not copy them.
        [NonSerialized]
        private List<Delegate> _listeners;

        private List<Delegate> Listeners => _listeners ??= new List<Delegate>();

        protected void AddDelegate(Delegate listener)
        {
            if (listener != null)
            {
                Listeners.Add(listener);
            }
        }

        protected void RemoveDelegate(Delegate listener)
        {
            if (listener != null)
            {
                Listeners.RemoveAll(d => d.Equals(listener));
            }
        }

        // The listeners to call now: a snapshot, so that listeners added or removed while invoking wait for the next Invoke.
        // A listener whose target is a destroyed Unity object is skipped, as Unity does.
        protected IEnumerable<T> ListenersToCall<T>() where T : Delegate
        {
            foreach (Delegate listener in Listeners.ToArray())
            {
                if (listener.Target is Object target && !target)
                {
                    continue;
                }
                yield return (T)listener;
            }
        }
    }
}
