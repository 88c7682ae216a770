// Stand-in for Unity.Collections.NativeArray<T> (Unity engine): a plain managed array behind Unity's native array API.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public struct NativeArray<T> : IDisposable, IEnumerable<T>, IEquatable<NativeArray<T>> where T : struct
    {
        private T[] m_Buffer;

        // Wraps an array without copying it (the texture's own data, as GetRawTextureData gives it).
        internal static NativeArray<T> Wrap(T[] array)
        {
            NativeArray<T> result = default;
            result.m_Buffer = array;
            return result;
        }

        private T[] Buffer => m_Buffer ?? throw new ObjectDisposedException("The NativeArray has been deallocated, it is not allowed to access it");

        public T[] ToArray() => (T[])Buffer.Clone();

        public void Dispose()
        {
            m_Buffer = null;
        }

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Buffer).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Equals(NativeArray<T> other) => ReferenceEquals(m_Buffer, other.m_Buffer);

        public override bool Equals(object obj) => obj is NativeArray<T> other && Equals(other);

        public override int GetHashCode() => m_Buffer == null ? 0 : m_Buffer.GetHashCode();
    }
}
