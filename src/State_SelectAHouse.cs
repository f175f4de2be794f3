/*
 * Tutorial step that waits until the player picks a house for the cursor, then advances. Entering
 * sets entry 8 of level 0's build limitations to 1.
 */
using Microsoft.Xna.Framework;
using System;

namespace Megalopolis
{
    class State_SelectAHouse : TutorialState
    {
        public override void Enter(InputState input)
        {
            Settings.allLevelSettings[0].buildLimitations[8] = 1;
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            // Checked on every Execute; nothing changes until the cursor holds a House.
            if (GlobalSettings.CursorBuildingEnum == Settings.BuildingEnumerator.House)
            {
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text10;
                // Resets the robot timer so the next text starts its timing afresh.
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                tutorial.ChangeState(new State_BuildAHouse());
            }
        }

        public override void Exit()
        {

        }
    }
}
