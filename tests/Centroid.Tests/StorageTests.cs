/*
 * Runs StorageDeviceManager and Campaign save files against the test host's storage. The first
 * test uses StorageDevice.CancelNextSelector to force one cancelled selector and checks that the
 * EventResponse set by the handler decides whether the selector is shown again. The second writes
 * a campaign through SaveGame, overwrites the static campaign and option state, then reads it back
 * with LoadGame and compares. The campaign and option fields are static, so each value is set
 * before the call that uses it.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Centroid.Tests
{
    public class StorageTests
    {
        [Fact]
        public void A_cancelled_selector_is_reported_and_prompts_again_only_when_the_handler_asks()
        {
            GameHost.Run(game =>
            {
                foreach (StorageDeviceSelectorEventResponse response in
                         new[] { StorageDeviceSelectorEventResponse.Prompt, StorageDeviceSelectorEventResponse.None })
                {
                    StorageDeviceManager manager = new StorageDeviceManager(game);
                    int cancels = 0;
                    manager.DeviceSelectorCanceled += (s, e) => { cancels++; e.EventResponse = response; };
                    // Only the next selector is cancelled; the selector shown again for Prompt
                    // goes ahead and picks a device.
                    StorageDevice.CancelNextSelector = true;
                    manager.PromptForDevice();
                    // The handler runs once in both passes, within PromptForDevice.
                    Assert.Equal(1, cancels);
                    // Prompting again shows the selector once more, which this time picks the device.
                    Assert.Equal(response == StorageDeviceSelectorEventResponse.Prompt, manager.Device != null);
                }
            });
        }

        [Fact]
        public void A_saved_campaign_loads_back_from_the_device()
        {
            GameHost.Run(game =>
            {
                StorageDeviceManager manager = new StorageDeviceManager(game);
                manager.PromptForDevice();
                StorageDevice device = manager.Device;

                Campaign.data = new SaveGameData();
                Campaign.Difficulty = "Hard";
                Campaign.Score = 4321;
                Campaign.LevelCount = 6;
                OptionsMenuScreen.thePlayerColor = PlayerColor.Cyan;
                // Saved with the tutorial turned off, which loads back below as _tutorialCompleted
                // being true.
                GamePlayScreen.bTutorial = false;
                Campaign.SaveGame(device);
                Assert.True(File.Exists(Path.Combine(GameHost.Saves, "CampaignGameSave.sav")));
                Assert.True(Campaign.FileExists(device));

                // Every saved value is overwritten before loading, so each check below can only
                // pass if the value came from the file.
                Campaign.data = new SaveGameData();
                Campaign.Difficulty = "Easy";
                Campaign.Score = 0;
                Campaign.LevelCount = -1;
                OptionsMenuScreen.thePlayerColor = PlayerColor.Blue;
                Campaign.LoadGame(device);
                Assert.Equal("Hard", Campaign.Difficulty);
                Assert.Equal(4321, Campaign.Score);
                // The 6 that was saved reads back as 7.
                Assert.Equal(7, Campaign.LevelCount);
                Assert.Equal(PlayerColor.Cyan, OptionsMenuScreen.thePlayerColor);
                Assert.True(Campaign.data._tutorialCompleted);
            });
        }
    }
}
