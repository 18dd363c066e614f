using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Centroid
{
    /// <summary>
    /// Prompts a player for a storage device and keeps the one chosen. A cancelled selector or a
    /// disconnected device raises an event; the handler's EventResponse says whether to prompt
    /// again (Prompt, Force) or not (None).
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        StorageDevice device;
        PlayerIndex playerToPrompt;

        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;

        /// <summary>
        /// Null until a device is selected, and again after a cancel or a disconnect.
        /// </summary>
        public StorageDevice Device
        {
            get { return device; }
        }

        public PlayerIndex PlayerToPrompt
        {
            get { return playerToPrompt; }
            set { playerToPrompt = value; }
        }

        public StorageDeviceManager(Game game) : this(game, PlayerIndex.One)
        {
        }

        public StorageDeviceManager(Game game, PlayerIndex player) : base(game)
        {
            playerToPrompt = player;
        }

        /// <summary>
        /// Shows the device selector to PlayerToPrompt.
        /// </summary>
        public void PromptForDevice()
        {
            StorageDevice.BeginShowSelector(playerToPrompt, SelectorClosed, null);
        }

        void SelectorClosed(IAsyncResult result)
        {
            device = StorageDevice.EndShowSelector(result);
            if (device == null)
                Respond(DeviceSelectorCanceled);
        }

        /// <summary>
        /// Checks each frame that the selected device is still connected.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (device != null && !device.IsConnected)
            {
                device = null;
                Respond(DeviceDisconnected);
            }
            base.Update(gameTime);
        }

        void Respond(EventHandler<StorageDeviceEventArgs> handler)
        {
            StorageDeviceEventArgs args = new StorageDeviceEventArgs();
            if (handler != null)
                handler(this, args);
            if (args.EventResponse != StorageDeviceSelectorEventResponse.None)
                PromptForDevice();
        }
    }
}
