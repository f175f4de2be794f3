/*
 * Tests InputState against scripted input. Each test enqueues text lines into the static
 * InputQueue. NextFrame then ticks a bare Game, which advances the queue by one frame, and calls
 * InputState.Update to sample that frame. The assertions check that a button, trigger, stick
 * direction or key counts only in the frame it goes down, and which player answers when none is
 * given. The queue is cleared when each test starts and ends so that leftover entries cannot leak
 * into the next test.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Megalopolis.Tests
{
    /// <summary>
    /// The new-press rules of InputState: a press counts in the frame the button goes down.
    /// </summary>
    public class InputStateTests : IDisposable
    {
        // A bare game moves the input queue on one frame per tick.
        Game frames = new Game();
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with a fresh InputState
        /// that has no earlier frame remembered.
        /// </summary>
        InputState input = new InputState();

        public InputStateTests()
        {
            InputQueue.Clear();
        }

        public void Dispose()
        {
            frames.Dispose();
            InputQueue.Clear();
        }

        void NextFrame()
        {
            // The tick must come before Update, so that Update samples the frame the queue has
            // just moved to and compares it with the frame before.
            frames.Tick();
            input.Update();
        }

        [Fact]
        public void AHeldTriggerCountsOnlyInTheFrameItIsPulled()
        {
            // The trigger stays held across the three frames checked below, so only the first sees
            // it newly pulled.
            InputQueue.Enqueue("LeftTrigger 3");

            NextFrame();
            Assert.True(input.LeftTrigger(PlayerIndex.One));
            NextFrame();
            Assert.False(input.LeftTrigger(PlayerIndex.One));
            NextFrame();
            Assert.False(input.LeftTrigger(PlayerIndex.One));
        }

        [Fact]
        public void APressAfterAReleaseCountsAgain()
        {
            InputQueue.Enqueue("A");
            InputQueue.Enqueue("B");
            // The B frame releases A, so the A after it is down again after being up, which counts
            // as a new press.
            InputQueue.Enqueue("A");

            NextFrame();
            Assert.True(input.IsNewButtonPress(Buttons.A, PlayerIndex.One));
            NextFrame();
            Assert.False(input.IsNewButtonPress(Buttons.A, PlayerIndex.One));
            NextFrame();
            Assert.True(input.IsNewButtonPress(Buttons.A, PlayerIndex.One));
        }

        [Fact]
        public void WithoutAControllingPlayerThePadThatPressedAnswers()
        {
            InputQueue.Enqueue("Start");

            NextFrame();
            PlayerIndex player;
            // With a null controlling player, any pad may answer, and `player` reports the pad
            // that pressed, here pad One.
            Assert.True(input.IsMenuSelect(null, out player));
            Assert.Equal(PlayerIndex.One, player);
            Assert.True(input.IsPauseGame(null));
            // Naming pad Two restricts the check to that pad, and pad Two never pressed Start.
            Assert.False(input.IsMenuSelect(PlayerIndex.Two));
        }

        [Fact]
        public void MenuDirectionsComeFromTheDPadAndTheLeftStick()
        {
            InputQueue.Enqueue("DPadDown");
            // The stick holds down for two frames: the second frame sees the d-pad released and
            // the stick pushed, and the third frame still holds it, so nothing is new.
            InputQueue.Enqueue("LeftThumbstickDown 2");
            InputQueue.Enqueue("LeftThumbstickLeft");

            NextFrame();
            Assert.True(input.IsMenuDown(PlayerIndex.One));
            // The stick pushed while the d-pad lets go is a new press.
            NextFrame();
            Assert.True(input.IsMenuDown(PlayerIndex.One));
            NextFrame();
            Assert.False(input.IsMenuDown(PlayerIndex.One));
            NextFrame();
            Assert.True(input.IsMenuLeft(null));
            Assert.False(input.IsMenuRight(null));
        }

        [Fact]
        public void BackCancelsAndPausesButDoesNotSelect()
        {
            InputQueue.Enqueue("Back");

            NextFrame();
            PlayerIndex player;
            Assert.True(input.IsMenuCancel(null, out player));
            Assert.True(input.IsPauseGame(PlayerIndex.One));
            // Back satisfies cancel and pause, and the test pins down that it never doubles as
            // select.
            Assert.False(input.IsMenuSelect(PlayerIndex.One));
        }

        [Fact]
        public void ADebugKeyCountsOnlyInTheFrameItGoesDown()
        {
            // F1 is held for two frames; only the first reports the forest fire, and no other
            // disaster key fires.
            InputQueue.Enqueue("F1 2");

            NextFrame();
            Assert.True(input.NaturalDesasterForestFire);
            Assert.False(input.NaturalDesasterDesert);
            NextFrame();
            Assert.False(input.NaturalDesasterForestFire);
        }
    }
}
