/*
 * Tests the rules of play on Level and Field directly, without the screens. The class fixture
 * starts one TestGame that all tests share and waits for the title prompt, so the loaded levels
 * and tool tips are in GlobalSettings. StartLevel then builds a story-mode Level and stores it as
 * GlobalSettings.currentLevel. Run advances the level in 100 ms frames, and Build places a
 * building and runs until it stands. Cost reads one column of the level's buildingSettings row,
 * and the tests show the meaning of each column by how they use it. The tests share the static
 * GlobalSettings, so each overwrites what it needs, and the test that swaps the random generator
 * restores it in a finally block.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace Megalopolis.Tests
{
    /// <summary>
    /// The rules of play, run from a level's start through Level and Field as GameplayScreen joins
    /// them: the game is started once so that the loading screen reads the levels and the tool tips,
    /// then each test creates a level as GameplayScreen(levelID) does and updates it as
    /// GameplayScreen.Update does. Positions are (row, column).
    /// </summary>
    public class RulesTests : IClassFixture<RulesTests.LoadedGame>
    {
        /// <summary>The game started once, up to its title prompt.</summary>
        public class LoadedGame : IDisposable
        {
            /// <summary>
            /// This one game serves every test in the class, and xUnit disposes it through Dispose
            /// after the last test.
            /// </summary>
            public readonly TestGame Game = new TestGame();

            public LoadedGame()
            {
                // The game gets up to 3000 ticks to finish loading and show its title prompt; a
                // timeout fails the fixture and so every test.
                Assert.True(Game.TickUntilText("to start", 3000), Game.Text);
            }

            public void Dispose()
            {
                Game.Dispose();
            }
        }

        /// <summary>Hands out a fixed value for the first Next(3), the final phase's draw.</summary>
        private class FirstOfThree : Random
        {
            private int value;
            private bool used;

            public FirstOfThree(int value)
            {
                this.value = value;
            }

            /// <summary>
            /// Only the first Next(3) returns the fixed value; later calls and other bounds go to
            /// the real generator. The value must lie in 0..2 to stay within Next's range.
            /// </summary>
            public override int Next(int maxValue)
            {
                if (maxValue == 3 && !used)
                {
                    used = true;
                    return value;
                }
                return base.Next(maxValue);
            }
        }

        /// <summary>
        /// The fixture parameter is unused here, but it makes xUnit create the loaded game before
        /// the first test runs.
        /// </summary>
        public RulesTests(LoadedGame game)
        {
        }

        /// <summary>Creates the level as a story mode level is started.</summary>
        private static Level StartLevel(int levelID)
        {
            // The level ID and story mode are set before the Level is built, as a started story
            // level has them.
            GlobalSettings.CurrentLevelID = levelID;
            GlobalSettings.isFreeMode = false;
            GlobalSettings.currentLevel = new Level(levelID);
            return GlobalSettings.currentLevel;
        }

        /// <summary>Updates the level in 100 ms frames, as long as it is not over.</summary>
        private static void Run(Level level, int milliseconds)
        {
            // Each pass is one 100 ms frame, so 3100 ms gives 31 frames and 150 ms would give 2.
            // Once the game is over, passes still count but update nothing.
            for (int time = 0; time < milliseconds; time += 100)
            {
                if (!level.IsGameOver)
                {
                    level.UpdateLevel(new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromMilliseconds(100)));
                }
            }
        }

        private static int Cost(Level level, Settings.BuildingEnumerator building, int column)
        {
            return level.settings.buildingSettings[(int)building, column];
        }

        /// <summary>Places a building and runs until it stands.</summary>
        private static Field Build(Level level, int row, int column, Settings.BuildingEnumerator building)
        {
            Field field = level.currentFields[row, column];
            Assert.Equal(Settings.PlacingStates.Ok, field.PlaceNewBuilding((int)building));
            // Column 24 is the build time in seconds. The extra 100 ms adds the one frame after
            // that time in which, as the placing test shows, the building appears.
            Run(level, Cost(level, building, 24) * 1000 + 100);
            Assert.Equal(building, field.currentBuildingEnum);
            return field;
        }

        [Fact]
        public void EveryLevelIsLoadedAndItsPeopleLiveOnAfterTheFirstBooking()
        {
            Assert.Equal(Settings.numberOfLevels, GlobalSettings.levelNames.Count);
            Assert.False(string.IsNullOrEmpty(GlobalSettings.toolTipSystem.GetRandomToolTip()));
            // GetInGameToolTip has no return value, so the string it chooses is read from
            // currentToolTipString.
            GlobalSettings.toolTipSystem.GetInGameToolTip();
            Assert.False(string.IsNullOrEmpty(GlobalSettings.toolTipSystem.currentToolTipString));

            for (int levelID = 0; levelID < Settings.numberOfLevels; levelID++)
            {
                Assert.Equal(levelID, GlobalSettings.levelNames[Settings.allLevelSettings[levelID].levelName]);
                Level level = StartLevel(levelID);
                // 31 frames run just past the first booking at 3 seconds, so each level must keep
                // its people through one booking.
                Run(level, 3100);
                Assert.False(level.IsGameOver, "level " + levelID);
                Assert.True(level.totalPopulation > 0, "level " + levelID);
            }
        }

        [Fact]
        public void PlacingChargesTheCostAndTheBuildingStandsAfterItsBuildTime()
        {
            Level level = StartLevel(1);
            Field field = level.currentFields[12, 20];
            int money = level.currentMoney;

            Assert.Equal(Settings.PlacingStates.Ok, field.PlaceNewBuilding((int)Settings.BuildingEnumerator.House));
            // Column 9 of the building's row is charged at the moment of placing.
            Assert.Equal(money - Cost(level, Settings.BuildingEnumerator.House, 9), level.currentMoney);

            Run(level, Cost(level, Settings.BuildingEnumerator.House, 24) * 1000);
            // At exactly the build time the field still shows StubbedLand; the building stands one
            // frame later.
            Assert.Equal(Settings.BuildingEnumerator.StubbedLand, field.currentBuildingEnum);
            Run(level, 100);
            Assert.Equal(Settings.BuildingEnumerator.House, field.currentBuildingEnum);
        }

        [Fact]
        public void UpgradesStopAtTheLevelsLimitAndRemovalNeedsItsPermission()
        {
            Level level = StartLevel(1);
            // Level 1 limits houses to building level 2, which the upgrade below reaches.
            Assert.Equal(2, Settings.allLevelSettings[1].buildLimitations[(int)Settings.BuildingEnumerator.House]);
            Field house = Build(level, 12, 20, Settings.BuildingEnumerator.House);

            int money = level.currentMoney;
            // Placing a house on a house upgrades it, charging column 10 and taking column 25
            // seconds.
            Assert.Equal(Settings.PlacingStates.Ok, house.PlaceNewBuilding((int)Settings.BuildingEnumerator.House));
            Assert.Equal(money - Cost(level, Settings.BuildingEnumerator.House, 10), level.currentMoney);
            Run(level, Cost(level, Settings.BuildingEnumerator.House, 25) * 1000 + 100);
            Assert.Equal(2, house.currentBuildingLevel);
            // At the limit, another upgrade is refused.
            Assert.Equal(Settings.PlacingStates.Impossible, house.PlaceNewBuilding((int)Settings.BuildingEnumerator.House));

            Assert.Equal(Settings.PlacingStates.Ok, house.PlaceNewBuilding((int)Settings.BuildingEnumerator.Bulldozer));
            // The bulldozer takes column 28 seconds of the house's row before the field is bare
            // land again.
            Run(level, Cost(level, Settings.BuildingEnumerator.House, 28) * 1000 + 100);
            Assert.Equal(Settings.BuildingEnumerator.StubbedLand, house.currentBuildingEnum);

            // The tutorial opens nothing until its steps do: no removal, no house.
            Level tutorial = StartLevel(0);
            // Level 0 refuses both removal and a new house on these fields.
            Assert.Equal(Settings.PlacingStates.Impossible, tutorial.currentFields[18, 18].PlaceNewBuilding((int)Settings.BuildingEnumerator.Bulldozer));
            Assert.Equal(Settings.PlacingStates.Impossible, tutorial.currentFields[18, 17].PlaceNewBuilding((int)Settings.BuildingEnumerator.House));
        }

        [Fact]
        public void IncomeAndRunningCostsAreBookedEveryThreeSeconds()
        {
            Level level = StartLevel(1);
            Field house = Build(level, 12, 15, Settings.BuildingEnumerator.House);
            Build(level, 12, 17, Settings.BuildingEnumerator.PowerPlantCoal);
            // The population is set directly, so the income below does not depend on how fast
            // people move in.
            house.currentPopulation = 3;

            // elapsedTime is reset so that the three-second booking clock starts now. The first 30
            // frames leave money unchanged, and the 31st books.
            level.elapsedTime = TimeSpan.Zero;
            int money = level.currentMoney;
            Run(level, 3000);
            Assert.Equal(money, level.currentMoney);
            Run(level, 100);

            // Income is inhabitants times column 18, e.g. 3 × that column's value. The costs are
            // column 21 of the coal plant plus 5 per inhabitant of the whole level.
            Assert.Equal(house.currentPopulation * Cost(level, Settings.BuildingEnumerator.House, 18), level.totalIncome);
            Assert.True(level.totalIncome > 0);
            Assert.Equal(Cost(level, Settings.BuildingEnumerator.PowerPlantCoal, 21) + 5 * level.totalPopulation, level.totalCosts);
            Assert.Equal(money + level.totalIncome - level.totalCosts, level.currentMoney);
        }

        [Fact]
        public void WaterPowerConsumerGoodsAndEnvironmentCoverTheirInfluenceMasks()
        {
            // The four buildings sit 6 rows or 14 columns apart on level 11, so their 5 × 5
            // neighbourhoods do not overlap and each resource can be checked against one mask
            // alone.
            Level level = StartLevel(11);
            Build(level, 12, 22, Settings.BuildingEnumerator.WaterTower);
            Build(level, 18, 22, Settings.BuildingEnumerator.PowerPlantCoal);
            Build(level, 12, 8, Settings.BuildingEnumerator.FactoryConsumergoods);
            Build(level, 18, 8, Settings.BuildingEnumerator.FactoryEnvironment);
            Run(level, 100);

            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    int dx = Settings.radiiMapping[x];
                    int dy = Settings.radiiMapping[y];
                    // Index x gives the column offset and y the row offset, and each cell of the
                    // neighbourhood must have the resource exactly where the mask holds 1.
                    Assert.Equal(Settings.influenceRadi[1][7][x, y] == 1, level.currentFields[12 + dy, 22 + dx].hasWater);
                    Assert.Equal(Settings.influenceRadi[1][1][x, y] == 1, level.currentFields[18 + dy, 22 + dx].hasPower);
                    Assert.Equal(Settings.influenceRadi[1][10][x, y] == 1, level.currentFields[12 + dy, 8 + dx].hasConsumergoods);
                    Assert.Equal(Settings.influenceRadi[1][11][x, y] == 1, level.currentFields[18 + dy, 8 + dx].hasEnvironment);
                }
            }
        }

        [Fact]
        public void SlumsSpreadOnlyOntoWateredLand()
        {
            // The first settlers live in slums on the river at (15, 15) and (16, 15).
            Level level = StartLevel(1);
            // 20000 ms are 200 frames.
            Run(level, 20000);
            Assert.Equal(Settings.BuildingEnumerator.Slums, level.currentFields[17, 15].currentBuildingEnum);
            Assert.True(level.currentFields[17, 15].currentPopulation > 0);
            // (16, 16) stays bare because it has no water.
            Assert.Equal(Settings.BuildingEnumerator.StubbedLand, level.currentFields[16, 16].currentBuildingEnum);
            // A full hut tries up to three neighbours a pass, so the river above is settled too.
            Assert.True(level.currentFields[14, 15].currentPopulation > 0);

            // A water tower next to (16, 16) waters it, and the slums move onto it.
            Build(level, 16, 17, Settings.BuildingEnumerator.WaterTower);
            Run(level, 20000);
            Assert.Equal(Settings.BuildingEnumerator.Slums, level.currentFields[16, 16].currentBuildingEnum);
            // (15, 16) stays bare, so the slums moved only onto the field the tower watered.
            Assert.Equal(Settings.BuildingEnumerator.StubbedLand, level.currentFields[15, 16].currentBuildingEnum);
        }

        [Fact]
        public void EachCo2ThresholdStartsADisasterAndTheLastTheFlood()
        {
            Level level = StartLevel(1);
            // Each threshold but the last is crossed by one unit in turn. NaturalDesaster is
            // cleared first, so each step shows a new disaster being started.
            for (int warnLevel = 0; warnLevel < Settings.co2WarnLevel.Length - 1; warnLevel++)
            {
                GlobalSettings.NaturalDesaster = false;
                level.totalCo2perLevel = Settings.co2WarnLevel[warnLevel] + 1;
                Run(level, 100);
                Assert.Equal(warnLevel + 1, level.currentCo2WarnLevel);
                Assert.True(GlobalSettings.NaturalDesaster);
            }

            // Reaching the last threshold exactly is enough for the final warning and the flood's
            // announcement.
            level.totalCo2perLevel = Settings.co2WarnLevel[Settings.co2WarnLevel.Length - 1];
            Run(level, 100);
            Assert.True(level.finalWarning);
            Assert.Equal(Settings.FieldTypes.floodArea, level.currentFields[2, 5].currentFieldTypeEnum);
            // After floodTimeSpan ms and one more frame, the announced flood area becomes sea,
            // while (12, 20) stays terrain.
            Run(level, level.floodTimeSpan + 100);
            Assert.Equal(Settings.FieldTypes.sea, level.currentFields[2, 5].currentFieldTypeEnum);
            Assert.Equal(Settings.FieldTypes.sea, level.currentFields[12, 15].currentFieldTypeEnum);
            Assert.Equal(Settings.FieldTypes.terrain, level.currentFields[12, 20].currentFieldTypeEnum);
        }

        [Fact]
        public void TheFinalPhaseStartsEachOfTheThreeDisasters()
        {
            // The shared generator is kept here and put back in finally, so a failed assertion
            // cannot leave the fixed one in place for other tests.
            Random random = GlobalSettings.random;
            try
            {
                for (int draw = 0; draw < 3; draw++)
                {
                    // The final phase as the flood's announcement leaves it, without the flood
                    // itself, whose fields under construction can end the search for a forest.
                    Level level = StartLevel(1);
                    level.totalCo2perLevel = Settings.co2WarnLevel[Settings.co2WarnLevel.Length - 1];
                    level.finalWarning = true;
                    level.totalCo2Output = 1;
                    // Setting the counter to the full time span makes the next frame draw a final
                    // disaster.
                    level.finalDesastersCounter = level.finalDesastersTimeSpan;
                    GlobalSettings.random = new FirstOfThree(draw);
                    Run(level, 100);
                    // The generator is restored right after the one frame, so later levels draw
                    // from the real one.
                    GlobalSettings.random = random;

                    // Each draw starts exactly one disaster: 0 the forest fire, 1 the storm and 2
                    // the desert.
                    Assert.Equal(draw == 0, level.forestFire);
                    Assert.Equal(draw == 1, level.storm);
                    Assert.Equal(draw == 2, level.desert);
                }

                // Falling back to the first threshold stops the desert.
                GlobalSettings.currentLevel.totalCo2perLevel = Settings.co2WarnLevel[0];
                // After the loop, currentLevel is the draw-2 level, the one whose desert is
                // running.
                Run(GlobalSettings.currentLevel, 100);
                Assert.False(GlobalSettings.currentLevel.desert);
            }
            finally
            {
                GlobalSettings.random = random;
            }
        }

        [Fact]
        public void TheLevelEndsOnBankruptcyOnNoPopulationAndOnTime()
        {
            Level level = StartLevel(1);
            // This balance ends the level in the next frame.
            level.currentMoney = -5001;
            Run(level, 100);
            Assert.True(level.IsGameOver && level.gameOverByZeroMoney);

            level = StartLevel(1);
            foreach (Field field in level.currentFields)
            {
                field.currentPopulation = 0;
            }
            // With nobody left, 3000 ms do not yet end the level, but the two frames after them
            // do.
            Run(level, 3000);
            Assert.False(level.IsGameOver);
            Run(level, 200);
            Assert.True(level.IsGameOver && level.gameOverByZeroPopulation);

            level = StartLevel(1);
            level.elapsedGameTime = TimeSpan.FromSeconds(Settings.allLevelSettings[1].timeLimit - 2);
            Run(level, 100);
            Assert.False(level.IsGameOver);
            Run(level, 1000);
            Assert.True(level.IsGameOver && level.gameOverByTimelimit);
            // Only the time-limit reason is set, so the reasons do not overlap.
            Assert.False(level.gameOverByZeroMoney || level.gameOverByZeroPopulation);
        }
    }
}
