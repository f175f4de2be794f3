using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Megalopolis.Tests
{
    /// <summary>
    /// Story and free mode: Play > Story Mode / Free Mode lists the levels on SelectLevelScreen, a
    /// chosen level plays, the pause menu shows its story on BriefingScreen, and a level that runs
    /// out of time ends on the highscore screen.
    /// </summary>
    public class LevelPlayTests
    {
        [Fact]
        public void FreeModeListsTheLevelsWithOnlyTheTrialsOpenAndPlaysOne()
        {
            using (TestGame game = new TestGame())
            {
                game.ToLevelList(true);

                for (int levelID = 1; levelID < Settings.numberOfLevels; levelID++)
                {
                    string entry = Settings.allLevelSettings[levelID].levelName;
                    Assert.Contains(GlobalSettings.levelAvailableInTrialMode[levelID] ? entry + "\n" : entry + " (locked)", game.Text + "\n");
                }

                game.PlayLevel(2);
                Assert.True(GlobalSettings.isFreeMode);
                Assert.Equal(2, GlobalSettings.CurrentLevelID);

                // A fading rumble stopped early, once the level runs, sets the pad's motors to rest.
                game.Tick(1);
                RumbleCue cue = Rumble.StartRumble(1000f, 0.5f, 0.5f, true);
                cue.Stop();
                game.Tick(1);
                Assert.True(cue.rumbleTimeCounter < 1000f);
                Assert.Equal(0f, cue.leftMotor * cue.rumbleRatio);
            }
        }

        [Fact]
        public void StoryModeLevelPlaysAndShowsItsStoryFromThePauseMenu()
        {
            using (TestGame game = new TestGame())
            {
                Guide.SimulateTrialMode = false;
                game.ToLevelList(false);
                Assert.DoesNotContain(Settings.allLevelSettings[1].levelName + " (locked)", game.Text);
                Assert.Contains(Settings.allLevelSettings[2].levelName + " (locked)", game.Text);

                game.PlayLevel(1);
                Assert.False(GlobalSettings.isFreeMode);

                game.Press("Start");
                Assert.True(game.TickUntilText("Show Story Text", 300), game.Text);
                game.Press("DPadDown");
                game.Press("DPadDown");
                game.Press("A");
                string briefing = Settings.allLevelSettings[1].briefing[0].Split('\n')[0];
                Assert.True(game.TickUntilText(briefing, 300), game.Text);

                game.Press("B");
                Assert.True(game.TickUntil(delegate { return !game.Text.Contains(briefing) && game.Text.Contains("Show Story Text"); }, 300), game.Text);
            }
        }

        [Fact]
        public void TheRadialMenuShowsTheHousesCostAgainAfterTheBulldozer()
        {
            using (TestGame game = new TestGame())
            {
                Guide.SimulateTrialMode = false;
                game.ToLevelList(false);
                game.PlayLevel(1);
                string cost = "-" + GlobalSettings.currentLevel.settings.buildingSettings[(int)Settings.BuildingEnumerator.House, 9];

                // The right stick held on an icon and let go selects it: the house, the bulldozer,
                // the house again.
                foreach (string stick in new string[] { "-0.87,0.5", "0,-1", "-0.87,0.5" })
                {
                    InputQueue.Enqueue("RightThumbstick=" + stick + " 20");
                    game.Tick(22);
                }
                Assert.Equal(cost, GlobalSettings.CursorBuildCostsString);
            }
        }

        [Fact]
        public void LevelOutOfTimeTakesANameForTheHighscoreAndUnlocksTheNextLevel()
        {
            using (TestGame game = new TestGame())
            {
                Guide.SimulateTrialMode = false;
                game.ToLevelList(false);
                game.PlayLevel(1);

                // The level's clock is set to its last two seconds, with money enough to beat the
                // lowest score of the table.
                GlobalSettings.currentLevel.currentMoney = 1000000;
                // The rows of level 1 each with its own gamer tag, which moves down with its row.
                for (int i = 10; i < 20; i++)
                    GlobalSettings.HighScoresData.GamerTag[i] = "Tag" + i;
                GlobalSettings.currentLevel.elapsedGameTime = TimeSpan.FromSeconds(Settings.allLevelSettings[1].timeLimit - 2);
                Assert.True(game.TickUntilText("Your Score:", 3000), game.Text);
                Assert.True(GlobalSettings.currentLevel.gameOverByTimelimit);

                // Y opens the keyboard, which takes the next line as the typed name.
                game.Press("Y");
                InputQueue.Enqueue("Tester");
                game.Tick(2);
                game.Press("A");
                Assert.True(game.TickUntilText("Tester", 300), game.Text);
                Assert.Equal(GlobalSettings.PlayerScore, GlobalSettings.playerSettings.playerScoresStoryMode[1]);
                Assert.True(GlobalSettings.playerSettings.playerStoryModeLevelUnlocked[2]);
                int row = Array.IndexOf(GlobalSettings.HighScoresData.PlayerName, "Tester");
                Assert.InRange(row, 10, 18);
                Assert.Equal(GlobalSettings.PlayerName, GlobalSettings.HighScoresData.GamerTag[row]);
                Assert.Equal("Tag" + row, GlobalSettings.HighScoresData.GamerTag[row + 1]);

                // Back to the story mode's level list, with the next level open.
                game.Press("A");
                Assert.True(game.TickUntilText("Select a level (in Story Mode)", 3000), game.Text);
                Assert.DoesNotContain(Settings.allLevelSettings[2].levelName + " (locked)", game.Text);
            }
        }
    }
}
