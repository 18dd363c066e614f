/*
 * Checks a GameObject's own movement against a small hand-made level. Put loads a 32 by 32 object
 * into a Level built from text rows, and Step drives it with Update for a given number of 1/60 s
 * frames. Each case then reads Position, Grounded and BoundingRectangle to check that gravity
 * builds up, the object lands on the floor, it stands on a platform reached from above or from
 * below, and it stops against the wall.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace Centroid.Tests
{
    public class GameObjectTests
    {
        // Cells are 64 x 48: the floor's top is at y 240, the platform spans x 320-384 with its top at y 96, and
        // the wall's left face is at x 448.
        static readonly string[] Map =
        {
            "1.......",
            "........",
            ".....-.#",
            ".......#",
            ".......#",
            "########",
        };

        /// <summary>
        /// The same GameTime serves every frame, so elapsed time is always 1/60 s while total time
        /// stays at zero.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

        static GameObject Put(Level level, float x, float y)
        {
            GameObject o = new GameObject();
            o.LoadContent(1, new Vector2(x, y), new Rectangle(0, 0, 32, 32), level);
            return o;
        }

        static void Step(GameObject o, int frames)
        {
            for (int i = 0; i < frames; i++)
                o.Update(true, true, Frame);
        }

        [Fact]
        public void Falls_faster_and_faster_then_lands_on_solid_ground()
        {
            GameHost.Run(game =>
            {
                GameObject o = Put(LevelDataTests.FromRows(game, Map), 64, 0);
                float y0 = o.Position.Y;
                Step(o, 1);
                float y1 = o.Position.Y;
                Step(o, 1);
                // A larger drop in the second frame than in the first shows the fall speeding up
                // rather than moving at a fixed rate.
                Assert.True(y1 > y0 && o.Position.Y - y1 > y1 - y0);
                Assert.False(o.Grounded);

                // From y 0 the bottom starts at 32 and must reach the floor top at 240; the 30
                // frames after that show it stays there without sinking or bouncing.
                Step(o, 60);
                Assert.True(o.Grounded);
                Assert.Equal(240, o.BoundingRectangle.Bottom);
                Step(o, 30);
                Assert.True(o.Grounded);
                Assert.Equal(240, o.BoundingRectangle.Bottom);
            });
        }

        [Fact]
        public void Stands_on_a_platform_that_it_can_jump_up_through()
        {
            GameHost.Run(game =>
            {
                Level level = LevelDataTests.FromRows(game, Map);
                GameObject dropped = Put(level, 336, 0);
                Step(dropped, 60);
                Assert.True(dropped.Grounded);
                Assert.Equal(96, dropped.BoundingRectangle.Bottom);

                // From under the platform, an enemy's jump carries it up through and it comes down on top.
                GameObject jumper = Put(level, 336, 150);
                jumper.v2Acceleration = new Vector2(0, -65);
                Step(jumper, 90);
                Assert.True(jumper.Grounded);
                Assert.Equal(96, jumper.BoundingRectangle.Bottom);
            });
        }

        [Fact]
        public void Walking_into_a_wall_stops_at_its_face()
        {
            GameHost.Run(game =>
            {
                // At x 380 the object spans 380 to 412 and already rests on the floor (208 + 32 =
                // 240), so only the sideways move is at stake; a right edge of 448 means it
                // stopped with x at 416.
                GameObject o = Put(LevelDataTests.FromRows(game, Map), 380, 208);
                o.v2Velocity.X = 4;
                Step(o, 30);
                Assert.Equal(448, o.BoundingRectangle.Right);
                Assert.True(o.Grounded);
                Assert.Equal(240, o.BoundingRectangle.Bottom);
            });
        }
    }
}
