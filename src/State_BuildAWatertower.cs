namespace Megalopolis
{
    using System;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Tutorial step: the water tower is opened for the tile State_RemoveABuilding has just
    /// cleared. The step hands over to State_UpgradeABuilding once the tower stands there.
    /// </summary>
    internal class State_BuildAWatertower : TutorialState
    {
        private bool changeText = true;

        public override void Enter(InputState input)
        {
            // Opens the water tower at level 1. State_UpgradeABuilding raises it to 2 and closes
            // it again on its Exit. The arrow stays on the cleared tile.
            Settings.allLevelSettings[0].buildLimitations[7] = 1;
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            // changeText makes this run once: the tower has been ordered on the arrow tile.
            if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].futureBuildingEnum == Settings.BuildingEnumerator.WaterTower &&
                this.changeText)
            {
                this.changeText = false;
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text17;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                GlobalSettings.ShowArrow = false;
                GlobalSettings.SoundSystem.Play2DCue("tutorial_voice");
            }

            // The finished tower (currentBuildingEnum), not the ordered one tested above.
            if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].currentBuildingEnum == Settings.BuildingEnumerator.WaterTower)
            {
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text18;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                tutorial.ChangeState(new State_UpgradeABuilding());
            }
        }

        public override void Exit()
        {
        }
    }
}
