/*
 * Event payload carrying a single StorageDeviceSelectorEventResponse value, exposed read-write
 * through EventResponse.
 */
using System;

namespace Centroid
{
    public class StorageDeviceEventArgs : EventArgs
    {
        private StorageDeviceSelectorEventResponse eventResponse;

        public StorageDeviceSelectorEventResponse EventResponse
        {
            get { return eventResponse; }
            set { eventResponse = value; }
        }
    }
}
