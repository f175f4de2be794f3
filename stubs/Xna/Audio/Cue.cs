// Stand-in for the XNA Framework 3.1: one playing XACT cue. Silent; it keeps its state.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// A cue plays until stopped (nothing ends by itself) and is disposed once stopped. Variables
    /// keep the values set on them.
    /// </summary>
    public class Cue : IDisposable
    {
        private string name;
        private bool isPlaying;
        private bool isPaused;
        private bool isStopped;
        private bool isDisposed;
        private Dictionary<string, float> variables = new Dictionary<string, float>();

        internal Cue(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsPlaying
        {
            get { return isPlaying; }
        }

        public bool IsPaused
        {
            get { return isPaused; }
        }

        public bool IsStopped
        {
            get { return isStopped; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            if (isPlaying)
                isPaused = true;
        }

        public void Resume()
        {
            isPaused = false;
        }

        public void Stop(AudioStopOptions options)
        {
            isPlaying = false;
            isPaused = false;
            isStopped = true;
            isDisposed = true;
        }

        public void SetVariable(string name, float value)
        {
            variables[name] = value;
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
