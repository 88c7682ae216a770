// The operation behind an Addressables AsyncOperationHandle (Addressables): its status, result, progress and completion callbacks.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal sealed class ResourceOperation
    {
        private readonly List<(object key, Action callback)> _completed = new List<(object, Action)>();
        private readonly TaskCompletionSource<object> _task = new TaskCompletionSource<object>();
        private Func<float> _progress;
        private Action _completeNow;

        public ResourceOperation(string debugName)
        {
            DebugName = debugName;
        }

        public string DebugName { get; }

        public AsyncOperationStatus Status { get; private set; }

        public object Result { get; private set; }

        public Exception OperationException { get; private set; }

        public bool IsDone => Status != AsyncOperationStatus.None;

        public bool Released { get; set; }

        public float PercentComplete => IsDone ? 1f : (_progress?.Invoke() ?? 0f);

        public void SetProgress(Func<float> progress) => _progress = progress;

        // What finishes the operation at once when it is waited for.
        public void SetCompleteNow(Action completeNow) => _completeNow = completeNow;

        public void Succeed(object result)
        {
            Result = result;
            Status = AsyncOperationStatus.Succeeded;
            Finish();
        }

        public void Fail(Exception exception)
        {
            OperationException = exception;
            Status = AsyncOperationStatus.Failed;
            Debug.LogException(exception);
            Finish();
        }

        // Called at once when the operation is already done, as soon as it is done otherwise.
        public void AddCompleted(object key, Action callback)
        {
            if (IsDone)
            {
                callback();
                return;
            }
            _completed.Add((key, callback));
        }

        public void RemoveCompleted(object key)
        {
            _completed.RemoveAll(c => Equals(c.key, key));
        }

        // Waits for the operation, as Unity blocks the main thread until it is done.
        public void WaitForCompletion()
        {
            if (!IsDone)
            {
                // With no completeNow set, this returns while the operation is still not done,
                // whereas Unity's WaitForCompletion blocks.
                _completeNow?.Invoke();
            }
        }

        private void Finish()
        {
            _task.TrySetResult(Result);
            foreach (var completed in _completed.ToArray())
            {
                try
                {
                    completed.callback();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            _completed.Clear();
        }
    }
}
