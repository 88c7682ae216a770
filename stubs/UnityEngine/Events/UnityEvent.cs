// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0..T3> (Unity engine): Invoke calls the added listeners in order.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);

        public void RemoveListener(UnityAction call) => RemoveDelegate(call);

        public void Invoke()
        {
            foreach (UnityAction listener in ListenersToCall<UnityAction>())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in ListenersToCall<UnityAction<T0>>())
            {
                listener(arg0);
            }
        }
    }

    /// <summary>
    /// Unlike Unity, this class and the three- and four-argument classes below have no AddListener
    /// or RemoveListener in this stub, only Invoke.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> listener in ListenersToCall<UnityAction<T0, T1>>())
            {
                listener(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (UnityAction<T0, T1, T2> listener in ListenersToCall<UnityAction<T0, T1, T2>>())
            {
                listener(arg0, arg1, arg2);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (UnityAction<T0, T1, T2, T3> listener in ListenersToCall<UnityAction<T0, T1, T2, T3>>())
            {
                listener(arg0, arg1, arg2, arg3);
            }
        }
    }
}
