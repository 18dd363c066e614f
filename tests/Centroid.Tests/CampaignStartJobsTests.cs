using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Centroid.Tests
{
    /// <summary>
    /// Issue 6 jobs 3 to 5: a new campaign through the intro and banner into the tutorial, the tutorial to level 1,
    /// and continuing a saved campaign from level select.
    /// </summary>
    public class CampaignStartJobsTests
    {
        static void Press(CentroidGame game, Keys key, int frames = 30)
        {
            game.Screens().Input(new KeyboardState(key));
            game.Frames(frames);
        }

        /// <summary>
        /// Frames with a key held, for the one screen on the stack: its Update, then its input, as ScreenManager
        /// runs them (a real frame reads the idle keyboard, which lets go of the key).
        /// </summary>
        static void Hold(CentroidGame game, Keys key, int frames)
        {
            ScreenManager screens = game.Screens();
            GameScreen screen = screens.GetScreens().Single();
            for (int i = 0; i < frames; i++)
            {
                screen.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0)), false, false);
                screens.Input(new KeyboardState(key));
            }
        }

        /// <summary>
        /// What a screen shows that it keeps to itself.
        /// </summary>
        static T Shown<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static GameScreen Top(CentroidGame game)
        {
            return game.Screens().GetScreens().Last();
        }

        [Fact]
        public void New_campaign_on_Hard_shows_the_typing_intro_then_the_Tutorial_banner_then_the_tutorial()
        {
            GameHost.Run(game =>
            {
                ScreenManager screens = game.ClearScreens();
                game.ClearSaves(chosen: false); // the player turned down signing in at the title
                screens.AddScreen(new MainMenuScreen(), PlayerIndex.One);
                game.Frames(30);
                Press(game, Keys.Enter); // Play Campaign
                Press(game, Keys.Enter); // New Campaign
                Press(game, Keys.Down, 1);
                Press(game, Keys.Down, 1);
                Press(game, Keys.Enter, 90); // Hard; the menus leave and the loading screen loads the three screens
                Assert.Equal(new[] { typeof(GamePlayScreen), typeof(LevelBannerScreen), typeof(IntroScreen) },
                             screens.GetScreens().Select(s => s.GetType()));
                Assert.Equal("Hard", Campaign.Difficulty);
                Assert.True(GamePlayScreen.bTutorial); // the banner reads "Tutorial"
                Assert.NotNull(Tutorial.Level);

                IntroScreen intro = (IntroScreen)Top(game);
                game.Frames(170);
                Press(game, Keys.Enter); // past 3 s the text is still typing, so Enter only goes on
                Assert.Same(intro, Top(game));
                Press(game, Keys.Escape, 40); // skips the rest
                Assert.IsType<LevelBannerScreen>(Top(game));
                game.Frames(60);
                Assert.IsType<LevelBannerScreen>(Top(game));
                Assert.False(GamePlayScreen.isActive);

                Press(game, Keys.Enter, 40); // after 1.5 s Enter dismisses the banner
                Assert.IsType<GamePlayScreen>(Top(game));
                Assert.True(GamePlayScreen.isActive); // the tutorial runs
            });
        }

        [Fact]
        public void Tutorial_hints_change_as_the_player_walks_right_and_holding_skip_2s_ends_it_in_level_1_saved()
        {
            GameHost.Run(game =>
            {
                ScreenManager screens = game.ClearScreens();
                game.ClearSaves(chosen: true);
                Tutorial.Create(game.Content); // a new campaign on Normal, as its menu starts it
                Campaign.Create("Normal");
                Campaign.InitializeGame(CentroidGame.deviceManager.Device);
                screens.AddScreen(new GamePlayScreen(true), PlayerIndex.One);
                game.Frames(31);
                Assert.Contains("to Move", Shown<string>(Tutorial.instance, "tutorialText"));
                Hold(game, Keys.D, 200);
                Assert.InRange(Tutorial.Level.Player.Position.X, 896, 1400);
                Assert.Contains("to jump", Shown<string>(Tutorial.instance, "tutorialText"));

                Hold(game, Keys.Tab, 100);
                game.Frames(1); // let go: the hold starts again
                Hold(game, Keys.Tab, 115); // 1.9 s
                Assert.IsType<GamePlayScreen>(Top(game));
                Hold(game, Keys.Tab, 10); // 2 s: the player is put past the end, and the next frame ends the level
                game.Frames(1);
                Assert.IsType<EndLevel>(Top(game));

                game.Frames(280); // the end-of-level music, then level 1 with its banner
                Assert.IsType<LevelBannerScreen>(Top(game));
                Assert.False(GamePlayScreen.bTutorial);
                Assert.Equal(1, Campaign.LevelCount); // file 0
                SaveGameData saved = GameHost.SavedCampaign();
                Assert.True(saved._tutorialCompleted);
                Assert.Equal(-1, saved._levelIndex); // Continue offers level 1
                Assert.Equal("Normal", saved._difficulty);
            });
        }

        [Fact]
        public void Continue_campaign_opens_level_select_within_the_levels_reached_and_loads_the_chosen_one()
        {
            GameHost.Run(game =>
            {
                ScreenManager screens = game.ClearScreens();
                StorageDevice device = game.ClearSaves(chosen: true);
                // Saved on Hard at the start of level 2 (file 1), with level 3 reached before; a best score on level 3.
                Campaign.Create("Hard");
                Campaign.data = new SaveGameData { _maxlevelIndex = 1 };
                Campaign.LevelCount = 0;
                GamePlayScreen.bTutorial = false;
                Campaign.SaveGame(device);
                Campaign.levelScores = new LevelScoreList();
                Campaign.levelScores.Scores[2] = new LevelScore("Hard", 777, TimeSpan.FromSeconds(65));
                Campaign.levelScores.SaveScores(device);
                Campaign.levelScores = new LevelScoreList();
                Campaign.data = new SaveGameData(); // nothing of it left in memory
                Campaign.Create("Easy");

                screens.AddScreen(new MainMenuScreen(), PlayerIndex.One);
                game.Frames(30);
                Press(game, Keys.Enter); // Play Campaign
                Press(game, Keys.Down);
                Press(game, Keys.Enter); // Continue Campaign
                LevelSelectScreen select = Assert.IsType<LevelSelectScreen>(Top(game));
                MenuEntry level = Shown<MenuEntry>(select, "levelIndexEntry");
                Assert.Equal("< Level 2 >", level.Text);
                foreach (Keys key in new[] { Keys.Left, Keys.Left, Keys.Left })
                    Press(game, key, 1);
                Assert.Equal("Level 1 >", level.Text);
                foreach (Keys key in new[] { Keys.Right, Keys.Right, Keys.Right })
                    Press(game, key, 1);
                Assert.Equal("< Level 3", level.Text); // no further than reached
                Assert.Equal("Highest Score:    777\nLowest Time:      01:05\nDifficulty:       Hard",
                             Campaign.levelScores.ShowScore(1));

                Press(game, Keys.Enter, 60);
                Assert.IsType<LevelBannerScreen>(Top(game));
                Assert.IsType<GamePlayScreen>(screens.GetScreens()[^2]);
                Assert.Equal(3, Campaign.LevelCount); // file 2
                Assert.Equal("Hard", Campaign.Difficulty);
            });
        }

        [Fact]
        public void Without_a_device_or_a_save_file_play_goes_on_unsaved_and_continue_is_not_listed()
        {
            GameHost.Run(game =>
            {
                ScreenManager screens = game.ClearScreens();
                game.ClearSaves(chosen: false);
                Campaign.Create("Easy");
                Campaign.data = new SaveGameData();
                Campaign.LevelCount = 3;
                GamePlayScreen.bTutorial = false;
                Campaign.SaveGame(null); // kept in memory only
                Assert.False(Directory.Exists(GameHost.Saves));
                Campaign.LevelCount = 7;
                Campaign.LoadGame(null);
                Assert.Equal(4, Campaign.LevelCount);
                Assert.True(Campaign.data._tutorialCompleted);

                StorageDevice device = game.ClearSaves(chosen: true);
                Campaign.LoadGame(device); // no save file: nothing changes
                Assert.Equal(4, Campaign.LevelCount);
                screens.AddScreen(new CampaignMenuScreen(), PlayerIndex.One);
                game.Frames(30);
                Press(game, Keys.Down);
                Press(game, Keys.Enter, 40); // Back, second with no Continue Campaign
                Assert.Empty(screens.GetScreens());
            });
        }

        [Fact]
        public void A_missing_level_file_wraps_to_level_1_and_a_missing_first_level_stops_the_load()
        {
            GameHost.Run(game =>
            {
                Campaign.Create("Easy");
                Campaign.LevelCount = 29; // the last level, file 29, done
                Campaign.instance.LoadNextLevel(game.Services);
                Assert.Equal(1, Campaign.LevelCount);

                Campaign.Create("None");
                Exception e = Assert.Throws<Exception>(() => Campaign.instance.LoadLevel(game.Services, 4));
                Assert.Equal("No levels found.", e.Message);
            });
        }
    }
}
