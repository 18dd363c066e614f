/*
 * Drives whole play sessions through the real screen stack, one tiny level at a time, and checks
 * what the player, enemies, items, HUD and menus end up doing. Play writes the rows to disk,
 * resets the campaign's static save data, puts a gameplay screen on a cleared stack and loads the
 * level, returning it so a test can inspect it. Press and game.Frames then advance the game, input
 * first and then one frame each time. Campaign, HUD and option state is static and shared, so each
 * test sets what it needs before loading, and Dispose removes the written level folder afterwards.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Centroid.Tests
{
    /// <summary>
    /// Playing a level, pausing it and dying in it. Each level here is a small map written as a campaign's first
    /// level file (difficulty folder PlayJobs, removed after each test) and loaded as the game loads levels.
    /// </summary>
    public class PlayJobsTests : IDisposable
    {
        /// <summary>
        /// Relative to the working directory, so the campaign finds the written level under the
        /// same Content tree as the shipped ones.
        /// </summary>
        static readonly string Dir = Path.Combine("Content", "Levels", "PlayJobs");
        /// <summary>
        /// A one-frame GameTime for calling Update directly: zero total time and 1/60 s elapsed, so
        /// 120 calls stand for 2 s of play.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so the folder is
        /// deleted after every test, including failed ones.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(Dir))
                Directory.Delete(Dir, true);
        }

        /// <summary>
        /// The gameplay screen over level 1 made of these rows, the player carrying saved weapon `weapon` (0 none,
        /// 1 pistol, 6 grenades). A weapon fires once it has existed 1 s.
        /// </summary>
        static Level Play(CentroidGame game, int weapon, params string[] rows)
        {
            // The folder may already exist when one test calls Play twice.
            Directory.CreateDirectory(Dir);
            File.WriteAllLines(Path.Combine(Dir, "0.txt"), rows);
            ScreenManager screens = game.ClearScreens();
            // The save data is replaced before the campaign is created and the level loaded, so
            // the level starts the player with this weapon index.
            Campaign.data = new SaveGameData { _weaponIndex = weapon };
            Campaign.Create("PlayJobs");
            Campaign.DifficultyMultiplier = 1;
            // The gameplay screen goes on the stack before the level loads, so it is already there
            // to show the level as soon as it exists.
            screens.AddScreen(new GamePlayScreen(false), PlayerIndex.One);
            Campaign.instance.LoadNextLevel(game.Services);
            return Campaign.Level;
        }

        /// <summary>
        /// The key held for `frames` frames (each one fed to the top screen, then run).
        /// </summary>
        static void Press(CentroidGame game, Keys key, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                // Input reaches the top screen before the frame runs, so the key acts within that
                // same frame.
                game.Screens().Input(new KeyboardState(key));
                game.Frames(1);
            }
        }

        static GameScreen Top(CentroidGame game)
        {
            // GetScreens lists the stack bottom first, so the last entry is the screen on top.
            return game.Screens().GetScreens().Last();
        }

        [Fact]
        public void A_player_walks_grabs_a_pistol_aims_and_shoots_a_centroid_dead()
        {
            GameHost.Run(game =>
            {
                // A golden pistol drops at the player's feet; the centroid paces a ledge across a gap.
                Level level = Play(game, 0,
                    "p.........",
                    "..........",
                    "..........",
                    "1.....C...",
                    "####.###.#",
                    "####.###.#");
                // Gives the pistol time to drop and settle before the player walks.
                game.Frames(20);
                Player player = level.Player;
                Enemy centroid = level.enemies.Single();
                Press(game, Keys.D, 10);
                Assert.True(player.Position.X > 2);
                Assert.Null(player.CurWeapon);

                Press(game, Keys.E);
                Assert.Equal("Golden Pistol", player.CurWeapon.Name);
                // Picking up the pistol replaces the saved index 0 with this pistol's index.
                Assert.Equal(7, player.WeaponIndex);
                Press(game, Keys.Down); // the arm tilts down to the centroid's height
                // Fires at most 100 times and stops as soon as the centroid dies, so the score
                // counts only the hits that were needed.
                for (int i = 0; i < 100 && centroid.Alive; i++)
                    Press(game, Keys.F);

                Assert.False(centroid.Alive);
                Assert.Equal(100, level.Score); // two hits of 50, which the HUD shows
                Assert.Equal(10, player.CurWeapon.iBulletsInClip);
                // The HUD clock has been running all through the walk and the shooting.
                Assert.True(GamePlayScreen.hud.time > TimeSpan.FromSeconds(1));
                Assert.Equal(10, GameHost.Private<System.Collections.IList>(GamePlayScreen.hud, "lBulletsInClip").Count); // one icon a round
            });
        }

        [Fact]
        public void The_golden_shotgun_fans_its_pellets_evenly_about_the_aim()
        {
            GameHost.Run(game =>
            {
                Level level = Play(game, 9, "......", "1.....", "######");
                // 64 frames is a little more than the one second a weapon needs before it can
                // fire.
                game.Frames(64);
                Weapon gun = level.Player.CurWeapon;
                Press(game, Keys.F);
                // The six newest bullets are the pellets of the single shot just fired.
                Ammunition[] pellets = gun.bullets.Skip(gun.bullets.Count - 6).ToArray();
                Assert.All(pellets, p => Assert.True(p.Alive));
                // With the pellets spread evenly, their mean rotation matches the gun's rotation
                // to four decimal places.
                Assert.Equal(gun.Rotation, pellets.Average(p => p.Rotation), 4);
            });
        }

        [Fact]
        public void Every_part_of_the_player_takes_the_chosen_colour()
        {
            GameHost.Run(game =>
            {
                Player player = Play(game, 0, "......", "1.....", "######").Player;
                // The colour is a static option, so it is saved here and restored in finally,
                // which keeps it from leaking into other tests.
                PlayerColor chosen = OptionsMenuScreen.thePlayerColor;
                OptionsMenuScreen.thePlayerColor = PlayerColor.Red;
                try
                {
                    // Two frames give the player's update time to apply the new colour.
                    game.Frames(2);
                    // Every private AnimatedSprite field is checked, so a body part added later is
                    // covered without changing this test, and the field name is the failure
                    // message.
                    foreach (FieldInfo part in typeof(Player).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType == typeof(AnimatedSprite)))
                        Assert.True(Color.Red == ((AnimatedSprite)part.GetValue(player)).Color, part.Name);
                }
                finally
                {
                    OptionsMenuScreen.thePlayerColor = chosen;
                }
            });
        }

        [Fact]
        public void A_killed_enemy_fades_out_and_Spawn_brings_it_back_whole_fading_in()
        {
            GameHost.Run(game =>
            {
                Level level = Play(game, 0, "...............", "1.....C........", "###############");
                Enemy centroid = level.enemies.Single();
                // Read before the kill, so the check after respawning compares against the full
                // starting health.
                int health = centroid.Health;
                game.Frames(2);
                centroid.Kill();
                game.Frames(10);
                // The private colour field has faded all the way to Transparent within 10 frames
                // of the kill.
                Assert.Equal(Color.Transparent, GameHost.Private<Color>(centroid, "color"));

                centroid.CurState = Enemy.State.Spawn;
                // A single direct Update carries out the Spawn state without running the rest of
                // the game.
                centroid.Update(Frame);
                Assert.True(centroid.Alive);
                Assert.Equal(health, centroid.Health);
                Assert.Equal(856, centroid.Position.X);
                game.Frames(10);
                // The fade-in has reached opaque White within 10 frames.
                Assert.Equal(Color.White, GameHost.Private<Color>(centroid, "color"));
            });
        }

        [Fact]
        public void Crawlers_walk_along_the_ground_across_tile_seams_and_turn_at_a_wall()
        {
            GameHost.Run(game =>
            {
                Level level = LevelDataTests.FromRows(game,
                    "..............",
                    "#...G...z....1",
                    "##############");
                Enemy grub = level.enemies[0], bomboid = level.enemies.OfType<Bomboid>().Single();
                // Only the two enemies are updated, not the whole game, so the distances come from
                // their own movement alone.
                for (int i = 0; i < 60; i++)
                {
                    grub.Update(Frame);
                    bomboid.Update(Frame);
                }
                // 60 frames at 2 px a frame is 120 px, which is past the 100 px this needs.
                Assert.True(grub.Position.X < 256 - 100, "the gruboid walks left at 2 px a frame");
                // 60 frames at 1.44 px a frame is about 86 px, which is past the 80 px this needs.
                Assert.True(bomboid.Position.X < 512 - 80, "the bomboid walks left at 1.44 px a frame");

                for (int i = 0; i < 60; i++)
                    grub.Update(Frame);
                // The first 60 frames took the gruboid most of the way to the wall at the left end
                // of the row, and 60 more are enough for it to reach the wall and turn.
                Assert.Equal(Enemy.Direction.Right, grub.TheDirection); // turned at the wall
                Assert.True(grub.Position.X > 100);
            });
        }

        [Fact]
        public void Pick_ups_act_and_the_player_jumps_faces_reloads_drops_and_zooms()
        {
            GameHost.Run(game =>
            {
                // Boxes fall onto the player from above; s_0.txt puts a shard where he stands.
                string[] rows = Enumerable.Repeat("..........", 13).ToArray();
                rows[8] = ".........H";
                rows[9] = ".........J";
                rows[10] = ".........A";
                rows[11] = ".........1";
                rows[12] = "##########";
                Level level = Play(game, 1, rows);
                // 25 frames let the stacked boxes fall onto the player and act.
                game.Frames(25);
                Player player = level.Player;
                Weapon pistol = player.CurWeapon;
                Assert.Equal(50, level.ShardScore);
                Assert.Equal(50, level.Score);
                Assert.Equal(20, player.JumpPower);

                // The first heal uses the box up, so the second drop to 40 stays at 40.
                player.Health = 40; // hurt: the health box, left alone at full health, heals him once
                game.Frames(2);
                Assert.Equal(100, player.Health);
                player.Health = 40;
                game.Frames(2);
                Assert.Equal(40, player.Health);

                float floor = player.Position.Y;
                Press(game, Keys.Space, 10);
                // Space held for 10 frames lifts him more than 48 px above the floor.
                Assert.True(player.Position.Y < floor - 48);
                game.Frames(45);
                // He lands back exactly at the floor height recorded before the jump.
                Assert.Equal(floor, player.Position.Y);
                Press(game, Keys.Left);
                Assert.Equal(Player.Direction.Left, player.Facing);

                Press(game, Keys.F);
                Assert.Equal(7, pistol.iBulletsInClip);
                // Input is fed without running a frame, so the checks below show the reload alone,
                // before the ammo box acts.
                game.Screens().Input(new KeyboardState(Keys.R));
                Assert.Equal(8, pistol.iBulletsInClip);
                // The round that takes the clip from 7 to 8 comes out of iTotalBullets, which then
                // reads 39.
                Assert.Equal(39, pistol.iTotalBullets);
                game.Frames(1);
                Assert.Equal(40, pistol.iTotalBullets); // the ammo box, full until now, tops it up

                Press(game, Keys.Q);
                Assert.Null(player.CurWeapon);
                // The dropped pistol is also deactivated, not just unequipped.
                Assert.False(pistol.Active);
                Press(game, Keys.Z);
                Assert.Equal(Level.ZoomState.Medium, level.zoomState);
            });
        }

        [Fact]
        public void A_centroid_hurts_on_contact_and_a_thrown_grenade_kills_it_sets_off_a_barrel_and_breaks_a_block()
        {
            GameHost.Run(game =>
            {
                Level level = Play(game, 6,
                    "..........",
                    "..........",
                    "C1b*......",
                    "##########");
                Player player = level.Player;
                Enemy centroid = level.enemies.Single();
                // 64 frames let the centroid reach the player and hurt him, and let the grenade
                // become ready to throw.
                game.Frames(64);
                Assert.True(player.Health < 100, "the centroid pacing between the wall and the block hurts him");

                Press(game, Keys.F);
                Assert.Equal(Player.ArmState.Throwing, player.CurArmState);
                // Throwing one grenade leaves 4 in iTotalBullets.
                Assert.Equal(4, player.CurWeapon.iTotalBullets);
                // tiles is indexed [column, row], so [3, 2] is the '*' in the third row. The loop
                // allows up to 90 frames for the grenade to land and stops once both the kill and
                // the break have happened.
                for (int i = 0; i < 90 && (centroid.Alive || level.tiles[3, 2].Collision != TileCollision.Passable); i++)
                    game.Frames(1);
                Assert.False(centroid.Alive);
                Assert.Equal(TileCollision.Passable, level.tiles[3, 2].Collision);
                // The explosions list holds one entry at the barrel's position, set off by the
                // grenade.
                Assert.Contains(level.explosions, e => e.Position == new Vector2(128 + 23, 144 - 60 + 30)); // the barrel's
            });
        }

        [Fact]
        public void A_barrel_or_a_grenade_goes_off_once_when_two_causes_meet_in_one_frame()
        {
            GameHost.Run(game =>
            {
                // A barrel spent on the frame it lands hard.
                Level level = Play(game, 0, "......", "1..b..", "######");
                game.Frames(10);
                // items is a private list on Level, so it is read through reflection.
                NukeBarrel barrel = GameHost.Private<List<Item>>(level, "items").OfType<NukeBarrel>().Single();
                // With health at zero and a hard landing speed set on the same barrel, two reasons
                // to explode happen in the same frame.
                typeof(NukeBarrel).GetField("iHealth", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(barrel, 0);
                typeof(NukeBarrel).GetField("previousVelocity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(barrel, new Vector2(0, 5));
                game.Frames(1);
                Assert.False(barrel.Alive);
                // Both causes together produce exactly one explosion.
                Assert.Single(level.explosions);

                // A grenade that lands on the ground inside an enemy.
                level = Play(game, 6, "..........", "..........", "1....C....", "##########");
                Enemy centroid = level.enemies.Single();
                // Lets the player throw a grenade with the weapon he starts with, so that
                // level.projectiles holds one.
                game.Frames(30);
                Projectile grenade = level.projectiles.First();
                Rectangle box = grenade.BoundingRectangle, target = centroid.BoundingRectangle;
                grenade.Alive = true;
                // Moves the grenade so its centre lines up with the centroid's and its bottom sits
                // just above the ground. With the downward velocity, the next frame has it touch
                // the ground while it overlaps the enemy.
                grenade.Position += new Vector2(target.Center.X - box.Center.X, 3 * 48 - 1 - box.Bottom);
                grenade.Velocity = new Vector2(0, 4);
                // Nothing has exploded before that frame runs.
                Assert.Empty(level.explosions);
                game.Frames(1);
                Assert.False(grenade.Alive);
                Assert.Single(level.explosions);
            });
        }

        [Fact]
        public void Every_shipped_barrel_stays_put_through_2s_of_play_with_nobody_near()
        {
            GameHost.Run(game =>
            {
                foreach (string difficulty in new[] { "Easy", "Normal", "Hard" })
                {
                    ScreenManager screens = game.ClearScreens();
                    Campaign.data = new SaveGameData();
                    Campaign.Create(difficulty);
                    screens.AddScreen(new GamePlayScreen(false), PlayerIndex.One);
                    // Every difficulty needs level files 0 to 29, since ReadAllText throws on a
                    // missing one. Levels without a 'b' are skipped.
                    for (int n = 0; n < 30; n++)
                    {
                        string path = $"Content/Levels/{difficulty}/{n}.txt";
                        if (!File.ReadAllText(path).Contains('b'))
                            continue;
                        // Set one below n, so the next LoadNextLevel moves on to this level.
                        Campaign.LevelCount = n - 1;
                        Campaign.instance.LoadNextLevel(game.Services);
                        // The barrels are collected before anything runs, so a barrel that goes
                        // off is still in the array and shows up as not Alive.
                        NukeBarrel[] barrels = GameHost.Private<List<Item>>(Campaign.Level, "items").OfType<NukeBarrel>().ToArray();
                        game.Frames(1);
                        for (int i = 0; i < 120; i++) // 2 s more of play, undrawn
                            Campaign.instance.Update(Frame, game.Services);
                        Assert.All(barrels, b => Assert.True(b.Alive, path + ": a barrel went off"));
                        Assert.True(Campaign.Level.Player.Alive);
                    }
                }
            });
        }

        [Fact]
        public void Pausing_stops_play_opens_options_resumes_and_quits_to_the_title_after_asking()
        {
            GameHost.Run(game =>
            {
                Play(game, 0, "......", "1.....", "######");
                // Esc is ignored until a second has passed, so 64 frames leave a margin.
                game.Frames(64); // a pause needs a second of play since the screen came or the last pause
                Press(game, Keys.Escape);
                Assert.IsType<PauseMenuScreen>(Top(game));
                game.Frames(1); // the frame that was under way
                // Stored once the pause has taken effect, then compared after five more frames to
                // show the clock has stopped.
                TimeSpan time = GamePlayScreen.hud.time;
                game.Frames(5);
                Assert.Equal(time, GamePlayScreen.hud.time);

                Press(game, Keys.Down);
                Press(game, Keys.Down);
                Press(game, Keys.Enter);
                Assert.IsType<OptionsMenuScreen>(Top(game));
                Press(game, Keys.Escape);
                // Gives the options screen time to close and the pause menu time to come back on.
                game.Frames(32);
                Assert.IsType<PauseMenuScreen>(Top(game));
                // Two presses of Up undo the two presses of Down and return to the first entry.
                Press(game, Keys.Up);
                Press(game, Keys.Up);
                Press(game, Keys.Enter); // Resume Game
                game.Frames(20);
                Assert.True(GamePlayScreen.isActive);
                Assert.True(GamePlayScreen.hud.time > time);

                Press(game, Keys.Escape);
                // From the first entry, Up wraps round to the last one.
                Press(game, Keys.Up); // round to Quit Game
                Press(game, Keys.Enter);
                Assert.IsType<MessageBoxScreen>(Top(game));
                Press(game, Keys.Enter);
                // Allows up to 60 frames for the screens to finish leaving and the title to
                // appear.
                for (int i = 0; i < 60 && !(Top(game) is TitleScreen); i++)
                    game.Frames(1); // every screen leaves, then the loading screen adds the title's
                Assert.IsType<TitleScreen>(Top(game));
                // Every gameplay screen has gone, not just moved below the title.
                Assert.DoesNotContain(game.Screens().GetScreens(), s => s is GamePlayScreen);
            });
        }

        [Fact]
        public void Restart_level_asks_first_then_reloads_the_level_as_it_began()
        {
            GameHost.Run(game =>
            {
                Level level = Play(game, 1, "......", "1.....", "######");
                Press(game, Keys.D, 5);
                // With the 5 walking frames this makes 64, enough for Esc to open the pause menu.
                game.Frames(59);
                Press(game, Keys.Escape);
                Press(game, Keys.Down);
                Press(game, Keys.Enter);
                Assert.IsType<MessageBoxScreen>(Top(game));
                Press(game, Keys.Escape); // no
                // Lets the message box close so the pause menu is back on top.
                game.Frames(13);
                Assert.IsType<PauseMenuScreen>(Top(game));
                // Answering no leaves the same level instance in place.
                Assert.Same(level, Campaign.Level);

                // The highlight is still on the entry chosen before, so Enter opens the same
                // question again.
                Press(game, Keys.Enter);
                Press(game, Keys.Enter); // yes
                // A new level is loaded within the Enter input itself, before any frame runs.
                Assert.NotSame(level, Campaign.Level);
                Assert.Equal(1, Campaign.LevelCount);
                // The player starts again at X 0, even though he walked right before the restart.
                Assert.Equal(0, Campaign.Level.Player.Position.X);
                // The weapon comes back from the saved index 1, not from the weapon he was
                // holding.
                Assert.Equal("Pistol", Campaign.Level.Player.CurWeapon.Name);
                Assert.IsType<LevelBannerScreen>(Top(game));
            });
        }

        [Fact]
        public void Falling_off_brings_the_death_screen_and_select_restarts_the_level_unarmed()
        {
            GameHost.Run(game =>
            {
                Level level = Play(game, 1, "......", "1.....", "......"); // no floor
                // Allows up to 40 frames for the fall to end in the death screen.
                for (int i = 0; i < 40 && !(Top(game) is DeathScreen); i++)
                    game.Frames(1);
                Assert.IsType<DeathScreen>(Top(game));
                Press(game, Keys.Enter); // ignored until the screen has faded in
                Assert.Same(level, Campaign.Level);

                // Lets the death screen finish fading in so that Enter counts.
                game.Frames(32);
                Press(game, Keys.Enter);
                Assert.NotSame(level, Campaign.Level);
                // The restarted level starts him with no weapon, even though the saved index was
                // 1.
                Assert.Null(Campaign.Level.Player.CurWeapon);
                Assert.Equal(100, Campaign.Level.Player.Health);
                // The old gameplay screen may still be on the stack while it leaves, so only
                // screens that are not exiting are counted.
                Assert.Single(game.Screens().GetScreens(), s => s is GamePlayScreen && !s.IsExiting);
            });
        }

        [Fact]
        public void A_player_killed_in_the_air_gets_one_death_screen_once_he_lands()
        {
            GameHost.Run(game =>
            {
                Level level = Play(game, 1, "......", "1.....", "######");
                game.Frames(5);
                level.Player.Damage(100); // the blow knocks him up
                game.Frames(2);
                Assert.False(level.Player.Alive);
                // Two frames after the killing blow, the death screen still hasn't appeared while
                // he is in the air.
                Assert.IsType<GamePlayScreen>(Top(game));
                game.Frames(30);
                Assert.True(level.Player.Grounded);
                // Once he has landed there is exactly one death screen, not one for every frame he
                // spent dead.
                Assert.Single(game.Screens().GetScreens(), s => s is DeathScreen);
                Assert.Null(level.Player.CurWeapon);
            });
        }
    }
}
