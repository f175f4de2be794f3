// Stand-in for the XNA Framework 3.1: the one storage device, a folder on disk.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The storage device: always connected; its containers are folders under SaveRoot.
    /// </summary>
    public sealed class StorageDevice
    {
        /// <summary>
        /// Folder that holds the containers. Tests point it at a temporary folder.
        /// </summary>
        public static string SaveRoot = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Megalopolis");

        private static StorageDevice theDevice = new StorageDevice();

        /// <summary>
        /// Raised when a device is plugged in or pulled. The one device never changes.
        /// </summary>
        public static event EventHandler<EventArgs> DeviceChanged;

        private StorageDevice()
        {
        }

        internal static StorageDevice TheDevice
        {
            get { return theDevice; }
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Opens the container folder <SaveRoot>/<titleName>, creating it if needed.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string path = Path.Combine(SaveRoot, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(this, titleName, path);
        }
    }
}
