/*
 * One tutorial step that waits for the cursor to reach the tile under the arrow. Once that tile's
 * building value is 0, the arrow turns green and Text06 is shown. When the cursor then stands on
 * that same tile, the step hides the arrow, plays the voice cue and switches the tutorial to
 * State_OpenMenu.
 */
using System;
using Megalopolis.Main;
using Microsoft.Xna.Framework;

namespace Megalopolis
{
    class State_MoveCursor2 : TutorialState
    {
        bool changeText = true;

        public override void Enter(InputState input)
        {
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            // Fields are indexed [Y, X]. The changeText flag lets this setup run once, so the
            // robot timer is not reset every frame.
            if ((int)GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].currentBuildingEnum == 0 && changeText == true)
            {
                GlobalSettings.ArrowColor = ArrowColor.Green;
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text06;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                changeText = false;
            }

            // This check does not depend on changeText, so the state can advance on the first
            // frame the condition holds.
            if ((GlobalSettings.CurrentTilePositionX == GlobalSettings.ArrowPositionX &&
                GlobalSettings.CurrentTilePositionY == GlobalSettings.ArrowPositionY) &&
                (int)GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].currentBuildingEnum == 0)
            {
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text07;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;                
                GlobalSettings.ShowArrow = false;                                
                GlobalSettings.SoundSystem.Play2DCue("tutorial_voice");
                tutorial.ChangeState(new State_OpenMenu());
            }
        }

        public override void Exit()
        {
        }
    }
}
