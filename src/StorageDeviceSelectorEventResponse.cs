using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Centroid
{
    /// <summary>
    /// Determines the behavior of the StorageDeviceSelector method
    /// when a device has already been selected.
    /// </summary>
    public enum StorageDeviceSelectorEventResponse
    {
        /// <summary>
        /// Do not display the storage device prompt.
        /// </summary>
        None,

        /// <summary>
        /// Display the storage device prompt.
        /// </summary>
        Prompt,

        /// <summary>
        /// Display the storage device prompt and force the
        /// user to pick a new device.
        /// </summary>
        Force
    }
}
