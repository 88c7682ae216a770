// Stand-in for UnityEngine.Localization.LocalizedReference (Unity Localization): a table and an entry of it.
using System;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public abstract class LocalizedReference
    {
        [SerializeField] private TableReference m_TableReference;
        [SerializeField] private TableEntryReference m_TableEntryReference;

        public TableReference TableReference
        {
            get => m_TableReference;
            set
            {
                if (value.Equals(m_TableReference))
                {
                    return;
                }
                m_TableReference = value;
                ForceUpdate();
            }
        }

        public TableEntryReference TableEntryReference
        {
            get => m_TableEntryReference;
            set
            {
                if (value.Equals(m_TableEntryReference))
                {
                    return;
                }
                m_TableEntryReference = value;
                ForceUpdate();
            }
        }

        public bool IsEmpty => m_TableReference.IsEmpty || m_TableEntryReference.IsEmpty;

        public void SetReference(TableReference table, TableEntryReference entry)
        {
            bool changed = !table.Equals(m_TableReference) || !entry.Equals(m_TableEntryReference);
            m_TableReference = table;
            m_TableEntryReference = entry;
            if (changed)
            {
                ForceUpdate();
            }
        }

        protected internal abstract void ForceUpdate();

        public override string ToString() => $"{m_TableReference}/{m_TableEntryReference}";
    }
}
