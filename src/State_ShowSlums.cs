/*
 * Tutorial step that advances the text on left trigger, points a yellow arrow at a field it turns
 * into slums while Text25 shows, and moves on to State_BuildPowerPlant on a press at Text26.
 */
using System;
using Microsoft.Xna.Framework;

namespace Megalopolis
{
    class State_ShowSlums : TutorialState
    {
        InputState input;

        public override void Enter(InputState input)
        {
            this.input = input;
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            // Presses advance the text only while its underlying enum value is below 25.
            if (input.LeftTrigger(GlobalSettings.PlayerIndex) && (int)GlobalSettings.tutorialText < 25)
            {
                GlobalSettings.tutorialText++;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
            }

            if (GlobalSettings.tutorialText == TutorialDisplay.TutorialText.Text25)
            {
                GlobalSettings.ArrowColor = ArrowColor.Yellow;
                GlobalSettings.ArrowPositionX = 17;
                GlobalSettings.ArrowPositionY = 18;
                // Field arrays are indexed [Y, X], matching ArrowPositionY = 18 and ArrowPositionX
                // = 17. The slum is rewritten on every frame while Text25 shows.
                GlobalSettings.currentLevel.currentFields[18, 17].currentBuilding = (int)Settings.BuildingEnumerator.Slums;
                GlobalSettings.currentLevel.currentFields[18, 17].currentBuildingEnum = Settings.BuildingEnumerator.Slums;
                GlobalSettings.ShowArrow = true;

            }
            else
            {
                GlobalSettings.ShowArrow = false;
            }

            // Runs after the increment, so a press that moves the text to Text26 can also satisfy
            // this check in the same call.
            if (GlobalSettings.tutorialText == TutorialDisplay.TutorialText.Text26 && input.LeftTrigger(GlobalSettings.PlayerIndex))
            {
                tutorial.ChangeState(new State_BuildPowerPlant());
            }
        }

        public override void Exit()
        { 
        }
    }
}
