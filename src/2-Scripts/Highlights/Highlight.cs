/*
 * A time window with a kind, a point total and an attached game record, which HighlightManager
 * compares to decide what to keep.
 */
using GameRecorders;

namespace Highlights
{
    public class Highlight
    {
        public float StartTime { get; private set; }
        public float EndTime { get; private set; }
        public HighlightKind HighlightKind { get; private set; }
        public int Points { get; private set; }

        public GameRecord GameRecord { get; private set; }

        internal Highlight(float startTime, float endTime, HighlightKind highlightKind, int points)
        {
            StartTime = startTime;
            EndTime = endTime;
            HighlightKind = highlightKind;
            Points = points;
        }

        internal bool IsIntersectingWith(Highlight other)
        {
            // The comparison is strict, so windows that only touch, such as 0–10 and 10–20, do not
            // intersect.
            return other.StartTime < EndTime && other.EndTime > StartTime;
        }

        /// <summary>
        /// Higher priority always wins. At equal priority, only strictly more points win, so a tie
        /// is not better.
        /// </summary>
        internal bool IsBetterThan(Highlight highlight)
        {
            bool isSuperior = HighlightKind.GetPriority() > highlight.HighlightKind.GetPriority();
            if(isSuperior)
            {
                return true;
            }
            bool isTheSameKind = HighlightKind.GetPriority() == highlight.HighlightKind.GetPriority();
            if(isTheSameKind)
            {
                if(Points > highlight.Points)
                {
                    return true;
                }
            }
            return false;
        }

        internal void SetGameRecord(GameRecord gameRecord)
        {
            GameRecord = gameRecord;
        }
    }
}
