/*
 * Plays the end of a level through the real screen manager, one frame at a time. Play resets saves
 * and campaign state and loads a level file under a gameplay screen. FinishLevel pushes the player
 * past the right edge so that the gameplay screen adds the EndLevel tally, and FramesUntil waits
 * for the outcome. The facts then read back what was saved through the storage classes, so the
 * order of steps matters: a campaign save must exist before any level scores are kept. The last
 * facts exercise LevelScoreList and HighScoreList directly.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Centroid.Tests
{
    /// <summary>
    /// The end of a level: tally and level score, next level, trial limit, boss, credits and high scores.
    /// </summary>
    public class LevelEndJobsTests
    {
        /// <summary>
        /// The player in level file `file` of a saved Normal campaign, loaded as LoadingScreen.LoadNextLevel
        /// loads it (gameplay screen, save, level) and without its banner.
        /// </summary>
        static ScreenManager Play(CentroidGame game, int file)
        {
            ScreenManager screens = game.ClearScreens();
            // ClearSaves hands back the device that the saves go to; Campaign.SaveGame below
            // writes to it so that a campaign save exists, without which level scores are not
            // kept.
            StorageDevice device = game.ClearSaves(true);
            Campaign.data = new SaveGameData();
            Campaign.levelScores = new LevelScoreList();
            Campaign.Create("Normal");
            Campaign.DifficultyMultiplier = 1; // as each frame of Normal play sets it
            // LoadNextLevel moves on from LevelCount, so setting it one below file loads that
            // file; the replays below set it to 1 to load file 2 again.
            Campaign.LevelCount = file - 1;
            screens.AddScreen(new GamePlayScreen(false), PlayerIndex.One);
            Campaign.SaveGame(device);
            Campaign.instance.LoadNextLevel(game.Services);
            return screens;
        }

        static void FramesUntil(CentroidGame game, Func<bool> done, int max)
        {
            // Stops as soon as done holds and asserts it at the end, so a path that runs too long
            // fails with the frame limit in the message.
            for (int i = 0; i < max && !done(); i++)
                game.Frames(1);
            Assert.True(done(), "not within " + max + " frames");
        }

        /// <summary>
        /// Passes the right edge (Width * 64 - 32) after `time` of play; the gameplay screen adds the tally.
        /// </summary>
        static EndLevel FinishLevel(CentroidGame game, ScreenManager screens, TimeSpan time)
        {
            GamePlayScreen.hud.time = time;
            // 20 pixels short of the last column's right side, which is past the Width * 64 - 32
            // edge; one frame lets the gameplay screen see this, and Single fails if no tally, or
            // more than one, was added.
            Campaign.Level.Player.v2Position.X = Campaign.Level.Width * 64 - 20;
            game.Frames(1);
            return screens.GetScreens().OfType<EndLevel>().Single();
        }

        [Fact]
        public void The_tally_counts_the_bonuses_the_level_score_and_campaign_are_saved_the_next_level_opens_and_a_replay_keeps_the_best()
        {
            GameHost.Run(game =>
            {
                ScreenManager screens = Play(game, 2);
                Level level = Campaign.Level;
                level.ShardScore = 75; // shards picked up, enemies shot
                level.KillScore = 40;
                EndLevel tally = FinishLevel(game, screens, TimeSpan.FromMinutes(2));
                // Summed before the tally runs, to compare with its total later; the player is
                // never hurt here, and HealthScore must come out at 1000.
                int bonuses = level.HealthScore + level.TimeScore + 75 + 40;
                Assert.Equal(1000, level.HealthScore);
                Assert.InRange(level.TimeScore, 1, 1000);

                FramesUntil(game, () => Campaign.Level != level, 800); // 4.5 s of music, the count, 2 s
                Assert.Equal(bonuses, tally.TotalScore);
                GameScreen[] now = screens.GetScreens();
                Assert.Contains(now, s => s is GamePlayScreen && !s.IsExiting);
                Assert.IsType<LevelBannerScreen>(now.Last());
                Assert.Equal(4, Campaign.LevelCount);

                LevelScoreList scores = new LevelScoreList();
                scores.LoadScores(CentroidGame.deviceManager.Device);
                LevelScore saved = scores.Scores[2];
                // Two minutes of play is saved as 2 minutes and 0 seconds in slot 2, the index of
                // the file played.
                Assert.Equal((bonuses, "Normal", 2, 0), (saved.score, saved.difficulty, saved.minutes, saved.seconds));
                SaveGameData campaign = GameHost.SavedCampaign();
                Assert.Equal((2, bonuses), (campaign._levelIndex, campaign._score)); // Continue offers the next

                // Replays of this level, better then worse: the campaign keeps the level's best.
                foreach (int kills in new[] { 540, 0 })
                {
                    screens = game.ClearScreens();
                    screens.AddScreen(new GamePlayScreen(false), PlayerIndex.One);
                    Campaign.LevelCount = 1;
                    Campaign.instance.LoadNextLevel(game.Services);
                    level = Campaign.Level;
                    level.ShardScore = 75;
                    level.KillScore = kills;
                    FinishLevel(game, screens, TimeSpan.FromMinutes(2));
                    game.Frames(275);
                    screens.Input(new KeyboardState(Keys.Enter)); // skips the count
                    FramesUntil(game, () => Campaign.Level != level, 150);
                    Assert.Equal(bonuses + 500, GameHost.SavedCampaign()._score);
                }
            });
        }

        [Fact]
        public void In_trial_finishing_level_5_opens_the_trial_screen_and_Back_returns_to_the_title()
        {
            GameHost.Run(game =>
            {
                Gamer.SignedInGamers.Clear(); // as the game starts: nobody signed in, trial
                // Files count from 0, so file 4 is the fifth level, where the trial ends.
                ScreenManager screens = Play(game, 4);
                Assert.True(Guide.IsTrialMode);
                Campaign.Level.KillScore = 40;
                FinishLevel(game, screens, TimeSpan.FromMinutes(2));
                game.Frames(275); // the count starts after 4.5 s
                screens.Input(new KeyboardState(Keys.Enter)); // skips it
                FramesUntil(game, () => screens.GetScreens().Last() is TrialModeScreen, 150);

                screens.Input(new KeyboardState(Keys.Enter)); // Unlock Full Game: not signed in
                Assert.IsType<MessageBoxScreen>(screens.GetScreens().Last());
                screens.Input(new KeyboardState(Keys.Escape));
                game.Frames(1);
                screens.Input(new KeyboardState(Keys.Escape)); // Return to Main Menu
                FramesUntil(game, () => screens.GetScreens().Last() is TitleScreen, 200);
                Assert.True(Guide.IsTrialMode); // nothing bought
            });
        }

        [Fact]
        public void The_boss_arena_closes_the_boss_spawns_grubs_and_the_level_ends_2s_after_all_are_dead()
        {
            GameHost.Run(game =>
            {
                // Outside trial, so the trial limit after the fifth level cannot stop the boss
                // level; it is set back in finally because the other facts expect a trial.
                Guide.SimulateTrialMode = false;
                try
                {
                    ScreenManager screens = Play(game, 29);
                    Level level = Campaign.Level;
                    Trapezoid boss = level.trapezoid;
                    // The three enemies listed just before the boss are its grubs.
                    Enemy[] grubs = level.enemies.GetRange(level.enemies.IndexOf(boss) - 3, 3).ToArray();
                    // With Width 100, for instance, the arena starts at x 4992 and wall column 77
                    // spans 4928 to 4992, so the wall closes the arena's left side; floor is the
                    // last row but one.
                    int arena = (level.Width - 22) * 64, wall = level.Width - 23, floor = level.Height - 2;

                    // Just left of the arena the view must not scroll into it, and the wall tile
                    // is still open.
                    level.Player.v2Position.X = arena - 60;
                    game.Frames(30);
                    Assert.Equal(arena - game.GraphicsDevice.Viewport.Width, level.rViewportRect.X + 256); // held
                    Assert.Equal(TileCollision.Passable, level.GetCollision(wall, floor));

                    // Once the player is 90 pixels inside, the camera slides to the arena and both
                    // wall columns on the floor row turn solid.
                    level.Player.v2Position.X = arena + 90;
                    game.Frames(30);
                    Assert.InRange(level.rViewportRect.X + 256, arena - 100, arena); // slides into the arena
                    Assert.Equal(TileCollision.Impassable, level.GetCollision(wall, floor));
                    Assert.Equal(TileCollision.Impassable, level.GetCollision(wall + 1, floor));

                    // Waits for the first grub to come alive; only one may be alive then, and it
                    // must be a Centroid.
                    FramesUntil(game, () => grubs.Any(g => g.Alive), 400);
                    Assert.IsType<Centroid>(grubs.Single(g => g.Alive));

                    boss.TakeDamage(boss.Health);
                    game.Frames(30);
                    Assert.False(boss.Alive);
                    Assert.All(grubs, g => Assert.True(g.Alive)); // its death lets out the rest
                    foreach (Enemy g in grubs)
                        g.TakeDamage(g.Health);
                    // At 60 frames a second, 2 s is 120 frames: after 110 no tally is up yet, and
                    // after 130 exactly one is.
                    game.Frames(110);
                    Assert.All(grubs, g => Assert.False(g.Alive));
                    Assert.Empty(screens.GetScreens().OfType<EndLevel>());
                    game.Frames(20);
                    Assert.Single(screens.GetScreens().OfType<EndLevel>());
                }
                finally { Guide.SimulateTrialMode = true; }
            });
        }

        static Color[] Shot(GameScreen screen)
        {
            GraphicsDevice device = screen.ScreenManager.GraphicsDevice;
            // Draws the screen once into an off-screen 1280 by 720 target and reads the pixels
            // back, so that two shots can be compared.
            using (RenderTarget2D target = new RenderTarget2D(device, 1280, 720))
            {
                device.SetRenderTarget(target);
                screen.Draw(new GameTime());
                device.SetRenderTarget(null);
                Color[] pixels = new Color[1280 * 720];
                target.GetData(pixels);
                return pixels;
            }
        }

        [Fact]
        public void After_the_last_level_the_high_scores_add_the_campaign_score_then_the_credits_scroll()
        {
            GameHost.Run(game =>
            {
                Guide.SimulateTrialMode = false;
                try
                {
                    ScreenManager screens = Play(game, 29);
                    StorageDevice device = CentroidGame.deviceManager.Device;
                    // Slot 0 holds 5000 and the others 0, so the campaign total for the high score
                    // table is 5000 plus this level's tally.
                    Campaign.levelScores.AddScore(new LevelScore("Normal", 5000, TimeSpan.FromMinutes(1)), 0);
                    Campaign.levelScores.SaveScores(device); // level 1's best; the others 0
                    Campaign.Level.KillScore = 2000; // the boss shot down
                    GamePlayScreen.hud.time = TimeSpan.FromMinutes(5);
                    game.Frames(1);
                    EndLevel tally = new EndLevel();
                    screens.AddScreen(tally, PlayerIndex.One); // as the gameplay screen adds it once the boss is beaten
                    game.Frames(275);
                    screens.Input(new KeyboardState(Keys.Enter));
                    // 275 frames pass the 4.5 s wait, Enter skips the count, and the table screen
                    // must be fully shown, not still fading in.
                    FramesUntil(game, () => screens.GetScreens().Last() is HighScoreScreen { ScreenState: ScreenState.Active }, 300);

                    HighScoreList table = new HighScoreList();
                    table.LoadScores(device);
                    // Single also asserts that the table holds no other entry.
                    Assert.Equal(5000 + tally.TotalScore, table.Scores.Single().score);
                    CreditsScreen credits = screens.GetScreens().OfType<CreditsScreen>().Single();

                    screens.Input(new KeyboardState(Keys.Enter));
                    // Enter leaves the table; the wait ends when the credits are the only screen
                    // left.
                    FramesUntil(game, () => screens.GetScreens().Length == 1, 120);
                    game.Frames(20); // its first lines scroll into view
                    Color[] before = Shot(credits);
                    game.Frames(10);
                    Color[] after = Shot(credits);
                    Assert.Contains(after, p => p != Color.Black);
                    Assert.False(before.SequenceEqual(after)); // the text has moved up
                }
                finally { Guide.SimulateTrialMode = true; }
            });
        }

        [Fact]
        public void Level_scores_keep_the_higher_score_harder_difficulty_and_shorter_time_once_a_campaign_is_saved()
        {
            GameHost.Run(game =>
            {
                StorageDevice device = game.ClearSaves(true);
                LevelScoreList list = new LevelScoreList();
                list.AddScore(new LevelScore("Hard", 900, TimeSpan.FromSeconds(80)), 3);
                list.SaveScores(device);
                Assert.Equal(0, list.Scores[3].score); // no campaign save: nothing kept
                Assert.False(File.Exists(Path.Combine(GameHost.Saves, "LevelScores.sav")));

                Campaign.SaveGame(device);
                list.LoadScores(device); // no score file yet: one empty slot per level is written
                Assert.Equal(30, list.Scores.Count);
                Assert.True(File.Exists(Path.Combine(GameHost.Saves, "LevelScores.sav")));
                // LoadScores above replaced the unsaved 900 entry with empty slots, so that entry
                // plays no part in what follows.
                list.AddScore(new LevelScore("Normal", 500, TimeSpan.FromSeconds(125)), 3);
                list.AddScore(new LevelScore("Hard", 300, TimeSpan.FromSeconds(150)), 3);
                list.AddScore(new LevelScore("Easy", 400, TimeSpan.FromSeconds(90)), 3);
                list.SaveScores(device);
                LevelScoreList loaded = new LevelScoreList();
                loaded.LoadScores(device);
                LevelScore s = loaded.Scores[3];
                // Each field is kept on its own: the highest score 500, the hardest difficulty
                // Hard and the shortest time 90 s, read back as 1 minute 30 seconds, even though
                // no single entry had all three.
                Assert.Equal((500, "Hard", 1, 30), (s.score, s.difficulty, s.minutes, s.seconds));
            });
        }

        [Fact]
        public void The_high_score_table_keeps_the_ten_best_highest_first()
        {
            HighScoreList table = new HighScoreList();
            for (int i = 1; i <= 11; i++)
                table.AddScore(new HighScore("Normal", i * 100));
            table.AddScore(new HighScore("Hard", 50));
            table.AddScore(new HighScore("Hard", 650));
            table.SaveScores(null); // no storage device, as when nobody signed in: kept in memory only
            table.LoadScores(null);
            // Eleven scores from 100 to 1100 plus two more; only ten fit, so 1100 down to 700,
            // then 650, then 600 down to 300 stay, and 200, 100 and 50 fall off.
            Assert.Equal(new[] { 1100, 1000, 900, 800, 700, 650, 600, 500, 400, 300 }, table.Scores.Select(s => s.score));
        }
    }
}
