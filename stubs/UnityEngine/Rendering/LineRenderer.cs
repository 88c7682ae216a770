// Stand-in for UnityEngine.LineRenderer (Unity engine): the points, colours and widths of a line, kept and read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();
        private readonly StrokeStyle m_Style = new StrokeStyle();

        public LineRenderer()
        {
            m_Positions.Add(Vector3.zero);
            m_Positions.Add(new Vector3(0f, 0f, 1f));
        }

        public int positionCount
        {
            get => m_Positions.Count;
            set
            {
                value = Math.Max(0, value);
                while (m_Positions.Count < value)
                {
                    m_Positions.Add(Vector3.zero);
                }
                if (m_Positions.Count > value)
                {
                    m_Positions.RemoveRange(value, m_Positions.Count - value);
                }
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Count)
            {
                Debug.LogError($"Index out of bounds! (index {index}, positionCount {m_Positions.Count})");
                return;
            }
            m_Positions[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Count; i++)
            {
                m_Positions[i] = positions[i];
            }
        }

        public int GetPositions(Vector3[] positions)
        {
            int count = Math.Min(positions.Length, m_Positions.Count);
            for (int i = 0; i < count; i++)
            {
                positions[i] = m_Positions[i];
            }
            return count;
        }

        public Color startColor
        {
            get => m_Style.StartColor;
            set => m_Style.StartColor = value;
        }

        public Color endColor
        {
            get => m_Style.EndColor;
            set => m_Style.EndColor = value;
        }

        // A copy goes out and a copy comes in, as in Unity.
        public Gradient colorGradient
        {
            get => m_Style.CopyGradient();
            set
            {
                m_Style.Gradient = new Gradient();
                m_Style.Gradient.SetKeys(value.colorKeys, value.alphaKeys);
            }
        }

        public float widthMultiplier
        {
            get => m_Style.WidthMultiplier;
            set => m_Style.WidthMultiplier = value;
        }

        public float startWidth
        {
            get => m_Style.StartWidth;
            set => m_Style.StartWidth = value;
        }

        public float endWidth
        {
            get => m_Style.EndWidth;
            set => m_Style.EndWidth = value;
        }

        /// <summary>
        /// The bounds here span the points alone, while Unity's line bounds also take in the line's
        /// width.
        /// </summary>
        internal override Bounds? LocalBounds()
        {
            if (m_Positions.Count == 0)
            {
                return null;
            }
            Bounds result = new Bounds(Point(0), Vector3.zero);
            for (int i = 1; i < m_Positions.Count; i++)
            {
                result.Encapsulate(Point(i));
            }
            return result;
        }

        // Points are in world space (Unity's default); in local space for the bounds.
        private Vector3 Point(int i) => transform.InverseTransformPoint(m_Positions[i]);
    }
}
