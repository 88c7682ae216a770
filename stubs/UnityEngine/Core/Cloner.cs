// The copy that UnityEngine.Object.Instantiate makes (Unity engine stand-in): the hierarchy with its components,
// serialized fields copied, references inside the cloned hierarchy pointed at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object s_Keep = new object();
        private static readonly Assembly s_StubsAssembly = typeof(Cloner).Assembly;
        private static readonly HashSet<Type> s_BookkeepingTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(ScriptableObject)
        };

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                return CloneAsset(original);
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CreateShell(sourceGo, null, map);
            root.name = sourceGo.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    CopyFields(source, pair.Value, map);
                }
            }
            Transform rootTransform = root.transform;
            if (parent != null)
            {
                if (worldPositionStays)
                {
                    rootTransform.SetParent(parent, true);
                }
                else
                {
                    Vector3 localPosition = rootTransform.localPosition;
                    Quaternion localRotation = rootTransform.localRotation;
                    Vector3 localScale = rootTransform.localScale;
                    rootTransform.SetParent(parent, false);
                    rootTransform.localPosition = localPosition;
                    rootTransform.localRotation = localRotation;
                    rootTransform.localScale = localScale;
                }
            }
            if (position.HasValue)
            {
                rootTransform.position = position.Value;
                rootTransform.rotation = rotation.Value;
            }
            root.SetActive(sourceGo.activeSelf);
            return (Object)map[original];
        }

        private static GameObject CreateShell(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name, source.transform is RectTransform);
            clone.SetActiveSilently(parent == null ? false : source.activeSelf);
            clone.layer = source.layer;
            clone.tag = source.tag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            CopyFields(source.transform, clone.transform, map);
            foreach (Component component in source.m_Components)
            {
                if (component is Transform || component.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy).enabled = behaviour.enabled;
                }
                clone.AttachComponent(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CreateShell(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        private static Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            Object clone = (Object)RuntimeHelpers.GetUninitializedObject(type);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = clone };
            // Every instance field is copied, including private and [NonSerialized] ones, and any
            // object Copy declines to duplicate is shared with the original. Unity's copy of an
            // asset takes over only its serialized fields.
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = Copy(field.GetValue(original), map, t.Assembly == s_StubsAssembly);
                    field.SetValue(clone, value == s_Keep ? field.GetValue(original) : value);
                }
            }
            clone.TakeNewInstanceId();
            clone.m_Destroyed = false;
            clone.name = original.name + "(Clone)";
            if (clone is ScriptableObject)
            {
                Engine.SendMessage(clone, "Awake", null);
                Engine.SendMessage(clone, "OnEnable", null);
            }
            return clone;
        }

        // Copies the fields that Unity would serialize (all the state, for the stand-ins' own components).
        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (s_BookkeepingTypes.Contains(t))
                {
                    continue;
                }
                bool allFields = t.Assembly == s_StubsAssembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly && !allFields || !allFields && !SerializedFields.IsSerialized(field))
                    {
                        continue;
                    }
                    if (field.IsNotSerialized)
                    {
                        // [NonSerialized] runtime state (e.g. UnityEvent listeners) stays with the original.
                        continue;
                    }
                    object value = Copy(field.GetValue(source), map, allFields);
                    if (value != s_Keep)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
            if (source is Transform sourceTransform)
            {
                Transform targetTransform = (Transform)target;
                targetTransform.localPosition = sourceTransform.localPosition;
                targetTransform.localRotation = sourceTransform.localRotation;
                targetTransform.localScale = sourceTransform.localScale;
            }
        }

        private static object Copy(object value, Dictionary<object, object> map, bool allFields)
        {
            // A null stays null in the clone. Unity's serializer instead gives a null field of a
            // serializable class, array or list a new empty instance.
            if (value == null)
            {
                return null;
            }
            if (value is Object unityObject)
            {
                return map.TryGetValue(unityObject, out object clone) ? clone : unityObject;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal || type.IsValueType)
            {
                return value;
            }
            if (value is Delegate || value is Type || value is MemberInfo)
            {
                return allFields ? value : s_Keep;
            }
            // A plain object reached twice yields one copy that both places share. Unity's
            // serializer stores a serializable class inline for each field (short of
            // SerializeReference), so two fields that shared one object get separate copies there.
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    object element = Copy(array.GetValue(i), map, allFields);
                    copy.SetValue(element == s_Keep ? null : element, i);
                }
                return copy;
            }
            if (!allFields && !type.IsSerializable && !(value is IList) && !(value is IDictionary))
            {
                return s_Keep;
            }
            object instance;
            try
            {
                instance = Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                instance = RuntimeHelpers.GetUninitializedObject(type);
            }
            map[value] = instance;
            if (value is IList list && instance is IList listCopy && type.IsGenericType)
            {
                listCopy.Clear();
                foreach (object element in list)
                {
                    object e = Copy(element, map, allFields);
                    listCopy.Add(e == s_Keep ? null : e);
                }
                return instance;
            }
            if (value is IDictionary dictionary && instance is IDictionary dictionaryCopy)
            {
                dictionaryCopy.Clear();
                foreach (DictionaryEntry entry in dictionary)
                {
                    object v = Copy(entry.Value, map, allFields);
                    dictionaryCopy[Copy(entry.Key, map, allFields)] = v == s_Keep ? null : v;
                }
                return instance;
            }
            CopyFields(value, instance, map);
            return instance;
        }
    }
}
