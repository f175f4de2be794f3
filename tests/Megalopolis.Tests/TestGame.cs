using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

// The game keeps its state in static fields, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Megalopolis.Tests
{
    /// <summary>
    /// Starts the game as Program does and drives it frame by frame through the stand-in's input queue.
    /// </summary>
    public class TestGame : IDisposable
    {
        public readonly global::Megalopolis.Megalopolis Game;

        // The last frame of the game before, which this game's text must not be taken from.
        readonly string[] frameBefore;

        public TestGame()
        {
            InputQueue.Clear();
            TextOutput.Echo = false;
            Guide.SimulateTrialMode = true;
            StorageDevice.SaveRoot = Path.Combine(Path.GetTempPath(), "MegalopolisTests", Guid.NewGuid().ToString("N"));
            // Each game loads the level data again, and Convert adds every level name anew.
            GlobalSettings.levelNames.Clear();
            // XboxManger keeps a container left open by the game before, in that game's save folder.
            typeof(XboxManger).GetField("container", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // What the game before left behind when it was disposed in the middle of play: a pending
            // save (of that game's settings), a paused level and a tutorial text.
            GlobalSettings.playerIndexChoosen = false;
            GlobalSettings.SaveSettingsRequested = false;
            GlobalSettings.SaveHighscoreRequested = false;
            GlobalSettings.gameIsPaused = false;
            GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text01;
            frameBefore = TextOutput.LastFrame;
            Game = new global::Megalopolis.Megalopolis();
        }

        /// <summary>The game's screen manager.</summary>
        public ScreenManager Manager
        {
            get
            {
                foreach (IGameComponent component in Game.Components)
                {
                    if (component is ScreenManager)
                        return (ScreenManager)component;
                }
                return null;
            }
        }

        /// <summary>The strings drawn in the last frame, one a line.</summary>
        public string Text
        {
            get
            {
                string[] frame = TextOutput.LastFrame;
                if (frame == null || frame == frameBefore)
                {
                    return "";
                }
                return string.Join("\n", frame);
            }
        }

        public void Tick(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Game.Tick();
            }
        }

        /// <summary>Queues a one-frame input line, e.g. "A" or "DPadDown", and runs that frame and the next.</summary>
        public void Press(string line)
        {
            InputQueue.Enqueue(line);
            Tick(2);
        }

        /// <summary>Ticks until the condition holds; false when it still fails after the given frames.</summary>
        public bool TickUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Game.Tick();
            }
            return condition();
        }

        /// <summary>Ticks until the drawn text holds the given string.</summary>
        public bool TickUntilText(string text, int maxFrames)
        {
            return TickUntil(delegate { return Text.Contains(text); }, maxFrames);
        }

        /// <summary>Starts the game and goes through the title prompt and the sign-in to the main menu.</summary>
        public void ToMainMenu()
        {
            Assert.True(TickUntilText("Press", 3000), Text);
            Press("A");
            Assert.True(TickUntilText("Quit Game", 3000), Text);
        }

        /// <summary>From the main menu: Help &amp; Options, until its entries show.</summary>
        public void ToHelpAndOptions()
        {
            ToMainMenu();
            Press("DPadDown");
            Press("DPadDown");
            Press("A");
            Assert.True(TickUntilText("How to Play", 300), Text);
        }

        /// <summary>From the main menu: Play, then the game mode entry, until the level list shows.</summary>
        public void ToLevelList(bool isFreeMode)
        {
            ToMainMenu();
            Press("A");
            Assert.True(TickUntilText("Play Tutorial", 600), Text);
            if (isFreeMode)
            {
                Press("DPadDown");
            }
            Press("A");
            Assert.True(TickUntilText(isFreeMode ? "Select a level (in Free Mode)" : "Select a level (in Story Mode)", 600), Text);
        }

        /// <summary>On the level list: chooses the level's entry and waits until it plays.</summary>
        public void PlayLevel(int levelID)
        {
            for (int i = 1; i < levelID; i++)
            {
                Press("DPadDown");
            }
            Press("A");
            Assert.True(TickUntil(delegate { return GlobalSettings.currentLevel != null && GlobalSettings.currentLevel.levelID == levelID && Text.Contains("09:5"); }, 3000), Text);
        }

        /// <summary>Signs the profile out and waits for the title prompt.</summary>
        public void SignOutToTitle()
        {
            InputQueue.Enqueue("SignOut");
            Assert.True(TickUntil(delegate { return Text.Contains("to start") && !Text.Contains("Quit Game"); }, 3000), Text);
        }

        public void Dispose()
        {
            Game.Dispose();
            InputQueue.Clear();
            Guide.SimulateTrialMode = true;
        }
    }
}
