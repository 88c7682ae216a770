// Stand-in for AYellowpaper.SerializedCollections.SerializedDictionary (Serialized Dictionary): a Dictionary the inspector can fill.
using System;
using System.Collections.Generic;

namespace AYellowpaper.SerializedCollections
{
    [Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
