// Stand-in for UnityEngine.Rendering.VolumeParameter / VolumeParameter<T> (Unity SRP core): a post-process value and whether it overrides.
using System;

namespace UnityEngine.Rendering
{
    public abstract class VolumeParameter
    {
        public virtual bool overrideState { get; set; }

        internal abstract VolumeParameter Copy();
    }

    [Serializable]
    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter() : this(default, false)
        {
        }

        protected VolumeParameter(T value, bool overrideState)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }

        // Sets the value and turns the override on.
        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }

        internal override VolumeParameter Copy()
        {
            return (VolumeParameter<T>)MemberwiseClone();
        }
    }
}
