/*
 * Loads levels through the game's own Level and Campaign code. FromRows builds a Level from text
 * rows written to a temporary file. The facts walk every campaign difficulty and the tutorial,
 * check that the player starts on the map's 1, and check that bad maps are refused with their
 * exact messages.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace Centroid.Tests
{
    public class LevelDataTests
    {
        /// <summary>
        /// A level from these rows, loaded by the game's Level as the tutorial's is (LevelCount 0: woods tiles,
        /// shard file s_-1). Call on the game thread.
        /// </summary>
        internal static Level FromRows(CentroidGame game, params string[] rows)
        {
            // A new Guid per call keeps two levels from sharing a file; the finally below deletes
            // it even when the Level constructor throws.
            string path = Path.Combine(Path.GetTempPath(), "centroid-level-" + Guid.NewGuid() + ".txt");
            File.WriteAllLines(path, rows);
            try
            {
                Campaign.LevelCount = -1;
                return new Level(game.Services, path);
            }
            finally { File.Delete(path); }
        }

        static void AssertPlayerStartsAtThe1(Level level, string path)
        {
            string[] rows = File.ReadAllLines(path);
            int y = Array.FindIndex(rows, r => r.Contains('1'));
            Assert.True(y >= 0, path + " has no 1");
            // Tiles are 64 by 48, so a 1 in column 3 of row 2 puts the player at (192, 96).
            Assert.Equal(new Vector2(rows[y].IndexOf('1') * 64, y * 48), level.Player.Position);
        }

        [Theory]
        [InlineData("Easy")]
        [InlineData("Normal")]
        [InlineData("Hard")]
        public void Every_level_loads_as_the_campaign_walks_through_them(string difficulty)
        {
            GameHost.Run(game =>
            {
                Campaign.Create(difficulty);
                // Thirty loads on one Campaign instance cover files 0 to 29 in order.
                for (int i = 0; i < 30; i++)
                {
                    Campaign.instance.LoadNextLevel(game.Services); // with its shard file s_i, and for 29 Boss.txt
                    Assert.Equal(i + 1, Campaign.LevelCount); // i.txt, not a wrap back to 0.txt
                    AssertPlayerStartsAtThe1(Campaign.Level, $"Content/Levels/{difficulty}/{i}.txt");
                }
                Assert.NotNull(Campaign.Level.trapezoid); // the boss
                Assert.False(Campaign.IsNextLevel(game.Services)); // the campaign ends after 29
            });
        }

        [Fact]
        public void The_tutorial_loads_as_a_new_campaign_opens_it()
        {
            GameHost.Run(game =>
            {
                Tutorial.Create(game.Content);
                Campaign.Create("Normal");
                Tutorial.instance.LoadTutorialLevel(game.Services);
                AssertPlayerStartsAtThe1(Tutorial.Level, "Content/Levels/Tutorial.txt");
                Assert.True(Tutorial.Level.Width * 64 - 32 > 6080, "the player must walk past the last hint, at X 6080");
            });
        }

        [Fact]
        public void A_ragged_map_and_a_map_without_a_start_are_refused()
        {
            GameHost.Run(game =>
            {
                Exception ragged = Assert.Throws<Exception>(() => FromRows(game, "1...", "###"));
                Assert.Equal("The length of line 2 is different from all preceeding lines.", ragged.Message);
                Exception noStart = Assert.Throws<NotSupportedException>(() => FromRows(game, "....", "####"));
                Assert.Equal("A level must have a starting point.", noStart.Message);
            });
        }
    }
}
