/*
 * Runs one tutorial step in which the player builds a power plant on the cell at column 16, row
 * 19. Execute is called every frame. Before the run flag is set, the number of left-trigger
 * presses selects texts 27 to 30. After that it unlocks the cell and raises entries 0 and 6 of
 * level 0's buildLimitations, then waits for the cursor to reach the cell. After run is set, it
 * watches that cell's current and future building enum and level to show texts 31 to 35 and play
 * the voice cue, then switches to State_ShowInformation. Exit undoes the limits and locks the cell
 * again.
 */
namespace Megalopolis
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Audio;

    /// <summary>
    /// Tutorial section to build power plant. Explain what happens after the building is build.
    /// </summary>
    class State_BuildPowerPlant : TutorialState
    {
        private InputState input;
        private int counter;
        private bool changeText = true;
        private bool run;
        private bool soundPlayed;
        private bool buildDone;

        /// <summary>
        /// Display tutorial text 27 - 35.
        /// </summary>
        public override void Enter(InputState input)
        {
            this.input = input;

            // The arrow position doubles as the target cell, and currentFields is indexed [Y, X],
            // so this is row 19, column 16.
            GlobalSettings.ArrowPositionX = 16;
            GlobalSettings.ArrowPositionY = 19;
            GlobalSettings.ArrowColor = ArrowColor.Green;
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            // The counter rises on every trigger press, including after run is set. Only the
            // pre-run branch below reads it.
            if (this.input.LeftTrigger(GlobalSettings.PlayerIndex))
            {
                counter++;
            }

            if (!run)
            {
                // Each early return shows one text per press: 1 shows Text27, 2 shows Text28 and 3
                // shows Text29. The code past these checks runs only once counter reaches 4 or
                // more.
                if (counter == 0)
                {
                    return;
                }
                if (counter == 1)
                {
                    GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text27;
                    GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                    return;
                }
                if (counter == 2)
                {
                    GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text28;
                    GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                    return;
                }
                if (counter == 3)
                {
                    GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text29;
                    GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                    return;
                }

                // With four or more presses, these assignments repeat every frame until the cursor
                // reaches the target cell. They show the arrow, allow one build each for entries 0
                // and 6, and make the cell buildable.
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text30;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                GlobalSettings.ShowArrow = true;

                Settings.allLevelSettings[0].buildLimitations[0] = 1;
                Settings.allLevelSettings[0].buildLimitations[6] = 1;

                GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].canBuildOn = true;

                // Run is set only when the tile under the cursor matches the arrow cell. From the
                // next frame on, only the else branch runs.
                if (GlobalSettings.CurrentTilePositionX == GlobalSettings.ArrowPositionX
                    && GlobalSettings.CurrentTilePositionY == GlobalSettings.ArrowPositionY)
                {
                    GlobalSettings.ArrowColor = ArrowColor.Yellow;
                    GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text31;
                    GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                    run = true;
                }
            }
            else
            {
                // hide arrow when power plant is build and show arrow before the power plant is build
                if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].futureBuildingEnum == Settings.BuildingEnumerator.DummyPowerPlant && !buildDone)
                {
                    // While a DummyPowerPlant is pending on the cell, the arrow is hidden and
                    // entry 0 drops back to 0. The soundPlayed flag keeps the voice cue to a
                    // single play.
                    GlobalSettings.ShowArrow = false;
                    Settings.allLevelSettings[0].buildLimitations[0] = 0;

                    if (!soundPlayed)
                    {
                        soundPlayed = true;
                        GlobalSettings.SoundSystem.Play2DCue("tutorial_voice");
                    }
                }
                // If both the current and the future building are Empty again, the arrow returns
                // to guide the player back to the cell.
                if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].currentBuildingEnum == Settings.BuildingEnumerator.Empty
                    && GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].futureBuildingEnum == Settings.BuildingEnumerator.Empty)
                {
                    GlobalSettings.ShowArrow = true;
                }


                // tell player he want build a wind power plant
                if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].futureBuildingEnum == Settings.BuildingEnumerator.PowerPlantWind
                    && this.changeText && !buildDone)
                {
                    // Clearing changeText makes this message run once. It is set again after the
                    // build so the upgrade message can use the same guard.
                    this.changeText = false;
                    GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text32;
                    GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                    GlobalSettings.SoundSystem.Play2DCue("tutorial_voice");

                    // we need to trick the game to load model only!
                    GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].futureBuildingEnum = Settings.BuildingEnumerator.StubbedLand;
                    GlobalSettings.ShowArrow = false;
                }

                // tell player what happens after power plant is build
                if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantWind
                    && !buildDone)
                {
                    // Runs on the first frame a wind power plant actually stands on the cell.
                    // Setting buildDone turns off the checks above, and entry 6 rises to 2.
                    GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text33;
                    GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                    GlobalSettings.ShowArrow = false;
                    buildDone = true;

                    Settings.allLevelSettings[0].buildLimitations[6] = 2;
                    this.changeText = true;
                }

                if (buildDone)
                {
                    // jump from text 33 to 34 manually
                    if (this.input.LeftTrigger(GlobalSettings.PlayerIndex) && GlobalSettings.tutorialText == TutorialDisplay.TutorialText.Text33)
                    {
                        // A trigger press while Text33 is shown moves on to Text34 without waiting
                        // for the upgrade.
                        GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text34;
                        GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                    }

                    // tell player what building upgrading means
                    if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].futureBuildingLevel == 2
                        && changeText)
                    {
                        // This fires once, when the cell's future building level reaches 2, and
                        // also plays the voice cue.
                        changeText = false;
                        GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text34;
                        GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                        GlobalSettings.SoundSystem.Play2DCue("tutorial_voice");
                    }

                    // switch to next section in tutorial
                    if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].currentBuildingLevel == 2)
                    {
                        // Once the upgrade reaches level 2, Text35 is shown and the tutorial moves
                        // on to State_ShowInformation.
                        GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text35;
                        GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                        tutorial.ChangeState(new State_ShowInformation());
                    }
                }
            }
        }

        public override void Exit()
        {
            // Resets both build-limit entries to 0 and makes the target cell unbuildable again.
            Settings.allLevelSettings[0].buildLimitations[0] = 0;
            Settings.allLevelSettings[0].buildLimitations[6] = 0;
            GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].canBuildOn = false;
        }
    }
}
