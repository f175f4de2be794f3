// Stand-in for the XNA Framework 3.1: an XACT sound bank. Nothing is read; any cue name answers.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Hands out silent cues by name.
    /// </summary>
    public class SoundBank : IDisposable
    {
        private bool isDisposed;

        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
