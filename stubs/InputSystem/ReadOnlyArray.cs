// Stand-in for UnityEngine.InputSystem.Utilities.ReadOnlyArray<T> (Input System): a read-only view on an array.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        private readonly TValue[] _array;
        private readonly int _start;
        private readonly int _length;

        public ReadOnlyArray(TValue[] array)
        {
            _array = array;
            _start = 0;
            _length = array?.Length ?? 0;
        }

        public int Count => _length;

        public TValue this[int index]
        {
            get
            {
                if (index < 0 || index >= _length)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }
                return _array[_start + index];
            }
        }

        public TValue[] ToArray()
        {
            TValue[] result = new TValue[_length];
            if (_length > 0)
            {
                Array.Copy(_array, _start, result, 0, _length);
            }
            return result;
        }

        public static implicit operator ReadOnlyArray<TValue>(TValue[] array) => new ReadOnlyArray<TValue>(array);

        public IEnumerator<TValue> GetEnumerator()
        {
            for (int i = 0; i < _length; i++)
            {
                yield return _array[_start + i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() => $"ReadOnlyArray<{typeof(TValue).Name}>[{_length}]";
    }
}
