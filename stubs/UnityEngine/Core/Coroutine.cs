// Stand-in for UnityEngine.Coroutine and the yield instructions (Unity engine), run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _current;
        private float _waitUntil;
        private bool _waitRealtime;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            _stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame => !m_Done && _current is WaitForEndOfFrame;

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        // Whether the current yield lets the routine go on now.
        internal bool IsReady(bool endOfFrame)
        {
            switch (_current)
            {
                case null:
                    return !endOfFrame;
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                case WaitForSecondsRealtime _:
                    return !endOfFrame && (_waitRealtime ? Time.realtimeSinceStartup : Time.time) >= _waitUntil;
                case Coroutine inner:
                    return !endOfFrame && inner.m_Done;
                case CustomYieldInstruction custom:
                    return !endOfFrame && !custom.keepWaiting;
                case AsyncOperation operation:
                    return !endOfFrame && operation.isDone;
                default:
                    return !endOfFrame;
            }
        }

        internal void MoveNext()
        {
            while (!m_Done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                _current = yielded;
                if (yielded is WaitForSeconds seconds)
                {
                    _waitRealtime = false;
                    _waitUntil = Time.time + seconds.m_Seconds;
                }
                else if (yielded is WaitForSecondsRealtime realtime)
                {
                    _waitRealtime = true;
                    _waitUntil = Time.realtimeSinceStartup + realtime.waitTime;
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        /// <summary>
        /// Always false here, because the coroutine runner times the wait from waitTime itself;
        /// Unity's keepWaiting compares real time, so code that polls this instance directly stops
        /// waiting at once in this stub.
        /// </summary>
        public override bool keepWaiting => false;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => _predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        /// <summary>
        /// A handler added after Complete is never called here, whereas Unity calls such a late
        /// handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
