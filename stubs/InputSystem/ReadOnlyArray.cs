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

        public ReadOnlyArray(TValue[] array, int index, int length)
        {
            _array = array;
            _start = index;
            _length = length;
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

        public int IndexOf(Predicate<TValue> predicate)
        {
            for (int i = 0; i < _length; i++)
            {
                if (predicate(_array[_start + i]))
                {
                    return i;
                }
            }
            return -1;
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

    public static class ReadOnlyArrayExtensions
    {
        public static bool Contains<TValue>(this ReadOnlyArray<TValue> array, TValue value) where TValue : IEquatable<TValue>
        {
            return array.IndexOf(value) >= 0;
        }

        public static int IndexOf<TValue>(this ReadOnlyArray<TValue> array, TValue value) where TValue : IEquatable<TValue>
        {
            return array.IndexOf(v => v == null ? value == null : v.Equals(value));
        }

        public static bool ContainsReference<TValue>(this ReadOnlyArray<TValue> array, TValue value) where TValue : class
        {
            return array.IndexOf(v => ReferenceEquals(v, value)) >= 0;
        }
    }
}
