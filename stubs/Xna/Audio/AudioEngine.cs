// Stand-in for the XNA Framework 3.1: the XACT audio engine. Silent.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Audio engine made from an XACT settings file. Nothing is read or heard; the categories
    /// keep their volume and paused state here.
    /// </summary>
    public class AudioEngine : IDisposable
    {
        internal Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
        internal Dictionary<string, bool> categoryPaused = new Dictionary<string, bool>();
        private bool isDisposed;

        public AudioEngine(string settingsFile)
        {
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory(this, name);
        }

        public void Update()
        {
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
