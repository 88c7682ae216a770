// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle (Addressables): a handle on a load; yieldable in coroutines.
using System;
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle : IEnumerator, IEquatable<AsyncOperationHandle>
    {
        internal readonly ResourceOperation m_Operation;

        internal AsyncOperationHandle(ResourceOperation operation)
        {
            m_Operation = operation;
        }

        public bool IsDone => !IsValid() || Operation.IsDone;

        public string DebugName => IsValid() ? m_Operation.DebugName : "InvalidHandle";

        public bool IsValid() => m_Operation != null && !m_Operation.Released;

        public AsyncOperationHandle<T> Convert<T>() => new AsyncOperationHandle<T>(m_Operation);

        private ResourceOperation Operation
        {
            get
            {
                if (!IsValid())
                {
                    throw new Exception("Attempting to use an invalid operation handle");
                }
                return m_Operation;
            }
        }

        /// <summary>
        /// Current is always null here, while Addressables gives the handle's Result.
        /// </summary>
        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext() => !IsDone;

        void IEnumerator.Reset()
        {
        }

        /// <summary>
        /// This compares only the operation, while Addressables also compares a version number that
        /// each handle holds.
        /// </summary>
        public bool Equals(AsyncOperationHandle other) => m_Operation == other.m_Operation;

        public override bool Equals(object obj) => obj is AsyncOperationHandle other && Equals(other);

        public override int GetHashCode() => m_Operation?.GetHashCode() ?? 0;

        public override string ToString() => DebugName;
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
    {
        internal readonly ResourceOperation m_Operation;

        internal AsyncOperationHandle(ResourceOperation operation)
        {
            m_Operation = operation;
        }

        public AsyncOperationStatus Status => Operation.Status;

        public TObject Result => Operation.Result is TObject result ? result : default;

        public bool IsDone => !IsValid() || Operation.IsDone;

        public float PercentComplete => Operation.PercentComplete;

        public Exception OperationException => Operation.OperationException;

        public string DebugName => IsValid() ? m_Operation.DebugName : "InvalidHandle";

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                AsyncOperationHandle<TObject> self = this;
                Action<AsyncOperationHandle<TObject>> callback = value;
                Operation.AddCompleted(value, () => callback(self));
            }
            remove
            {
                Operation.RemoveCompleted(value);
            }
        }

        public bool IsValid() => m_Operation != null && !m_Operation.Released;

        public TObject WaitForCompletion()
        {
            Operation.WaitForCompletion();
            return Result;
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle) => new AsyncOperationHandle(handle.m_Operation);

        private ResourceOperation Operation
        {
            get
            {
                if (!IsValid())
                {
                    throw new Exception("Attempting to use an invalid operation handle");
                }
                return m_Operation;
            }
        }

        /// <summary>
        /// Current is always null here, while Addressables gives the handle's Result.
        /// </summary>
        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext() => !IsDone;

        void IEnumerator.Reset()
        {
        }

        public bool Equals(AsyncOperationHandle<TObject> other) => m_Operation == other.m_Operation;

        public override bool Equals(object obj) => obj is AsyncOperationHandle<TObject> other && Equals(other);

        public override int GetHashCode() => m_Operation?.GetHashCode() ?? 0;

        public override string ToString() => DebugName;
    }
}
