// Stand-in for XNA's storage (Microsoft.Xna.Framework.Storage), which MonoGame does not have:
// one local device whose containers are folders under CENTROID_SAVE_DIR, or else under
// LocalApplicationData/Centroid.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        static readonly StorageDevice local = new StorageDevice();

        /// <summary>For tests: makes the next selector return no device, as if cancelled.</summary>
        public static bool CancelNextSelector;

        StorageDevice() { }

        public bool IsConnected { get { return true; } }

        /// <summary>
        /// Unlike XNA, which shows a device selector and finishes later, this completes at once and
        /// runs the callback before returning, giving the one local device, or null once when
        /// CancelNextSelector is set.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            StorageDevice device = CancelNextSelector ? null : local;
            CancelNextSelector = false;
            return Done(device, callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string root = Environment.GetEnvironmentVariable("CENTROID_SAVE_DIR") ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Centroid");
            return Done(new StorageContainer(Path.Combine(root, displayName)), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }

        static IAsyncResult Done<T>(T value, AsyncCallback callback, object state)
        {
            TaskCompletionSource<T> done = new TaskCompletionSource<T>(state);
            done.SetResult(value);
            if (callback != null) callback(done.Task);
            return done.Task;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public bool FileExists(string file) { return File.Exists(Path.Combine(folder, file)); }

        public Stream OpenFile(string file, FileMode mode) { return File.Open(Path.Combine(folder, file), mode); }

        public Stream CreateFile(string file) { return File.Create(Path.Combine(folder, file)); }

        public void DeleteFile(string file) { File.Delete(Path.Combine(folder, file)); }

        public void Dispose() { }
    }
}
