// Stand-in for UnityEngine.UI.Navigation (Unity UI): how a Selectable finds its neighbours (automatic, explicit or none).
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation : IEquatable<Navigation>
    {
        [Flags]
        public enum Mode
        {
            /// <summary>
            /// Only two modes exist here; Unity also has Horizontal (1), Vertical (2) and Explicit
            /// (4), and its Automatic is Horizontal and Vertical together.
            /// </summary>
            None = 0,
            Automatic = 3
        }

        [SerializeField]
        private Mode m_Mode;

        [SerializeField]
        private bool m_WrapAround;

        [SerializeField]
        private Selectable m_SelectOnUp;

        [SerializeField]
        private Selectable m_SelectOnDown;

        [SerializeField]
        private Selectable m_SelectOnLeft;

        [SerializeField]
        private Selectable m_SelectOnRight;

        public Mode mode
        {
            get => m_Mode;
            set => m_Mode = value;
        }

        public bool wrapAround
        {
            get => m_WrapAround;
            set => m_WrapAround = value;
        }

        public Selectable selectOnUp
        {
            get => m_SelectOnUp;
            set => m_SelectOnUp = value;
        }

        public Selectable selectOnDown
        {
            get => m_SelectOnDown;
            set => m_SelectOnDown = value;
        }

        public Selectable selectOnLeft
        {
            get => m_SelectOnLeft;
            set => m_SelectOnLeft = value;
        }

        public Selectable selectOnRight
        {
            get => m_SelectOnRight;
            set => m_SelectOnRight = value;
        }

        public static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };

        public bool Equals(Navigation other)
        {
            return mode == other.mode
                && wrapAround == other.wrapAround
                && selectOnUp == other.selectOnUp
                && selectOnDown == other.selectOnDown
                && selectOnLeft == other.selectOnLeft
                && selectOnRight == other.selectOnRight;
        }
    }
}
