// Stand-in for UnityEngine.GameObject (Unity engine): components, active state, tags, layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal SceneManagement.Scene m_Scene;
        internal bool m_IsPrefab;
        private bool _activeSelf = true;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            m_Scene = SceneManagement.SceneManager.GetActiveScene();
            _transform = rectTransform ? new RectTransform() : new Transform();
            _transform.m_GameObject = this;
            m_Components.Add(_transform);
            Engine.Register(this);
        }

        public Transform transform => _transform;

        internal void ReplaceTransform(Transform transform)
        {
            int index = m_Components.IndexOf(_transform);
            transform.m_GameObject = this;
            m_Components[index] = transform;
            _transform = transform;
        }

        public GameObject gameObject => this;

        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here, while Unity throws a UnityException when the tag is not one
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool CompareTag(string tag) => this.tag == tag;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        // Active and not a prefab asset: the engine runs its scripts.
        internal bool IsLive => !m_Destroyed && activeInHierarchy && !_transform.root.gameObject.m_IsPrefab;

        // Sets the active state without running any script, while Instantiate builds the clone.
        internal void SetActiveSilently(bool value) => _activeSelf = value;

        public void SetActive(bool value)
        {
            // A destroyed object is ignored here without error, whereas Unity throws a
            // MissingReferenceException when SetActive is called on a destroyed GameObject.
            if (_activeSelf == value || m_Destroyed)
            {
                return;
            }
            bool wasLive = IsLive;
            _activeSelf = value;
            bool isLive = IsLive;
            if (!wasLive && isLive)
            {
                Engine.Activate(this);
            }
            else if (wasLive && !isLive)
            {
                Engine.Deactivate(this);
            }
        }

        // Components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
            {
                RectTransform rect = new RectTransform();
                rect.CopyFrom(_transform);
                ReplaceTransform(rect);
                return rect;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            // An abstract type makes Activator.CreateInstance throw a MemberAccessException here,
            // where Unity logs an error and returns null instead.
            Component component = (Component)Activator.CreateInstance(componentType, true);
            SerializedFields.FillNullFields(component);
            AttachComponent(component);
            if (IsLive)
            {
                Engine.Activate(component);
            }
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            Engine.Register(component);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (IsAlive(c) && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && !o);
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }

        public T[] GetComponents<T>() => m_Components.Where(c => IsAlive(c) && c is T).Cast<T>().ToArray();

        public Component[] GetComponents(Type type) => m_Components.Where(c => IsAlive(c) && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        // The object it is called on is always searched, even inactive (Unity's rule); its children only when active.
        public Component GetComponentInChildren(Type type, bool includeInactive)
            => includeInactive || activeInHierarchy ? GetComponentsInChildren(type, includeInactive).FirstOrDefault() : GetComponent(type);

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
            => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> result = new List<Component>();
            CollectInChildren(type, includeInactive, result);
            return result.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            result.AddRange(GetComponents(type));
            foreach (Transform child in _transform.m_Children.ToArray())
            {
                child.gameObject.CollectInChildren(type, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public Component GetComponentInParent(Type type, bool includeInactive)
            => GetComponentsInParent(type, includeInactive).FirstOrDefault();

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            List<Component> result = new List<Component>();
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    result.AddRange(t.gameObject.GetComponents(type));
                }
            }
            return result.ToArray();
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// A tag that is not defined simply matches nothing and gives null here, unlike Unity,
        /// which throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
            => Engine.LiveGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag)
            => Engine.LiveGameObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        internal override void OnDestroyedByEngine()
        {
            base.OnDestroyedByEngine();
            Engine.Unregister(this);
        }
    }
}
