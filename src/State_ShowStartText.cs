/*
 * Steps through the opening tutorial texts. Each left-trigger press moves
 * GlobalSettings.tutorialText to the next enum value and restarts the robot timer. After the third
 * press the tutorial moves on to State_MoveCursor1.
 */
namespace Megalopolis
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Audio;

    /// <summary>
    /// First tutorial state after welcoming the player.
    /// </summary>
    class State_ShowStartText : TutorialState
    {
        private InputState input;
        private int textCounter;

        /// <summary>
        /// Display tutorial text 01 - 03.
        /// </summary>
        public override void Enter(InputState input)
        {
            this.input = input;
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            if (this.input.LeftTrigger(GlobalSettings.PlayerIndex))
            {
                textCounter++;
                // Adding 1 moves to the enum value with the next underlying number.
                GlobalSettings.tutorialText += 1;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
            }

            // The check comes after the increment, so the third press both advances the text and
            // changes state in the same frame.
            if (textCounter == 3)
            {
                tutorial.ChangeState(new State_MoveCursor1());
            }
        }

        public override void Exit()
        {
        }
    }
}
