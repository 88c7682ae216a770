// Stand-in for UnityEngine.AddressableAssets.InvalidKeyException (Addressables): the failure of a load whose key is not known.
using System;

namespace UnityEngine.AddressableAssets
{
    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key, Type type)
            : base($"Exception of type 'UnityEngine.AddressableAssets.InvalidKeyException' was thrown., Key={key}, Type={type}")
        {
            Key = key;
            Type = type;
        }

        public object Key { get; }

        public Type Type { get; }
    }
}
