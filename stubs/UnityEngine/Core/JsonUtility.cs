// Stand-in for UnityEngine.JsonUtility (Unity engine): public and [SerializeField] fields, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(SerializedFields.IsSerialized));
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
            => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);

        /// <summary>
        /// Newtonsoft also reads a top-level array or a Dictionary field here, whereas Unity's
        /// JsonUtility throws an ArgumentException when the JSON is not an object and leaves
        /// Dictionary fields out.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, s_Settings);
    }

    internal static class SerializedFields
    {
        // A field Unity serializes: public or [SerializeField], not static, const, readonly or [NonSerialized].
        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
            {
                return false;
            }
            return field.IsPublic
                || field.IsDefined(typeof(SerializeField), true)
                || field.IsDefined(typeof(SerializeReference), true);
        }

        // Unity's serializer never leaves a serialized field null: strings, arrays, lists and [Serializable]
        // classes start empty, as the inspector shows them.
        internal static void FillNullFields(object target)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(SerializedFields).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field) || field.IsDefined(typeof(SerializeReference), true) || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    object value = EmptyValue(field.FieldType);
                    if (value != null)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static object EmptyValue(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object instance = Activator.CreateInstance(type);
                FillNullFields(instance);
                return instance;
            }
            return null;
        }
    }
}
