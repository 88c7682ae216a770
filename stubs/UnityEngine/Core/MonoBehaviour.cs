// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines and Invoke; the frame loop calls its messages.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnabledCalled;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<Engine.InvokeCall> m_Invokes = new List<Engine.InvokeCall>();

        /// <summary>
        /// The coroutine starts even when the object is inactive, where Unity logs an error and
        /// starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            m_Coroutines.Add(coroutine);
            coroutine.MoveNext();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in m_Coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }

        public void Invoke(string methodName, float time)
        {
            m_Invokes.Add(new Engine.InvokeCall(methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_Invokes.Add(new Engine.InvokeCall(methodName, Time.time + time, repeatRate));
        }
    }
}
