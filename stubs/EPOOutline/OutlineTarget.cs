// Stand-in for EPOOutline.OutlineTarget (EPO Outline): one renderer (and sub-mesh) that an Outlinable outlines.
using System;
using UnityEngine;

namespace EPOOutline
{
    [Serializable]
    public class OutlineTarget
    {
        public Renderer renderer;
        public int SubmeshIndex;

        public OutlineTarget()
        {
        }

        public OutlineTarget(Renderer renderer, int submesh = 0)
        {
            this.renderer = renderer;
            SubmeshIndex = submesh;
        }
    }
}
