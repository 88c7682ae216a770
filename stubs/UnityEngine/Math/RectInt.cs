// Stand-in for UnityEngine.RectInt (Unity engine).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct RectInt : IEquatable<RectInt>
    {
        private int m_XMin;
        private int m_YMin;
        private int m_Width;
        private int m_Height;

        public RectInt(int xMin, int yMin, int width, int height)
        {
            m_XMin = xMin;
            m_YMin = yMin;
            m_Width = width;
            m_Height = height;
        }

        public RectInt(Vector2Int position, Vector2Int size) : this(position.x, position.y, size.x, size.y)
        {
        }

        public int x { get => m_XMin; set => m_XMin = value; }
        public int y { get => m_YMin; set => m_YMin = value; }
        public int width { get => m_Width; set => m_Width = value; }
        public int height { get => m_Height; set => m_Height = value; }

        public Vector2 center => new Vector2(x + m_Width / 2f, y + m_Height / 2f);

        public Vector2Int position
        {
            get => new Vector2Int(m_XMin, m_YMin);
            set { m_XMin = value.x; m_YMin = value.y; }
        }

        public Vector2Int size
        {
            get => new Vector2Int(m_Width, m_Height);
            set { m_Width = value.x; m_Height = value.y; }
        }

        public static bool operator ==(RectInt lhs, RectInt rhs)
            => lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;

        public static bool operator !=(RectInt lhs, RectInt rhs) => !(lhs == rhs);

        public bool Equals(RectInt other) => this == other;
        public override bool Equals(object other) => other is RectInt r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(x, y, width, height);

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + x.ToString(c) + ", y:" + y.ToString(c) + ", width:" + width.ToString(c) + ", height:" + height.ToString(c) + ")";
        }
    }
}
