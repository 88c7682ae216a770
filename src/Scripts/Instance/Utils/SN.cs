/*
 * Keeps an optional struct value as a flag plus a value, so Unity's serializer and inspector can
 * store it, and converts implicitly to and from T and T?.
 */
using System;
using UnityEngine;

// Serializable nullable: a T? that the inspector can show.
[Serializable]
public struct SN<T> where T : struct
{
    [SerializeField] private bool _hasValue;
    [SerializeField] private T _value;

    public SN(T? value)
    {
        _hasValue = value.HasValue;
        // A null input stores default(T) under a false flag, and every read then ignores _value.
        _value = value.GetValueOrDefault();
    }

    public bool HasValue => _hasValue;

    /// <summary>
    /// Reading Value while the flag is false throws rather than handing back the stored default.
    /// </summary>
    public T Value => _hasValue ? _value : throw new InvalidOperationException("SN has no value.");

    public static implicit operator SN<T>(T value) => new SN<T>(value);

    public static implicit operator SN<T>(T? value) => new SN<T>(value);

    /// <summary>
    /// The flag alone decides: a false flag gives null, whatever _value holds.
    /// </summary>
    public static implicit operator T?(SN<T> value) => value._hasValue ? value._value : (T?)null;

    public static explicit operator T(SN<T> value) => value.Value;

    public override string ToString() => _hasValue ? _value.ToString() : "null";
}
