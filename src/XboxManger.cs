/*
 * Wraps the XNA Guide and storage APIs for the game. A per-frame component drives the
 * storage-device selector, and static helpers read signed-in gamer data, open sign-in,
 * message-box, keyboard and Marketplace dialogs, and load or save XML-serialized objects. Update
 * moves the BeginShowStorageDeviceSelector and EndShowStorageDeviceSelector flags from request to
 * pending to done, and stores the chosen device in a static field that the storage helpers share.
 * Loads and saves open one static container, read or write a file with XmlSerializer, and set
 * checkStorageDevice when no device is ready so the next Update can re-prompt. Guide dialogs are
 * skipped while the Guide is visible, and exceptions from the Guide are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
namespace Megalopolis
{
    /// <summary>
    /// Device, container, async results and keyboard text are static, so all instances share them,
    /// while the selector flags belong to each instance; every constructor call overwrites the
    /// shared containerName.
    /// </summary>
    public class XboxManger : GameComponent
    {
        /// <summary>
        /// Base container name set by the constructor; the gamertag overloads append "_" and the
        /// gamertag to it.
        /// </summary>
        static string containerName;
        /// <summary>
        /// Setting this to true asks Update to open the selector on its next pass;
        /// RequestStorageDevice clears it only once the selector call has actually started.
        /// </summary>
        public bool BeginShowStorageDeviceSelector = true;
        /// <summary>
        /// Device from the last finished selection, or null before any choice, while a selection is
        /// pending, or when the selection returned none.
        /// </summary>
        static StorageDevice storageDevice;
        /// <summary>
        /// Container shared by every load and save; each place that disposes it also sets it to
        /// null.
        /// </summary>
        static StorageContainer container;
        /// <summary>
        /// Name the open container was opened with. A load or save for another name opens its own.
        /// </summary>
        static string containerOpenName;
        /// <summary>
        /// Pending selector call, polled by GetStorageDevice until it completes.
        /// </summary>
        static IAsyncResult storageResult;
        static IAsyncResult messageResult;
        /// <summary>
        /// Last keyboard request; ReturnTextFromKeyboard copies text only after this has completed.
        /// </summary>
        static IAsyncResult keyboardResult;

        /// <summary>
        /// True while a selector call is pending, which makes Update poll GetStorageDevice each
        /// frame.
        /// </summary>
        bool EndShowStorageDeviceSelector = false;
        /// <summary>
        /// Set by loads and saves that found no ready device, so that Update checks whether the
        /// device was disconnected.
        /// </summary>
        public static bool checkStorageDevice = false;

        /// <summary>
        /// Truncation limit used by GetTextMaxSize; the maxSize overload overwrites it and the new
        /// value stays for later calls.
        /// </summary>
        static int maximumTextLengthFromKeyboard = 16;


        /// <summary>
        /// Last non-null keyboard result, kept across requests.
        /// </summary>
        static string keyboardText;

        public XboxManger(Game game, string containerName):
            base (game)
        {
            XboxManger.containerName = containerName;
        }

        public override void Update(GameTime gameTime)
        {
            // No storage work happens until a player index has been chosen.
            if (GlobalSettings.playerIndexChoosen == true)
            {
                if (BeginShowStorageDeviceSelector == true)
                    RequestStorageDevice(GlobalSettings.PlayerIndex);

                // While the selector is still pending this assigns null each frame; when it
                // completes, it assigns the returned device.
                if (EndShowStorageDeviceSelector == true)
                    storageDevice = GetStorageDevice();

                // A finished selection that left no device re-arms the selector, so the player is
                // prompted again on the next frame.
                if (storageDevice == null && BeginShowStorageDeviceSelector == false && EndShowStorageDeviceSelector == false)
                    BeginShowStorageDeviceSelector = true;

                // Example: a save found no ready device and set checkStorageDevice, the device
                // object exists but IsConnected is false, so the selector is re-armed and the flag
                // stays set; in every other case the flag is cleared.
                if (checkStorageDevice == true && storageDevice != null && !storageDevice.IsConnected)
                {
                    BeginShowStorageDeviceSelector = true;
                    return;
                }
                else
                    checkStorageDevice = false;

            }
        }

        public static bool IsPlayerIndexSignedIn(PlayerIndex playerIndex)
        {
            // When no gamer is signed in, the short-circuit returns false without reading the
            // indexer.
            if (Gamer.SignedInGamers.Count != 0 && Gamer.SignedInGamers[playerIndex] != null)
                return true;
            else
                return false;
        }

        public static bool IsPlayerIndexLIVECapable(PlayerIndex playerIndex)
        {
            if (IsPlayerIndexSignedIn(playerIndex) && Gamer.SignedInGamers[playerIndex].IsSignedInToLive)
                return true;
            else
                return false;
        }

        /// <summary>
        /// An index with no signed-in gamer yields "Guest".
        /// </summary>
        public static string GetGamerTag(PlayerIndex playerIndex)
        {
            if (IsPlayerIndexSignedIn(playerIndex))
                return Gamer.SignedInGamers[playerIndex].Gamertag;
            else
                return "Guest";
        }

        /// <summary>
        /// Returns null when the index is not signed in, so callers must handle a missing picture.
        /// </summary>
        public static Texture2D GetGamerPicture(PlayerIndex playerIndex)
        {
            if (IsPlayerIndexSignedIn(playerIndex))
                return Gamer.SignedInGamers[playerIndex].GetProfile().GamerPicture;
            else
                return null;
        }

        /// <summary>
        /// Does nothing while the Guide is already visible; exceptions from ShowSignIn are dropped.
        /// </summary>
        public static void ShowSignInDialog(int numberOfPanes, bool XboxLiveProfilesOnly)
        {
            if (!Guide.IsVisible)
            {
                try
                {
                    Guide.ShowSignIn(numberOfPanes, XboxLiveProfilesOnly);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The async result is kept in messageResult for CloseMessageBox, and the pressed button is
        /// never handed back to the caller; nothing is shown if the Guide is already visible.
        /// </summary>
        public static void ShowMessageBox(PlayerIndex playerIndex, string title, string description,
            MessageBoxIcon icon, int focusButton, params string[] buttonNames)
        {
            IEnumerable<string> buttonlist = buttonNames;

            if (!Guide.IsVisible)
            {
                try
                {
                    messageResult = Guide.BeginShowMessageBox(playerIndex, title, description, buttonlist, focusButton, icon, CloseMessageBox, null);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Callback for BeginShowMessageBox; it ends the call stored in messageResult rather than
        /// the result passed in, and discards the chosen button.
        /// </summary>
        public static void CloseMessageBox(IAsyncResult result)
        {
            if (messageResult.IsCompleted)
            {
                try
                {
                    Guide.EndShowMessageBox(messageResult);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Starts the keyboard with no length limit; GetText stores the result when it finishes.
        /// </summary>
        public static void ShowXboxKeyboard(PlayerIndex playerIndex, string title, string description, string defaultText)
        {
            if (!Guide.IsVisible)
            {
                try
                {
                    keyboardResult = Guide.BeginShowKeyboardInput(playerIndex, title, description, defaultText, GetText, null);
                }
                catch (Exception)
                {
                }
            }
        }

        public static void ShowXboxKeyboard(PlayerIndex playerIndex, string title, string description, string defaultText, int maxSize)
        {
            // The limit is stored even when the Guide is visible and no keyboard is shown.
            maximumTextLengthFromKeyboard = maxSize;

            if (!Guide.IsVisible)
            {
                try
                {
                    keyboardResult = Guide.BeginShowKeyboardInput(playerIndex, title, description, defaultText, GetTextMaxSize, null);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Leaves text untouched until a keyboard request exists and has completed; after that it
        /// copies keyboardText, which still holds an earlier entry if the latest request returned
        /// null.
        /// </summary>
        public static void ReturnTextFromKeyboard(ref string text)
        {
            if (keyboardResult != null && keyboardResult.IsCompleted)
            {
                text = keyboardText;
            }
        }

        /// <summary>
        /// A null result leaves keyboardText as it was, and any exception is dropped.
        /// </summary>
        private static void GetText(IAsyncResult result)
        {
            try
            {
                string returnValue = Guide.EndShowKeyboardInput(result);

                if (returnValue != null)
                {
                    keyboardText = returnValue;
                }
            }
            catch (Exception)
            {
            }
        }

        private static void GetTextMaxSize(IAsyncResult result)
        {
            try
            {
                string returnValue = Guide.EndShowKeyboardInput(result);

                if (returnValue != null)
                {
                    // Example: with a limit of 16 and a 20-character entry, Remove(16, 4) keeps
                    // the first 16 characters.
                    if (returnValue.Length > maximumTextLengthFromKeyboard)
                        returnValue = returnValue.Remove(maximumTextLengthFromKeyboard, returnValue.Length - maximumTextLengthFromKeyboard);

                    keyboardText = returnValue;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Casts the integer to PlayerIndex and forwards to the other overload.
        /// </summary>
        public static void ShowMarketPlace(int playerIndex)
        {
            ShowMarketPlace((PlayerIndex)playerIndex);
        }

        /// <summary>
        /// A player who is not signed in gets a one-pane sign-in dialog instead; a signed-in player
        /// without AllowPurchaseContent gets an error box; otherwise the Marketplace opens unless
        /// the Guide is already visible.
        /// </summary>
        public static void ShowMarketPlace(PlayerIndex playerIndex)
        {
            if (IsPlayerIndexSignedIn(playerIndex))
            {
                if (Gamer.SignedInGamers[playerIndex].Privileges.AllowPurchaseContent)
                {
                    if (!Guide.IsVisible)
                    {
                        try
                        {
                            Guide.ShowMarketplace(playerIndex);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    ShowMessageBox(playerIndex, "Purchase Error", "Your profile is not allowed to purchase this game.", MessageBoxIcon.Error, 0, "Accept");
                }
            }
            else
            {
                ShowSignInDialog(1, false);
            }
        }


        /// <summary>
        /// True only when a device was chosen and is still connected; every load and save except
        /// LoadSettingsFromGame checks this first.
        /// </summary>
        public static bool IsStorageDeviceReady()
        {
            return storageDevice != null && storageDevice.IsConnected;
        }

        /// <summary>
        /// Starts the selector for one player. The flags change only once the call has started, so
        /// if the Guide is visible or the call throws, Update tries again on the next frame.
        /// </summary>
        public void RequestStorageDevice(PlayerIndex playerIndex)
        {
            if (!Guide.IsVisible)
            {
                if (BeginShowStorageDeviceSelector == true)
                {
                    try
                    {
                        storageResult = Guide.BeginShowStorageDeviceSelector(playerIndex, null, null);

                        BeginShowStorageDeviceSelector = false;
                        EndShowStorageDeviceSelector = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Same as the other overload, but the selector is not tied to a player index.
        /// </summary>
        public void RequestStorageDevice()
        {
            if (!Guide.IsVisible)
            {
                if (BeginShowStorageDeviceSelector == true)
                {
                    try
                    {
                        storageResult = Guide.BeginShowStorageDeviceSelector(null, null);

                        BeginShowStorageDeviceSelector = false;
                        EndShowStorageDeviceSelector = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The DeviceChanged handler is removed before it is added on a completed selection, so
        /// after several selections one change still raises it once.
        /// </summary>
        public StorageDevice GetStorageDevice()
        {
            if (EndShowStorageDeviceSelector == true)
            {
                // storageResult was assigned in the same step that set
                // EndShowStorageDeviceSelector, so it is present here.
                if (storageResult.IsCompleted)
                {
                    EndShowStorageDeviceSelector = false;
                    StorageDevice.DeviceChanged -= new EventHandler<EventArgs>(StorageDevice_DeviceChanged);
                    StorageDevice.DeviceChanged += new EventHandler<EventArgs>(StorageDevice_DeviceChanged);
                    // May return null when the selection produced no device; Update then re-arms
                    // the selector.
                    return Guide.EndShowStorageDeviceSelector(storageResult);
                }
            }

            return null;
        }

        /// <summary>
        /// Runs on any device change; only when the device is no longer ready does it warn the
        /// player and re-arm the selector for the next Update.
        /// </summary>
        void StorageDevice_DeviceChanged(object sender, EventArgs e)
        {
            if (IsStorageDeviceReady() == false)
            {
                ShowMessageBox(GlobalSettings.PlayerIndex, "Memory Unit disconnected", "Please reinsert Memory Unit or press Accept to use Hard Drive.", MessageBoxIcon.Error, 0, "Accept");
                BeginShowStorageDeviceSelector = true;
            }
        }

        /// <summary>
        /// Reads filename from the base container and deserializes it into objectData; objectData
        /// is left unchanged on every false return.
        /// </summary>
        public static bool LoadDataFromProfile<T>(ref T objectData, string filename)
        {
            if (IsStorageDeviceReady())
            {
                // The container is opened lazily and shared through a static field, so every load
                // and save of the same container name uses the same one until it is disposed.
                if (container == null || container.IsDisposed || containerOpenName != containerName)
                {
                    try
                    {
                        container = storageDevice.OpenContainer(containerName);
                        containerOpenName = containerName;
                    }
                    catch (Exception)
                    {
                        // A failed open returns false without setting checkStorageDevice.
                        return false;
                    }
                }

                if (container != null && !container.IsDisposed)
                {
                    string fp = Path.Combine(container.Path, filename);
                    long fileLength = 0;
                    FileStream fi;

                    try
                    {
                        // Only FileNotFoundException is caught here, so other errors from
                        // File.Open reach the caller; on a missing file the container stays open
                        // and the next call with the same name reuses it.
                        fi = File.Open(fp, FileMode.Open, FileAccess.Read);
                        fileLength = fi.Length;
                    }
                    catch (FileNotFoundException)
                    {
                        return false;
                    }

                    // An empty file counts as no data: the stream is closed, the container
                    // disposed and false returned.
                    if (fileLength > 0)
                    {
                        try
                        {
                            XmlSerializer x = new XmlSerializer(typeof(T));

                            objectData = (T)x.Deserialize(fi);

                            fi.Close();
                            return true;
                        }
                        catch (Exception)
                        {
                            fi.Close();
                            return false;
                        }
                        finally
                        {
                            // Runs after either return above, so the container is disposed and
                            // cleared after every read of a non-empty file, and the call then
                            // sleeps 50 ms.
                            container.Dispose();
                            container = null;
                            Thread.Sleep(50);
                        }
                    }
                    else
                    {
                        fi.Close();
                        container.Dispose();
                        container = null;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Tells the next Update to check whether the device was disconnected.
                checkStorageDevice = true;
                return false;
            }
        }


        /// <summary>
        /// Per-gamer variant using the container named containerName + "_" + gamertag, e.g.
        /// "Save_Guest" for base name "Save" and the guest tag. It never disposes the container, so
        /// the container stays open and the next call with the same name reuses it.
        /// </summary>
        public static bool LoadDataFromProfile<T>(ref T objectData, string filename, string gamertag)
        {
            if (IsStorageDeviceReady())
            {
                if (container == null || container.IsDisposed || containerOpenName != containerName + "_" + gamertag)
                {
                    try
                    {
                        container = storageDevice.OpenContainer(containerName + "_" + gamertag);
                        containerOpenName = containerName + "_" + gamertag;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }

                if (container != null && !container.IsDisposed)
                {
                    string fp = Path.Combine(container.Path, filename);
                    long fileLength = 0;
                    FileStream fi;

                    try
                    {
                        fi = File.Open(fp, FileMode.Open, FileAccess.Read);
                        fileLength = fi.Length;
                    }
                    catch (FileNotFoundException)
                    {
                        return false;
                    }

                    if (fileLength > 0)
                    {
                        try
                        {
                            XmlSerializer x = new XmlSerializer(typeof(T));

                            objectData = (T)x.Deserialize(fi);

                            fi.Close();
                            return true;
                        }
                        catch (Exception e)
                        {
                            // Deserialization errors are written to the console before false is
                            // returned.
                            Console.WriteLine(e.ToString());
                            fi.Close();
                            return false;
                        }
                    }
                    else
                    {
                        fi.Close();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                checkStorageDevice = true;
                return false;
            }
        }


        /// <summary>
        /// Opens the base container as the other loads do, but reads the file from the title
        /// location rather than from the container path.
        /// </summary>
        public static bool LoadDataFromDevice<T>(ref T objectData, string path, string filename)
        {
            if (IsStorageDeviceReady())
            {
                if (container == null || container.IsDisposed || containerOpenName != containerName)
                {
                    try
                    {
                        container = storageDevice.OpenContainer(containerName);
                        containerOpenName = containerName;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }

                if (container != null && !container.IsDisposed)
                {
                    // path is joined to TitleLocation by plain concatenation, not Path.Combine,
                    // and its backslashes become the platform separator, e.g. "\Data\Levels"
                    // becomes "/Data/Levels" where the separator is '/'.
                    string fp = Path.Combine(StorageContainer.TitleLocation + path.Replace('\\', Path.DirectorySeparatorChar), filename);
                    long fileLength;
                    FileStream fi;

                    try
                    {
                        // Any exception while opening returns false.
                        fi = File.Open(fp, FileMode.OpenOrCreate, FileAccess.Read);
                        fileLength = fi.Length;
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    if (fileLength > 0)
                    {
                        try
                        {
                            XmlSerializer x = new XmlSerializer(typeof(T));

                            objectData = (T)x.Deserialize(fi);

                            fi.Close();
                            return true;
                        }
                        catch (Exception)
                        {
                            fi.Close();
                            return false;
                        }
                    }
                    else
                    {
                        fi.Close();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                checkStorageDevice = true;
                return false;
            }
        }

        /// <summary>
        /// Same read as LoadDataFromDevice but without any device or container check, so it can run
        /// before a storage device is chosen.
        /// </summary>
        public static bool LoadSettingsFromGame<T>(ref T objectData, string path, string filename)
        {
            string fp = Path.Combine(StorageContainer.TitleLocation + path.Replace('\\', Path.DirectorySeparatorChar), filename);
            long fileLength;
            FileStream fi;

            try
            {
                fi = File.Open(fp, FileMode.OpenOrCreate, FileAccess.Read);
                fileLength = fi.Length;
            }
            catch (Exception)
            {
                return false;
            }

            if (fileLength > 0)
            {
                try
                {
                    XmlSerializer x = new XmlSerializer(typeof(T));

                    objectData = (T)x.Deserialize(fi);

                    fi.Close();
                    return true;
                }
                catch (Exception)
                {
                    fi.Close();
                    return false;
                }
            }
            else
            {
                fi.Close();
                return false;
            }
        }

        /// <summary>
        /// Serializes objectData to filename in the base container; FileMode.Create replaces any
        /// existing file of that name.
        /// </summary>
        public static void SaveDataToDevice<T>(ref T objectData, string filename)
        {
            if (IsStorageDeviceReady())
            {
                if (container == null || container.IsDisposed || containerOpenName != containerName)
                {
                    try
                    {
                        container = storageDevice.OpenContainer(containerName);
                        containerOpenName = containerName;
                    }
                    catch (Exception)
                    {
                        // If the container cannot be opened, the save is dropped with no message
                        // and checkStorageDevice is not set.
                        return;
                    }
                }

                if (container != null && !container.IsDisposed)
                {
                    string fp = Path.Combine(container.Path, filename);
                    FileStream fi = null;

                    try
                    {
                        fi = File.Open(fp, FileMode.Create);
                        XmlSerializer x = new XmlSerializer(typeof(T));

                        x.Serialize(fi, objectData);
                    }
                    catch (Exception)
                    {
                        // Any failure while opening or serializing shows a Write Error box instead
                        // of throwing.
                        ShowMessageBox(GlobalSettings.PlayerIndex, "Write Error", "Error writing data. Maybe a Memory Unit was disconnected", MessageBoxIcon.Error, 0, "OK");
                    }
                    finally
                    {
                        if (fi != null)
                            fi.Close();
                    }
                    // The container is disposed and cleared after every save attempt, so the next
                    // load or save opens it again.
                    container.Dispose();
                    container = null;
                }
            }
            else
                checkStorageDevice = true;
        }

        /// <summary>
        /// Per-gamer save into containerName + "_" + gamerTag. Like the base save it disposes the
        /// container afterwards, which also closes a container the per-gamer load left open under
        /// the same name.
        /// </summary>
        public static void SaveDataToDevice<T>(ref T objectData, string filename, string gamerTag)
        {
            if (IsStorageDeviceReady())
            {
                if (container == null || container.IsDisposed || containerOpenName != containerName + "_" + gamerTag)
                {
                    try
                    {
                        container = storageDevice.OpenContainer(containerName + "_" + gamerTag);
                        containerOpenName = containerName + "_" + gamerTag;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }

                if (container != null && !container.IsDisposed)
                {
                    string fp = Path.Combine(container.Path, filename);
                    FileStream fi = null;

                    try
                    {
                        fi = File.Open(fp, FileMode.Create);
                        XmlSerializer x = new XmlSerializer(typeof(T));

                        x.Serialize(fi, objectData);
                    }
                    catch (Exception)
                    {
                        ShowMessageBox(GlobalSettings.PlayerIndex, "Write Error", "Error writing data. Maybe a Memory Unit was disconnected", MessageBoxIcon.Error, 0, "OK");
                    }
                    finally
                    {
                        if (fi != null)
                            fi.Close();
                    }
                    container.Dispose();
                    container = null;
                }
            }
            else
                checkStorageDevice = true;
        }
    }
}
