// Stand-in for UnityEngine.Localization.Tables.TableReference (Unity Localization): a string table collection by name.
using System;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableReference : IEquatable<TableReference>
    {
        /// <summary>
        /// Only the name form is held. Unity's reference can also name a collection by its GUID.
        /// </summary>
        [SerializeField] private string m_TableCollectionName;

        public TableReference(string tableCollectionName)
        {
            m_TableCollectionName = tableCollectionName;
        }

        public string TableCollectionName => m_TableCollectionName;

        public bool IsEmpty => string.IsNullOrEmpty(m_TableCollectionName);

        public static implicit operator TableReference(string tableCollectionName) => new TableReference(tableCollectionName);

        public bool Equals(TableReference other) => m_TableCollectionName == other.m_TableCollectionName;

        public override bool Equals(object obj) => obj is TableReference other && Equals(other);

        public override int GetHashCode() => m_TableCollectionName?.GetHashCode() ?? 0;

        public override string ToString() => $"TableReference({m_TableCollectionName})";
    }
}
