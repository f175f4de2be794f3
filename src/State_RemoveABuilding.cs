/*
 * Tutorial step that waits for the building under the arrow to be removed, then hands over to
 * State_BuildAWatertower.
 */
using System;
using Microsoft.Xna.Framework;

namespace Megalopolis
{
    class State_RemoveABuilding:TutorialState
    {
        bool changeText = true;

        public override void Enter(InputState input)
        {
            // Changes the shared level-0 build limits and marks the arrowed field buildable; Exit
            // does nothing, so these values stay after the state ends.
            Settings.allLevelSettings[0].buildLimitations[8] = 0;
            Settings.allLevelSettings[0].buildLimitations[0] = 1;

            GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].canBuildOn = true;
        }


        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            // changeText limits the arrow hiding and the voice cue to the first frame in which the
            // field's future building is None.
            if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].futureBuildingEnum 
                == Settings.BuildingEnumerator.None && changeText)
            {
                changeText = false;

                GlobalSettings.ShowArrow = false;
                GlobalSettings.SoundSystem.Play2DCue("tutorial_voice");
            }


            // Checked every frame independently of the block above, so both can act in the same
            // call.
            if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].currentBuildingEnum 
                == Settings.BuildingEnumerator.None)
            {
                GlobalSettings.ShowArrow = true;
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text16;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                tutorial.ChangeState(new State_BuildAWatertower());
            }
        }

        public override void Exit()
        {
            
        }
    }
}
