/*
 * Drives gamepad vibration from a list of timed cues and reuses finished cue objects through a
 * pool. StartRumble registers a cue. Update must run every frame to count each cue down, scale its
 * motors and set the pad's vibration. A cue whose time runs out switches the motors off and
 * returns to the pool.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace Megalopolis
{
    public sealed class RumbleCue
    {
        /// <summary>
        /// Duration and counter are in milliseconds, since Update subtracts
        /// ElapsedGameTime.Milliseconds from the counter.
        /// </summary>
        public float rumbleTimeDuration;
        public float rumbleRatio;
        public float rumbleTimeCounter;
        public float leftMotor;
        public float rightMotor;
        public bool fadeOut;

        public RumbleCue(float left, float right, float duration, bool fade)
        {
            leftMotor = left;
            rightMotor = right;
            rumbleTimeCounter = rumbleTimeDuration = duration;
            fadeOut = fade;
        }

        /// <summary>
        /// Zeroes the motor strengths but leaves the cue in the list until its counter expires and
        /// Update recycles it.
        /// </summary>
        public void Stop()
        {
            leftMotor = 0.0f;
            rightMotor = 0.0f;
        }
    }

    public sealed class Rumble
    {
        private static List<RumbleCue> allRumbleCues = new List<RumbleCue>(10);
        private static Stack<RumbleCue> rumbleCuePool = new Stack<RumbleCue>();

        public static void Update(GameTime gameTime)
        {
            for (int i = 0; i < allRumbleCues.Count; i++)
            {
                allRumbleCues[i].rumbleTimeCounter -= gameTime.ElapsedGameTime.Milliseconds;

                if (allRumbleCues[i].fadeOut)
                {
                    // Remaining time over total time. With a 500 ms duration and 250 ms left, the
                    // ratio is 0.5, so a left motor of 0.8 is driven at 0.4.
                    allRumbleCues[i].rumbleRatio = (allRumbleCues[i].rumbleTimeCounter / allRumbleCues[i].rumbleTimeDuration);
                }
                else
                {
                    allRumbleCues[i].rumbleRatio = 1.0f;
                }

                if (allRumbleCues[i].rumbleTimeCounter <= 0)
                {
                    GamePad.SetVibration(GlobalSettings.PlayerIndex, 0.0f, 0.0f);
                    rumbleCuePool.Push(allRumbleCues[i]);
                    allRumbleCues.RemoveAt(i);
                    // The next cue has moved up to this index, so it is taken in this frame too.
                    i--;
                }
                else
                {
                    // Every live cue sets the same pad in turn, so when cues overlap, the last one
                    // in the list decides that frame's vibration.
                    GamePad.SetVibration(GlobalSettings.PlayerIndex, (allRumbleCues[i].leftMotor * allRumbleCues[i].rumbleRatio), (allRumbleCues[i].rightMotor * allRumbleCues[i].rumbleRatio));
                }
            }
        }

        public static RumbleCue StartRumble(float rumbleDuration, float LeftMotor, float RightMotor, bool fadeOut)
        {
            RumbleCue instance;

            if (rumbleCuePool.Count > 0)
            {
                instance = rumbleCuePool.Pop();
                instance.leftMotor = LeftMotor;
                instance.rightMotor = RightMotor;
                instance.rumbleTimeDuration = rumbleDuration;
                instance.rumbleTimeCounter = rumbleDuration;
                instance.fadeOut = fadeOut;
            }
            else
            {
                instance = new RumbleCue(LeftMotor, RightMotor, rumbleDuration, fadeOut);
            }
            allRumbleCues.Add(instance);

            return instance;
        }

        /// <summary>
        /// Only silences the pad; the cues stay in the list, so the next Update vibrates again.
        /// </summary>
        public static void Pause()
        {
            GamePad.SetVibration(GlobalSettings.PlayerIndex, 0, 0);
        }

        /// <summary>
        /// Drops all active cues without pushing them onto the pool, then stops the pad.
        /// </summary>
        public static void Dispose()
        {
            allRumbleCues.Clear();
            GamePad.SetVibration(GlobalSettings.PlayerIndex, 0, 0);
        }
    }
}
