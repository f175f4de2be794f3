/*
 * Drives the whole game through TestGame as a player would: each test builds a fresh game, queues
 * button lines, ticks frames and checks the text drawn in the last frame through TextOutput. The
 * tests cover start-up and sign-in, menu paths, the trial purchase screen, highscore paging,
 * volume settings, sign-out, saving and reloading in the full version, score counting, cue pausing
 * and the error screen. State lives in statics such as GlobalSettings, Guide, XboxManger,
 * InputQueue and TextOutput, which TestGame resets in its constructor, so each test starts from
 * the title.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Megalopolis.Tests
{
    /// <summary>
    /// Start-up, title, sign-in, the menus, sound and the error screen, driven as a player would.
    /// </summary>
    public class StartupTests
    {
        [Fact]
        public void StartUpShowsTheLoadingTextThenASignsInAndOpensTheMainMenu()
        {
            using (TestGame game = new TestGame())
            {
                // The loading text must show within 3000 frames; on failure the message is the
                // text drawn at that point.
                Assert.True(game.TickUntilText("presents", 3000), game.Text);
                // ToMainMenu waits for the "Press" prompt, presses A to sign in, then waits for
                // the "Quit Game" entry.
                game.ToMainMenu();

                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                // "Purchase Full Game" is listed because TestGame turns on simulated trial mode.
                foreach (string entry in new string[] { "Play", "Highscores", "Help & Options", "Purchase Full Game", "Quit Game" })
                    Assert.Contains(entry, game.Text);

                // The signed-in player's name and best score, a new profile's 0.
                Assert.Contains(Gamer.SignedInGamers[PlayerIndex.One].Gamertag, TextOutput.LastFrame);
                Assert.Contains("0", TextOutput.LastFrame);
            }
        }

        [Fact]
        public void BLeavesASubMenuForTheMainMenu()
        {
            using (TestGame game = new TestGame())
            {
                // From Play, two presses down reach Help & Options, and the wait for "How to Play"
                // shows its entries.
                game.ToHelpAndOptions();

                // Credits, the fourth entry, opens its screen; B closes it and B again leaves the sub menu.
                game.Press("DPadDown");
                game.Press("DPadDown");
                game.Press("DPadDown");
                game.Press("A");
                // "to Continue" is the prompt on the credits screen.
                Assert.True(game.TickUntilText("to Continue", 300), game.Text);
                game.Press("B");
                // The prompt is gone and the sub menu's Credits entry shows again.
                Assert.True(game.TickUntil(delegate { return !game.Text.Contains("to Continue") && game.Text.Contains("Credits"); }, 300), game.Text);

                game.Press("B");
                // Credits is gone and Quit Game shows, so the main menu is back.
                Assert.True(game.TickUntil(delegate { return !game.Text.Contains("Credits") && game.Text.Contains("Quit Game"); }, 300), game.Text);
            }
        }

        [Fact]
        public void QuitInTrialModeOpensThePurchaseScreen()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                // From Play, four presses down reach the fifth entry, Quit Game.
                for (int i = 0; i < 4; i++)
                    game.Press("DPadDown");
                game.Press("A");

                Assert.True(game.TickUntilText("to purchase", 300), game.Text);
                // Quitting leaves trial mode on.
                Assert.True(Guide.IsTrialMode);
            }
        }

        [Fact]
        public void HighscoresPageThroughTheLevelsWithTheShoulderButtons()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                // One press down from Play selects Highscores.
                game.Press("DPadDown");
                game.Press("A");
                Assert.True(game.TickUntilText("Highscore - ", 600), game.Text);
                // A fresh save folder holds no scores, so the table shows "empty" entries.
                Assert.True(game.TickUntilText("empty", 300), game.Text);
                string first = TitleLine(game.Text);

                // Press runs two frames; the extra tick makes sure the drawn frame shows the next
                // level's title.
                game.Press("RightShoulder");
                game.Tick(1);
                string second = TitleLine(game.Text);
                Assert.NotEqual(first, second);

                game.Press("LeftShoulder");
                game.Tick(1);
                // LeftShoulder pages back, so the title matches the first one again.
                Assert.Equal(first, TitleLine(game.Text));
            }
        }

        [Fact]
        public void SettingsChangeTheVolumesWithTheDPad()
        {
            using (TestGame game = new TestGame())
            {
                game.ToHelpAndOptions();
                // Two presses down inside Help & Options reach the settings entry.
                game.Press("DPadDown");
                game.Press("DPadDown");
                game.Press("A");
                // The volume is drawn as underscores with the level's digit at its place, here 3.
                Assert.True(game.TickUntilText("Music Volume: ___3__", 300), game.Text);

                game.Press("DPadRight");
                Assert.True(game.TickUntilText("Music Volume: ____4_", 60), game.Text);
                // Level 4 gives 0.8, so each level is worth 0.2 (level 1 gives 0.2, as checked
                // later in the save test); compared to three decimal places.
                Assert.Equal(0.8f, MediaPlayer.Volume, 3);

                game.Press("DPadDown");
                // Down moves to the SFX line, and left lowers its level from 3 to 2.
                game.Press("DPadLeft");
                Assert.True(game.TickUntilText("SFX Volume: __2___", 60), game.Text);
            }
        }

        [Fact]
        public void SignOutBringsBackTheTitlePrompt()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                // SignOutToTitle queues a "SignOut" line and waits for "to start" with no "Quit
                // Game" drawn.
                game.SignOutToTitle();

                Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);
            }
        }

        [Fact]
        public void FullVersionSavesSettingsAndHighscoresAndReadsThemBackOnTheNextSignIn()
        {
            using (TestGame game = new TestGame())
            {
                // With trial mode off, the game writes its files, which the waits below rely on.
                Guide.SimulateTrialMode = false;
                // SaveRoot is a new temp folder for each TestGame, so no file exists before this
                // test writes it.
                string folder = Path.Combine(StorageDevice.SaveRoot, "Megalopolis");
                string settingsFile = Path.Combine(folder, "PlayerSettings.xml");
                string highscoreFile = Path.Combine(folder, "Highscore.xml");
                // The file that loads and saves with the name "Other" use, as the check after the
                // second save confirms.
                string otherFile = Path.Combine(StorageDevice.SaveRoot, "Megalopolis_Other", "PlayerSettings.xml");

                // An empty settings file reads as none, and new settings are written over it.
                Directory.CreateDirectory(folder);
                File.WriteAllText(settingsFile, "");
                game.ToMainMenu();
                // Both files are written once the player signs in: the highscore file appears and
                // the empty settings file gets content.
                Assert.True(game.TickUntil(delegate { return File.Exists(highscoreFile) && new FileInfo(settingsFile).Length > 0; }, 300));
                game.Tick(10);

                // Another music volume and another name in the saved files, to be read back.
                Rewrite(settingsFile, "//playerMusicVolume", 0, "1");
                // The eleventh PlayerName string, index 10, becomes "Reader", which the highscore
                // table must show later.
                Rewrite(highscoreFile, "//PlayerName/string", 10, "Reader");

                // An empty file in another gamertag's container reads as none and is written over. Its
                // load leaves that container open, and the loads on the next sign-in read the game's own.
                Directory.CreateDirectory(Path.GetDirectoryName(otherFile));
                File.WriteAllText(otherFile, "");
                PlayerSettings other = null;
                // The empty file loads as none, so the call returns false.
                Assert.False(XboxManger.LoadDataFromProfile(ref other, "PlayerSettings.xml", "Other"));
                // Writes the game's current settings into the "Other" container.
                XboxManger.SaveDataToDevice(ref GlobalSettings.playerSettings, "PlayerSettings.xml", "Other");
                Assert.True(XboxManger.LoadDataFromProfile(ref other, "PlayerSettings.xml", "Other"));

                // A save whose container folder has gone fails without a crash; the next one opens it again.
                Directory.Delete(Path.GetDirectoryName(otherFile), true);
                // This save meets the deleted folder and must not throw.
                XboxManger.SaveDataToDevice(ref GlobalSettings.playerSettings, "PlayerSettings.xml", "Other");
                // The second save opens the container again and writes the file.
                XboxManger.SaveDataToDevice(ref GlobalSettings.playerSettings, "PlayerSettings.xml", "Other");
                Assert.True(File.Exists(otherFile));
                Assert.True(XboxManger.LoadDataFromProfile(ref other, "PlayerSettings.xml", "Other"));

                game.SignOutToTitle();
                // Signing in again makes the game load its own settings and highscores.
                game.Press("A");
                Assert.True(game.TickUntilText("Quit Game", 3000), game.Text);

                // The rewritten level 1 arrives as a music volume of 0.2.
                Assert.True(game.TickUntil(delegate { return Math.Abs(MediaPlayer.Volume - 0.2f) < 0.001f; }, 300));
                game.Press("DPadDown");
                // Opens Highscores, where the rewritten name must appear.
                game.Press("A");
                Assert.True(game.TickUntilText("Reader", 600), game.Text);
            }
        }

        [Fact]
        public void HighscoreCountsASmallMoneyFigureToItsValueAndTheCountingEnds()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                // Lets the start-up saves run before the score screen is added.
                game.Tick(10);

                // A story level ended by its time limit with 10 money; the score makes the table,
                // so the notice of the unlocked level follows the counting.
                Level level = new Level(1);
                level.totalPopulation = 40;
                level.currentMoney = 10;
                level.totalCo2perLevel = 0;
                level.gameOverByTimelimit = true;
                GlobalSettings.isFreeMode = false;
                // Level 2 is locked, so a score that makes the table unlocks it and the notice is
                // shown.
                GlobalSettings.playerSettings.playerStoryModeLevelUnlocked[2] = false;

                // The screen is pushed straight onto the manager for player One, without playing
                // the level.
                game.Manager.AddScreen(new HighscoreScreen(level), PlayerIndex.One);

                // A line reading exactly "= 10" shows that the money count stopped at its value.
                Assert.True(game.TickUntilText("\n= 10\n", 600), game.Text);
                Assert.True(game.TickUntilText("unlocked!", 600), game.Text);
            }
        }

        [Fact]
        public void ScoreScreenOfAPlayerWhoSignedOutShowsTheScore()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.SignOutToTitle();

                // Nobody is signed in, so the screen takes a random avatar.
                Level level = new Level(1);
                level.gameOverByTimelimit = true;
                game.Manager.AddScreen(new HighscoreScreen(level), PlayerIndex.One);
                Assert.True(game.TickUntilText("Your Score:", 600), game.Text);
            }
        }

        [Fact]
        public void PauseOfTheInGameCuesRunsAgainAndAgainAndLeavesTheMenuCuesAlone()
        {
            SoundSystem sound = new SoundSystem();
            // Cues from earlier tests are disposed first, so only the two cues below are involved.
            sound.DisposeAll2DCues();

            Cue ingame = sound.Play2DCue("jungle");
            SoundSystem.PauseAllIngameCues();
            Cue menu = sound.Play2DCue("radial_move");
            // A second pause after the menu cue starts must leave the paused in-game cue paused
            // and not touch the menu cue.
            SoundSystem.PauseAllIngameCues();

            Assert.True(ingame.IsPaused);
            Assert.False(menu.IsPaused);

            SoundSystem.ResumeAllIngameCues();
            Assert.False(ingame.IsPaused);
            // Resuming restarts the paused in-game cue.
            Assert.True(ingame.IsPlaying);
        }

        [Fact]
        public void ErrorScreenShowsTheExceptionUntilAButtonIsPressed()
        {
            Exception error;
            // Throwing and catching gives the exception a stack trace that includes this test
            // method's name, checked below.
            try
            {
                throw new InvalidOperationException("Something broke");
            }
            catch (Exception e)
            {
                error = e;
            }

            InputQueue.Clear();
            TextOutput.Echo = false;
            using (ShowDebugInformation screen = new ShowDebugInformation(error))
            {
                // One tick draws a frame of the error screen.
                screen.Tick();
                Assert.Contains("Something broke", string.Join("\n", TextOutput.LastFrame));
                Assert.Contains("ErrorScreenShowsTheExceptionUntilAButtonIsPressed", string.Join("\n", TextOutput.LastFrame));

                // Run returns once the program ends.
                InputQueue.Enqueue("A");
                // Run loops until the program ends, so it runs on its own thread and the test
                // waits up to 5 seconds.
                Thread runner = new Thread(screen.Run);
                runner.Start();
                bool ended = runner.Join(5000);
                if (!ended)
                {
                    // If Run has not returned, Exit ends it so the thread does not outlive the
                    // test; the assert below then fails.
                    screen.Exit();
                    runner.Join();
                }
                Assert.True(ended);
            }
        }

        /// <summary>
        /// The title line of the highscore table.
        /// </summary>
        static string TitleLine(string text)
        {
            // Returns the first line that starts with "Highscore - ", or null when no such line is
            // drawn.
            foreach (string line in text.Split('\n'))
            {
                if (line.StartsWith("Highscore - "))
                    return line;
            }
            return null;
        }

        /// <summary>
        /// Sets the text of the index-th element the path finds in the XML file.
        /// </summary>
        static void Rewrite(string file, string path, int index, string text)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            // SelectNodes takes an XPath; index picks one of its matches, counting from 0.
            document.SelectNodes(path)[index].InnerText = text;
            document.Save(file);
        }
    }
}
