// Stand-in for the XNA Framework 3.1: a song. The content manager hands back a named placeholder.
using System;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// A song known by name only; nothing is heard.
    /// </summary>
    public sealed class Song : IDisposable
    {
        private string name;
        private bool isDisposed;

        internal Song(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
