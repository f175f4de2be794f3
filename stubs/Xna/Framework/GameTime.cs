// Stand-in for the XNA Framework 3.1: GameTime, the snapshot of timing values handed to Update and Draw.
using System;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        TimeSpan totalRealTime;
        TimeSpan totalGameTime;
        TimeSpan elapsedGameTime;

        public GameTime()
        {
        }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.totalRealTime = totalRealTime;
            this.totalGameTime = totalGameTime;
            this.elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get { return totalRealTime; } }
        public TimeSpan TotalGameTime { get { return totalGameTime; } }
        public TimeSpan ElapsedGameTime { get { return elapsedGameTime; } }
    }
}
