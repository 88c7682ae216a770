// Stand-in for UnityEngine.Serialization (Unity engine): the game imports the namespace but calls none of its members.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
    }
}
