using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Megalopolis.Tests
{
    /// <summary>
    /// The tutorial, played through Play > Play Tutorial: GameplayScreen(0) creates the Tutorial and
    /// updates it every frame. Texts advance with the left trigger and the cursor moves with the
    /// d-pad; buildings are chosen with the right stick, ordered with the right trigger and stand
    /// after their build time.
    /// </summary>
    public class TutorialTests
    {
        /// <summary>From the main menu: Play > Play Tutorial, until the first text shows.</summary>
        private static void StartTutorial(TestGame game)
        {
            game.ToMainMenu();
            game.Press("A");
            Assert.True(game.TickUntilText("Play Tutorial", 600), game.Text);
            game.Press("DPadDown");
            game.Press("DPadDown");
            game.Press("A");
            Assert.True(game.TickUntilText("Welcome, I am your guide", 3000), game.Text);
        }

        /// <summary>Pulls the left trigger until the tutorial shows the text.</summary>
        private static void TriggerUntil(TestGame game, TutorialDisplay.TutorialText text)
        {
            for (int i = 0; i < 20 && GlobalSettings.tutorialText != text; i++)
            {
                game.Press("LeftTrigger");
            }
            Assert.Equal(text, GlobalSettings.tutorialText);
        }

        /// <summary>Moves the cursor with the d-pad onto the tile.</summary>
        private static void MoveCursorTo(TestGame game, int x, int y)
        {
            while (GlobalSettings.CurrentTilePositionX != x)
            {
                game.Press(GlobalSettings.CurrentTilePositionX < x ? "DPadRight" : "DPadLeft");
            }
            while (GlobalSettings.CurrentTilePositionY != y)
            {
                game.Press(GlobalSettings.CurrentTilePositionY < y ? "DPadDown" : "DPadUp");
            }
        }

        // Stick vectors of the radial menu's icons, which sit 30 degrees apart counter-clockwise
        // from the nuclear plant on the right.
        private const string House = "-0.87,0.5";
        private const string WaterTower = "-0.5,0.87";
        private const string WindPlant = "0,1";
        private const string Bulldozer = "0,-1";

        /// <summary>
        /// Holds the right stick on a building of the radial menu until it is selected, then
        /// orders it with the right trigger.
        /// </summary>
        private static void Order(TestGame game, string stick)
        {
            InputQueue.Enqueue("RightThumbstick=" + stick + " 20");
            InputQueue.Enqueue("RightThumbstick=" + stick + " RightTrigger");
            game.Tick(22);
        }

        private static void WaitFor(TestGame game, TutorialDisplay.TutorialText text, int maxFrames)
        {
            Assert.True(game.TickUntil(delegate { return GlobalSettings.tutorialText == text; }, maxFrames), GlobalSettings.tutorialText.ToString());
        }

        [Fact]
        public void TutorialRunsThroughItsStatesUntilTheFloodEndsIt()
        {
            using (TestGame game = new TestGame())
            {
                StartTutorial(game);

                // State_ShowStartText, then State_MoveCursor1 points at the house's tile.
                TriggerUntil(game, TutorialDisplay.TutorialText.Text04);
                Assert.True(GlobalSettings.ShowArrow);
                Assert.Equal(18, GlobalSettings.ArrowPositionX);
                Assert.Equal(18, GlobalSettings.ArrowPositionY);
                MoveCursorTo(game, 18, 18);
                Assert.Equal(TutorialDisplay.TutorialText.Text05, GlobalSettings.tutorialText);

                // State_MoveCursor2 waits for the robot to clear the tree, then State_OpenMenu.
                WaitFor(game, TutorialDisplay.TutorialText.Text07, 600);
                Assert.Equal(Settings.BuildingEnumerator.StubbedLand, GlobalSettings.currentLevel.currentFields[18, 18].currentBuildingEnum);
                game.Game.Tick();
                InputQueue.Enqueue("RightThumbstickUp 70");
                WaitFor(game, TutorialDisplay.TutorialText.Text08, 120);
                game.Tick(2);
                TriggerUntil(game, TutorialDisplay.TutorialText.Text09);

                // State_SelectAHouse and State_BuildAHouse.
                Order(game, House);
                WaitFor(game, TutorialDisplay.TutorialText.Text13, 600);

                // State_MoveCursor3, State_RemoveABuilding, State_BuildAWatertower.
                TriggerUntil(game, TutorialDisplay.TutorialText.Text14);
                MoveCursorTo(game, 18, 20);
                Assert.Equal(TutorialDisplay.TutorialText.Text15, GlobalSettings.tutorialText);
                Order(game, Bulldozer);
                WaitFor(game, TutorialDisplay.TutorialText.Text16, 600);
                Assert.Equal(1, Settings.allLevelSettings[0].buildLimitations[7]);
                Order(game, WaterTower);
                Assert.Equal(TutorialDisplay.TutorialText.Text17, GlobalSettings.tutorialText);
                Assert.False(GlobalSettings.ShowArrow);
                WaitFor(game, TutorialDisplay.TutorialText.Text18, 600);
                Field house = GlobalSettings.currentLevel.currentFields[18, 18];
                Assert.False(house.hasWater);

                // State_UpgradeABuilding, State_ShowSlums.
                TriggerUntil(game, TutorialDisplay.TutorialText.Text20);
                Order(game, WaterTower);
                WaitFor(game, TutorialDisplay.TutorialText.Text22, 600);
                Assert.True(game.TickUntil(delegate { return house.hasWater && house.currentPopulation > 0; }, 1200));
                TriggerUntil(game, TutorialDisplay.TutorialText.Text26);

                // State_BuildPowerPlant: clear the tree, build the wind plant and upgrade it.
                TriggerUntil(game, TutorialDisplay.TutorialText.Text30);
                MoveCursorTo(game, 16, 19);
                Assert.Equal(TutorialDisplay.TutorialText.Text31, GlobalSettings.tutorialText);
                Order(game, Bulldozer);
                Assert.True(game.TickUntil(delegate { return GlobalSettings.currentLevel.currentFields[19, 16].currentBuildingEnum == Settings.BuildingEnumerator.StubbedLand; }, 600));
                Order(game, WindPlant);
                WaitFor(game, TutorialDisplay.TutorialText.Text33, 900);
                Assert.True(game.TickUntil(delegate { return house.hasPower; }, 5));
                Order(game, WindPlant);
                WaitFor(game, TutorialDisplay.TutorialText.Text35, 900);

                // State_ShowInformation shows each text up to Text50, then hands over to
                // State_NaturalDisasters, which starts the storm.
                TriggerUntil(game, TutorialDisplay.TutorialText.Text49);
                TriggerUntil(game, TutorialDisplay.TutorialText.Text51);
                game.Game.Tick();
                Level level = GlobalSettings.currentLevel;
                Assert.True(level.storm);

                // Presses during the storm don't skip the texts before the fire.
                game.Press("LeftTrigger");
                game.Press("LeftTrigger");
                Assert.Equal(TutorialDisplay.TutorialText.Text51, GlobalSettings.tutorialText);

                // The forest fire follows after 10 s. The press at Text55 brings the flood, which
                // takes every inhabited tile, so the tutorial ends and the main menu comes back.
                WaitFor(game, TutorialDisplay.TutorialText.Text52, 900);
                TriggerUntil(game, TutorialDisplay.TutorialText.Text55);
                game.Press("LeftTrigger");
                Assert.Equal(TutorialDisplay.TutorialText.Text56, GlobalSettings.tutorialText);
                Assert.True(game.TickUntil(delegate { return level.IsGameOver; }, 900), level.totalPopulationString);
                Assert.Equal(0, level.totalPopulation);
                Assert.True(game.TickUntilText("Quit Game", 3000), game.Text);
            }
        }

        [Fact]
        public void QuittingTheTutorialLeavesLevelZerosLimitsAsTheyWereLoaded()
        {
            using (TestGame game = new TestGame())
            {
                StartTutorial(game);
                int[] loaded = (int[])Settings.allLevelSettings[0].buildLimitations.Clone();

                // Up to State_SelectAHouse, which opens the house.
                TriggerUntil(game, TutorialDisplay.TutorialText.Text04);
                MoveCursorTo(game, 18, 18);
                WaitFor(game, TutorialDisplay.TutorialText.Text07, 600);
                game.Game.Tick();
                InputQueue.Enqueue("RightThumbstickUp 70");
                WaitFor(game, TutorialDisplay.TutorialText.Text08, 120);
                game.Tick(2);
                TriggerUntil(game, TutorialDisplay.TutorialText.Text09);
                game.Game.Tick();
                Assert.NotEqual(loaded, Settings.allLevelSettings[0].buildLimitations);

                // Start > Quit Tutorial > accept.
                game.Press("Start");
                Assert.True(game.TickUntilText("Quit Tutorial", 300), game.Text);
                game.Press("DPadUp");
                game.Press("A");
                Assert.True(game.TickUntilText("Do you really want to quit", 300), game.Text);
                game.Press("A");
                Assert.True(game.TickUntilText("Quit Game", 3000), game.Text);

                Assert.Equal(loaded, Settings.allLevelSettings[0].buildLimitations);
                Assert.True(GlobalSettings.toolTipSystemEnabled);
                Assert.False(GlobalSettings.ShowArrow);
                Assert.Equal(TutorialDisplay.TutorialText.Text01, GlobalSettings.tutorialText);
            }
        }
    }
}
