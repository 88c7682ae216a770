// Stand-in for UnityEngine.ScriptableObject (Unity engine): assets; CreateInstance calls Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedFields.FillNullFields(instance);
            Engine.SendMessage(instance, "Awake", null);
            Engine.SendMessage(instance, "OnEnable", null);
            return instance;
        }
    }
}
