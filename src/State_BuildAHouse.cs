/*
 * Tutorial step that points a yellow arrow at tile (18, 18), lets the player build only there, and
 * waits for a house to be built. A left trigger press shows the hint text again. The first time a
 * house is planned on the tile, the next text plays, the arrow is hidden and the planned building
 * is set back to StubbedLand. Once a house actually stands there, the tutorial moves on to
 * State_MoveCursor3, and Exit takes away the build permission again.
 */
namespace Megalopolis
{
    using System;
    using Microsoft.Xna.Framework;

    internal class State_BuildAHouse : TutorialState
    {
        private InputState input;
        /// <summary>
        /// Keeps the house-planned branch to a single run, even though the tile is checked every
        /// frame.
        /// </summary>
        private bool changeText = true;

        public override void Enter(InputState input)
        {
            this.input = input;

            GlobalSettings.ArrowPositionX = 18;
            GlobalSettings.ArrowPositionY = 18;
            GlobalSettings.ArrowColor = ArrowColor.Yellow;
            GlobalSettings.ShowArrow = true;

            // currentFields is indexed row first, so Y comes before X.
            GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].canBuildOn = true;
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            if (this.input.LeftTrigger(GlobalSettings.PlayerIndex))
            {
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text11;
                // The robot timer is reset together with every change of tutorial text.
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
            }

            if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].futureBuildingEnum == Settings.BuildingEnumerator.House &&
                this.changeText)
            {
                this.changeText = false;
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text12;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                GlobalSettings.ShowArrow = false;

                // Resetting the planned building does not start the branch again, because
                // changeText is already false.
                GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].futureBuildingEnum = Settings.BuildingEnumerator.StubbedLand;
                
                GlobalSettings.SoundSystem.Play2DCue(@"tutorial_voice");
            }

            if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].currentBuildingEnum == Settings.BuildingEnumerator.House)
            {
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text13;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                // Set on every frame the house stands there, right before the tutorial changes
                // state.
                tutorial.ChangeState(new State_MoveCursor3());
            }
        }

        public override void Exit()
        {
            // Only the tile opened in Enter is closed again.
            GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].canBuildOn = false;
        }
    }
}
