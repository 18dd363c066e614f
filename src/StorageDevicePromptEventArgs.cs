/*
 * Event payload carrying one flag, PromptForDevice, that handlers can read or set.
 */
using System;

namespace Centroid
{
    public class StorageDevicePromptEventArgs : EventArgs
    {
        private bool promptForDevice;

        public bool PromptForDevice
        {
            get { return promptForDevice; }
            set { promptForDevice = value; }
        }
    }
}
