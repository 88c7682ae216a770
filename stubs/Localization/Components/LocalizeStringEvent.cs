// Stand-in for UnityEngine.Localization.Components.LocalizeStringEvent (Unity Localization): raises OnUpdateString with its string while enabled.
using System;
using UnityEngine.Events;
using UnityEngine.Localization.Events;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Components
{
    public abstract class LocalizedMonoBehaviour : MonoBehaviour
    {
    }

    public class LocalizeStringEvent : LocalizedMonoBehaviour
    {
        [SerializeField] private LocalizedString m_StringReference = new LocalizedString();
        [SerializeField] private UnityEventString m_UpdateString = new UnityEventString();
        [NonSerialized] private LocalizedString _subscribed;

        public LocalizedString StringReference
        {
            get => m_StringReference;
            set
            {
                ClearChangeHandler();
                m_StringReference = value;
                if (isActiveAndEnabled)
                {
                    RegisterChangeHandler();
                }
            }
        }

        public UnityEventString OnUpdateString
        {
            get => m_UpdateString;
            set => m_UpdateString = value;
        }

        public void RefreshString()
        {
            m_StringReference?.RefreshString();
        }

        public void SetTable(string tableReference)
        {
            StringReference.TableReference = tableReference;
        }

        public void SetEntry(string entryName)
        {
            StringReference.TableEntryReference = entryName;
        }

        protected virtual void OnEnable() => RegisterChangeHandler();

        protected virtual void OnDisable() => ClearChangeHandler();

        private void OnDestroy() => ClearChangeHandler();

        protected virtual void UpdateString(string value)
        {
            m_UpdateString.Invoke(value);
        }

        private void RegisterChangeHandler()
        {
            if (m_StringReference == null)
            {
                return;
            }
            _subscribed = m_StringReference;
            _subscribed.StringChanged += UpdateString;
        }

        private void ClearChangeHandler()
        {
            if (_subscribed != null)
            {
                _subscribed.StringChanged -= UpdateString;
                _subscribed = null;
            }
        }
    }
}

namespace UnityEngine.Localization.Events
{
    [Serializable]
    public class UnityEventString : UnityEvent<string>
    {
    }
}
