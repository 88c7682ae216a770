using System;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// This class shoud be used with class that contains <see cref="System.SerializableAttribute"/>
    /// </summary>
    public abstract class StateRecord
    {
        /// <summary>
        /// Time when the state was recorded
        /// </summary>
        private float _creationTime;

        /// <summary>
        /// Creation time defaults to Time.time but Initialize overwrites it, so the time given by
        /// the journal wins.
        /// </summary>
        public StateRecord()
        {
            _creationTime = Time.time;
        }

        /// <summary>
        /// Set the creation time
        /// </summary>
        /// <param name="gameObject"></param>
        public void Initialize(float time, GameObject gameObject, params object[] parameters)
        {
            _creationTime = time;
            InternalInitialize(gameObject, parameters);
        }

        public abstract void InternalInitialize(GameObject gameObject, params object[] parameters);

        public float CreationTime => _creationTime;

        public abstract void ApplyTo(GameObject gameObject, params object[] parameters);

        /// <summary>
        /// Add the creation time
        /// </summary>
        public string ToDebugString()
        {
            return $"({_creationTime} seconds). {InternalToDebugString()}";
        }

        /// <summary>
        /// Ignore additional parameters
        /// </summary>
        public abstract bool AreEqual(StateRecord stateRecord, params object[] _additionalsParams);

        public abstract string InternalToDebugString();

        /// <summary>
        /// initialTime is ignored by default; the state is simply applied.
        /// </summary>
        public virtual void InitialApplyTo(GameObject gameObject, float initialTime, object[] additionalsParams)
        {
            // If there was no state applied, this will happen. So we apply the first.
            ApplyTo(gameObject, additionalsParams);
        }
    }
}
