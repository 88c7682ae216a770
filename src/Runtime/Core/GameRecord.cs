/*
 * Holds one recorded time span, from StartTime to EndTime, with the set of object recorders that
 * were captured during it. Clone deep-copies the recorders for a separate playback, and Dispose
 * passes disposal on to them.
 */
using System;

namespace GameRecorders
{
	public class GameRecord : IDisposable
	{
        public float StartTime;
        public float EndTime;
        public GameObjectRecorders GameObjectRecorders;

        public GameRecord Clone()
        {
            return new GameRecord()
            {
                StartTime = this.StartTime,
                EndTime = this.EndTime,
                GameObjectRecorders = this.GameObjectRecorders.CloneToPlayLater()
            };
        }
        public void Dispose()
        {
            if (GameObjectRecorders != null)
            {
                GameObjectRecorders.Dispose();
            }
        }
    }
}
