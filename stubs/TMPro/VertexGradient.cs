// Stand-in for TMPro.VertexGradient (TextMeshPro): the colours of a text's four corners.
using System;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public struct VertexGradient
    {
        public Color topLeft;
        public Color topRight;
        public Color bottomLeft;
        public Color bottomRight;

        public VertexGradient(Color color)
        {
            topLeft = color;
            topRight = color;
            bottomLeft = color;
            bottomRight = color;
        }
    }
}
