// Stand-in for UnityEngine.Object (Unity engine): identity, names, Instantiate, Destroy, Find.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId = 1;
        private int _instanceId = s_NextId++;
        private string _name = "";

        internal bool m_Destroyed;
        internal bool m_DestroyPending;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public int GetInstanceID() => _instanceId;

        internal void TakeNewInstanceId() => _instanceId = s_NextId++;

        public override int GetHashCode() => _instanceId;

        public override bool Equals(object other) => other is Object o ? this == o : (other == null && !IsAlive(this));

        public override string ToString() => IsAlive(this) ? $"{name} ({GetType().FullName})" : "null";

        internal static bool IsAlive(Object o) => (object)o != null && !o.m_Destroyed;

        public static implicit operator bool(Object exists) => IsAlive(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x);
            bool yAlive = IsAlive(y);
            if (!xAlive || !yAlive)
            {
                return xAlive == yAlive;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        // Destroy
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            if (t > 0f)
            {
                Engine.ScheduleDestroy(obj, Time.time + t);
                return;
            }
            obj.m_DestroyPending = true;
            Engine.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset with an
        /// error unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsAlive(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        internal virtual void OnDestroyedByEngine()
        {
            m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_Scene = SceneManagement.SceneManager.DontDestroyOnLoadScene;
            }
        }

        // Instantiate
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Clone(original, parent, false, position, rotation);

        // Find
        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
            => (T)FindObjectOfType(typeof(T), includeInactive);

        public static Object FindObjectOfType(Type type, bool includeInactive)
            => Engine.FindObjects(type, includeInactive).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
            => Engine.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();
    }
}
