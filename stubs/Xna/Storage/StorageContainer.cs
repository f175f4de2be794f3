// Stand-in for the XNA Framework 3.1: an opened save container, a real folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// A container folder opened on the storage device. Files are written straight to disk, so
    /// Dispose only marks it closed.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        private StorageDevice storageDevice;
        private string titleName;
        private string path;
        private bool isDisposed;

        internal StorageContainer(StorageDevice storageDevice, string titleName, string path)
        {
            this.storageDevice = storageDevice;
            this.titleName = titleName;
            this.path = path;
        }

        /// <summary>
        /// Folder that holds the game's binary, without a trailing separator.
        /// </summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar); }
        }

        public string Path
        {
            get { return path; }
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
