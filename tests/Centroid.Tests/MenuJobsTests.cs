/*
 * Drives the title, main menu and options screens through ScreenManager.Input and game frames, as
 * a player with a keyboard would. Run wraps each fact in Clean, which resets trial mode, sign-in,
 * the device manager, the save files and the options both before and after the fact, so a failing
 * fact cannot leak state into the shared game. Press makes every key a fresh press, Top reads the
 * topmost screen and CountExits counts exit requests. The frame counts after presses give fades
 * and transitions time to finish before the next check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Centroid.Tests
{
    /// <summary>
    /// The game starts, every screen draws, and the title, main menu and options jobs (issue 4's tests and
    /// issue 6 jobs 1, 2 and 6).
    /// </summary>
    public class MenuJobsTests
    {
        /// <summary>
        /// Index 0 is the campaign save, which the colour check in the options fact reads back.
        /// </summary>
        static readonly string[] SaveFiles = { "CampaignGameSave.sav", "LevelScores.sav", "HighScores.sav" };

        /// <summary>
        /// No screens, a trial, nobody signed in, no device chosen, no save files, default options.
        /// </summary>
        static ScreenManager Clean(CentroidGame game)
        {
            Guide.SimulateTrialMode = true;
            Gamer.SignedInGamers.Clear();
            StorageDevice.CancelNextSelector = false;
            // The existing managers leave the component list before a new one replaces
            // CentroidGame.deviceManager, so no device chosen by an earlier fact survives.
            foreach (StorageDeviceManager m in game.Components.OfType<StorageDeviceManager>().ToList())
                game.Components.Remove(m);
            CentroidGame.deviceManager = new StorageDeviceManager(game);
            foreach (string f in SaveFiles.Select(f => Path.Combine(GameHost.Saves, f)).Where(File.Exists))
                File.Delete(f);
            Campaign.data = new SaveGameData();
            Campaign.levelScores = new LevelScoreList();
            OptionsMenuScreen.thePlayerColor = PlayerColor.Blue;
            // Both volumes go back to 100, in the options screen's fields and in the audio
            // objects, so a changed level cannot carry over to the next fact.
            OptionsMenuScreen.soundlevel = OptionsMenuScreen.musiclevel = 100;
            CentroidGame.sfxAudio.SetSoundLevel("SFX", 100);
            CentroidGame.musicAudio.SetSoundLevel("Music", 100);
            return game.ClearScreens();
        }

        /// <summary>
        /// A key pressed anew: a frame without it, then a frame with it.
        /// </summary>
        static void Press(ScreenManager screens, Keys key, int framesAfter = 0)
        {
            // The empty state comes first so that the key reads as newly pressed, even if the
            // previous call pressed the same key.
            screens.Input(new KeyboardState());
            screens.Input(new KeyboardState(key));
            ((CentroidGame)screens.Game).Frames(framesAfter);
        }

        /// <summary>
        /// Runs a test on the game thread from a clean state, and leaves a clean state even when it fails.
        /// </summary>
        static void Run(Action<CentroidGame, ScreenManager> test)
        {
            GameHost.Run(game =>
            {
                try { test(game, Clean(game)); }
                finally { Clean(game); }
            });
        }

        static GameScreen Top(ScreenManager screens) => screens.GetScreens().Last();

        /// <summary>
        /// Counts Game.Exit requests; under RunOneFrame they raise Exiting and leave the shared game running.
        /// </summary>
        static int CountExits(CentroidGame game, Action act)
        {
            int exits = 0;
            EventHandler<ExitingEventArgs> counter = (s, e) => exits++;
            game.Exiting += counter;
            try { act(); }
            finally { game.Exiting -= counter; }
            return exits;
        }

        [Fact]
        public void The_game_starts_on_the_title_screen()
        {
            Run((game, screens) =>
            {
                Assert.IsType<TitleScreen>(Assert.Single(GameHost.StartScreens));
                TitleScreen title = new TitleScreen();
                screens.AddScreen(title, null);
                // 100 frames is past the 1.5 s fade-in, which takes 90 frames at 60 a second.
                game.Frames(100);
                Assert.Equal(ScreenState.Active, title.ScreenState); // faded in over 1.5 s
                game.Frames(50);
                Assert.Equal(new Vector2(1000, 500), GameHost.Private<Vector2>(title, "asteroidPos")); // the asteroid stays where it fell
            });
        }

        [Fact]
        public void Every_screen_class_can_be_added_and_drawn()
        {
            Run((game, screens) =>
            {
                CentroidGame.deviceManager.PromptForDevice();
                Campaign.Create("Normal");
                Campaign.instance.LoadNextLevel(game.Services);
                GamePlayScreen play = new GamePlayScreen(false); // first: the pause menu borrows its HUD
                screens.AddScreen(play, PlayerIndex.One);
                List<Type> drawn = new List<Type> { typeof(GamePlayScreen) };
                foreach (GameScreen screen in new GameScreen[] {
                    new TitleScreen(), new MainMenuScreen(), new CampaignMenuScreen(), new DifficultyMenuScreen(),
                    new OptionsMenuScreen(), new ControlScreen(), new MessageBoxScreen("?"), new IntroScreen(),
                    new LevelBannerScreen(), new LevelSelectScreen(), new PauseMenuScreen(), new DeathScreen(),
                    new EndLevel(), new TrialModeScreen(), new CreditsScreen(), new HighScoreScreen(),
                    new BackgroundScreen("Backgrounds/CentroidBackground") })
                {
                    screens.AddScreen(screen, PlayerIndex.One);
                    // Three frames let each screen update and draw before it is checked and
                    // removed.
                    game.Frames(3);
                    Assert.Contains(screen, screens.GetScreens());
                    screens.RemoveScreen(screen);
                    drawn.Add(screen.GetType());
                }
                LoadingScreen.Load(screens, true, PlayerIndex.One);
                game.Frames(3);
                drawn.Add(Top(screens).GetType());
                // Every concrete GameScreen subclass must appear among the drawn types, so a new
                // screen class fails this fact until it is added to the list above.
                Type[] all = typeof(GameScreen).Assembly.GetTypes()
                    .Where(t => t.IsSubclassOf(typeof(GameScreen)) && !t.IsAbstract).ToArray();
                Assert.Equal(all.Select(t => t.Name).OrderBy(n => n), drawn.Select(t => t.Name).OrderBy(n => n));
            });
        }

        [Fact]
        public void Title_Start_offers_sign_in_then_the_device_and_Back_asks_to_exit()
        {
            Run((game, screens) =>
            {
                screens.AddScreen(new TitleScreen(), null);
                game.Frames(100); // past the 1.5 s fade-in
                Press(screens, Keys.Escape);
                Assert.Single(screens.GetScreens()); // Back waits 3 s

                // Enter opens the main menu with a sign-in question over it; confirming signs in
                // player one.
                Press(screens, Keys.Enter);
                Assert.IsType<MainMenuScreen>(screens.GetScreens()[1]);
                Assert.IsType<MessageBoxScreen>(Top(screens)); // sign in?
                game.Frames(15);
                // The next device selection returns null, so the player ends up signed in with no
                // device and is asked to choose again; the second selection is not cancelled and
                // gives the device.
                StorageDevice.CancelNextSelector = true;
                Press(screens, Keys.Enter);
                Assert.Contains(Gamer.SignedInGamers, g => g.PlayerIndex == PlayerIndex.One);
                Assert.Null(CentroidGame.deviceManager.Device);
                game.Frames(15);
                Assert.IsType<MessageBoxScreen>(Top(screens)); // reselect?
                Press(screens, Keys.Enter, 30);
                Assert.NotNull(CentroidGame.deviceManager.Device);
                Assert.IsType<MainMenuScreen>(Top(screens));

                Press(screens, Keys.Escape, 60); // back to the title
                Press(screens, Keys.Escape, 15);
                Assert.IsType<MessageBoxScreen>(Top(screens)); // "Return to the Dashboard?"
                // Enter on the Dashboard question must raise exactly one Exiting event.
                Assert.Equal(1, CountExits(game, () => Press(screens, Keys.Enter, 2)));
            });
        }

        [Fact]
        public void Main_menu_opens_its_screens_and_Purchase_buys_nothing()
        {
            Run((game, screens) =>
            {
                screens.AddScreen(new MainMenuScreen(), PlayerIndex.One);
                game.Frames(30);
                // Enter on the first entry opens the campaign menu; Escape comes back to the main
                // menu with the same entry still selected.
                Press(screens, Keys.Enter);
                Assert.IsType<CampaignMenuScreen>(Top(screens));
                Press(screens, Keys.Escape, 30);

                // In trial the second entry is Purchase Game: one Enter accepts the sign-in
                // question, the next opens the marketplace, and the game is still in trial
                // afterwards.
                Press(screens, Keys.Down);
                Press(screens, Keys.Enter, 15); // Purchase Game, nobody signed in
                Assert.IsType<MessageBoxScreen>(Top(screens));
                Press(screens, Keys.Enter, 15);
                Assert.Single(Gamer.SignedInGamers);
                Press(screens, Keys.Enter, 15); // signed in: the marketplace, which sells nothing
                Assert.IsType<MainMenuScreen>(Top(screens));
                Assert.True(Guide.IsTrialMode);

                // Down moves from Purchase to Options; after coming back from Options, one more
                // Down reaches the exit entry.
                Press(screens, Keys.Down);
                Press(screens, Keys.Enter);
                Assert.IsType<OptionsMenuScreen>(Top(screens));
                Press(screens, Keys.Escape, 30);
                Press(screens, Keys.Down);
                Press(screens, Keys.Enter, 15);
                Assert.IsType<MessageBoxScreen>(Top(screens)); // "Return to the Dashboard?"
                Assert.Equal(1, CountExits(game, () => Press(screens, Keys.Enter, 2)));
            });
        }

        [Fact]
        public void Options_change_volume_and_colour_open_help_and_delete_the_saves()
        {
            Run((game, screens) =>
            {
                CentroidGame.deviceManager.PromptForDevice();
                StorageDevice device = CentroidGame.deviceManager.Device;
                // Saving all three files first makes the Delete Save Data entry appear and gives
                // it something to delete.
                Campaign.SaveGame(device);
                Campaign.levelScores.SaveScores(device);
                new HighScoreList().SaveScores(device);
                screens.AddScreen(new OptionsMenuScreen(), PlayerIndex.One);
                game.Frames(30);

                Press(screens, Keys.Left);
                // Left lowers the sound by 10 to 90; two Rights stop at 100, so the level is
                // capped there.
                Assert.Equal(90, OptionsMenuScreen.soundlevel);
                Press(screens, Keys.Right);
                Press(screens, Keys.Right);
                Assert.Equal(100, OptionsMenuScreen.soundlevel);
                Press(screens, Keys.Down);
                Press(screens, Keys.Left);
                Assert.Equal(90, OptionsMenuScreen.musiclevel);
                Press(screens, Keys.Down);
                Press(screens, Keys.Right);
                // Right from Blue gives Red, and two Lefts from Red give Turquoise, the colour
                // just left of Blue.
                Assert.Equal(PlayerColor.Red, OptionsMenuScreen.thePlayerColor);
                Press(screens, Keys.Left);
                Press(screens, Keys.Left);
                Assert.Equal(PlayerColor.Turquoise, OptionsMenuScreen.thePlayerColor);
                Campaign.SaveGame(device);
                // The colour is saved with the campaign as an _color element.
                Assert.Contains("<_color>Turquoise</_color>", File.ReadAllText(Path.Combine(GameHost.Saves, SaveFiles[0])));

                // Below the colour entry come Controls, which opens the ControlScreen, and Tell a
                // Friend; each Down continues from the entry that Escape returned to.
                Press(screens, Keys.Down);
                Press(screens, Keys.Enter);
                Assert.IsType<ControlScreen>(Top(screens));
                Press(screens, Keys.Escape, 30);
                Press(screens, Keys.Down);
                Press(screens, Keys.Enter, 15); // Tell a Friend, nobody signed in
                Assert.IsType<MessageBoxScreen>(Top(screens));
                Press(screens, Keys.Enter, 15);
                Press(screens, Keys.Enter, 15); // signed in: the guide composes the message
                Assert.IsType<OptionsMenuScreen>(Top(screens));

                Press(screens, Keys.Down);
                Press(screens, Keys.Enter, 15); // Delete Save Data
                Assert.IsType<MessageBoxScreen>(Top(screens));
                // Confirming deletes all three files and, after 45 frames, leaves the title as the
                // only screen.
                Press(screens, Keys.Enter, 45);
                Assert.DoesNotContain(SaveFiles, f => File.Exists(Path.Combine(GameHost.Saves, f)));
                Assert.IsType<TitleScreen>(Assert.Single(screens.GetScreens()));
            });
        }

        [Fact]
        public void Purchase_is_listed_only_in_trial_and_Delete_only_with_a_save()
        {
            Run((game, screens) =>
            {
                // Outside trial, Purchase Game is not listed.
                Guide.SimulateTrialMode = false;
                screens.AddScreen(new MainMenuScreen(), PlayerIndex.One);
                game.Frames(30);
                Press(screens, Keys.Down);
                Press(screens, Keys.Enter); // the second entry is Options
                Assert.IsType<OptionsMenuScreen>(Top(screens));
                game.Frames(30);
                // No device was chosen, so there is no save and no Delete entry: Sound, Music,
                // Colour, Controls and Tell a Friend come before Back, which is five Downs away.
                for (int i = 0; i < 5; i++)
                    Press(screens, Keys.Down);
                Press(screens, Keys.Enter, 40); // no device, so no save: the sixth entry is Back
                Assert.IsType<MainMenuScreen>(Top(screens));
            });
        }
    }
}
