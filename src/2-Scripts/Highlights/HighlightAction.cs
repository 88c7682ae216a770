/*
 * One timestamped event queued by HighlightManager; points default to zero, and only damage events
 * set them.
 */
using UnityEngine;

namespace Highlights
{
    class HighlightAction
    {
        public HighlightKind HighlightKind;
        public float Time;
        public int Points;

        public HighlightAction(HighlightKind highlightKind, float time, int points = 0)
        {
            HighlightKind = highlightKind;
            Time = time;
            Points = points;
        }
    }
}
