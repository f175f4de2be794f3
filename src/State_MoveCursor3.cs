/*
 * Tutorial step that waits for a left trigger press, then shows a green arrow at tile (18, 20)
 * with new text. When the cursor reaches that tile, the arrow turns yellow, the next text is
 * shown, and the tutorial moves to State_RemoveABuilding.
 */
namespace Megalopolis
{
    using System;
    using Microsoft.Xna.Framework;

    internal class State_MoveCursor3 : TutorialState
    {
        private InputState input;
        /// <summary>
        /// Starts false, so reaching the tile counts only after the trigger has set up the arrow;
        /// another press resets the arrow to the same values.
        /// </summary>
        private bool changeText;
        public override void Enter(InputState input)
        {
            this.input = input;
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            if (this.input.LeftTrigger(GlobalSettings.PlayerIndex))
            {
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text14;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                GlobalSettings.ArrowPositionX = 18;
                GlobalSettings.ArrowPositionY = 20;
                GlobalSettings.ArrowColor = ArrowColor.Green;
                GlobalSettings.ShowArrow = true;
                this.changeText = true;
            }

            // Compares the cursor tile with the arrow position set by the trigger branch.
            if (GlobalSettings.CurrentTilePositionX == GlobalSettings.ArrowPositionX &&
                GlobalSettings.CurrentTilePositionY == GlobalSettings.ArrowPositionY &&
                this.changeText)
            {
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text15;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                GlobalSettings.ArrowColor = ArrowColor.Yellow;
                tutorial.ChangeState(new State_RemoveABuilding());
            }
        }

        /// <summary>
        /// No cleanup is needed, because Enter changes nothing and the arrow stays shown for the
        /// next state.
        /// </summary>
        public override void Exit()
        {
        }

    }
}
