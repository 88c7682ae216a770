// Stand-in for UnityEngine.InputSystem.Utilities.Observable (Input System): subscribing a callback to an IObservable.
using System;

namespace UnityEngine.InputSystem.Utilities
{
    public static class Observable
    {
        public static IDisposable Call<TValue>(this IObservable<TValue> source, Action<TValue> action)
        {
            return source.Subscribe(new CallObserver<TValue>(action));
        }

        private sealed class CallObserver<TValue> : IObserver<TValue>
        {
            private readonly Action<TValue> _action;

            public CallObserver(Action<TValue> action)
            {
                _action = action;
            }

            public void OnNext(TValue value) => _action(value);

            public void OnCompleted()
            {
            }

            public void OnError(Exception error) => Debug.LogException(error);
        }

        private sealed class WhereObservable<TValue> : IObservable<TValue>
        {
            private readonly IObservable<TValue> _source;
            private readonly Func<TValue, bool> _predicate;

            public IDisposable Subscribe(IObserver<TValue> observer)
            {
                return _source.Subscribe(new CallObserver<TValue>(value =>
                {
                    if (_predicate(value))
                    {
                        observer.OnNext(value);
                    }
                }));
            }
        }
    }
}
