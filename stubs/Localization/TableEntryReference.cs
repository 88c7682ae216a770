// Stand-in for UnityEngine.Localization.Tables.TableEntryReference (Unity Localization): an entry of a table by its key.
using System;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableEntryReference : IEquatable<TableEntryReference>
    {
        /// <summary>
        /// Only the key form is held. Unity's reference can also name an entry by its numeric key
        /// id.
        /// </summary>
        [SerializeField] private string m_Key;

        public TableEntryReference(string key)
        {
            m_Key = key;
        }

        public string Key => m_Key;

        public bool IsEmpty => string.IsNullOrEmpty(m_Key);

        public static implicit operator TableEntryReference(string key) => new TableEntryReference(key);

        public bool Equals(TableEntryReference other) => m_Key == other.m_Key;

        public override bool Equals(object obj) => obj is TableEntryReference other && Equals(other);

        public override int GetHashCode() => m_Key?.GetHashCode() ?? 0;

        public override string ToString() => $"TableEntryReference({m_Key})";
    }
}
