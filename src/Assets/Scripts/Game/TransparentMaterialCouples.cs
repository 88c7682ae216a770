using System;
using System.Collections.Generic;
using UnityEngine;

namespace CameraWallHiders
{
    /// <summary>
    /// Each wall material with the transparent material that replaces it when the wall is hidden
    /// </summary>
    [Serializable]
    public class TransparentMaterialCouples
    {
        [Serializable]
        public struct Couple
        {
            public Material Opaque;
            public Material Transparent;
        }

        [SerializeField] private List<Couple> _couples = new List<Couple>();

        public void SetColorParameter(string parameterName, Color color)
        {
            foreach (Couple couple in _couples)
            {
                couple.Transparent.SetColor(parameterName, color);
            }
        }
    }
}
