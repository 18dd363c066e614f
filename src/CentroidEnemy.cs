using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    /// <summary>
    /// The common crawler: patrols the ground and turns at walls, breakable blocks and ledges.
    /// The title screen makes some with no level; those only crawl and hop.
    /// </summary>
    class Centroid : Enemy
    {
        public Centroid(ContentManager content, Vector2 position, float speed, bool healthBar, Level level)
        {
            TheDirection = Direction.Left;
            PlayerSeeking = false;
            // Eight 64x64 frames; the second row (FrameY 64) is the right-facing one.
            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Enemies//centroid"), 0, 0, 64, 64, 8);
            AnimatedSprite.FrameLength = 0.16f;
            DamageAmount = 5;
            Health = 100;
            Origin = new Vector2(32, 32);

            LoadContent(content, position, speed, healthBar, level);

            AnimatedSprite.Origin = new Vector2(32, 32);
            // Body box inside the frame; its bottom is the frame's row 48, so a centroid placed
            // at a cell's top-left corner stands on the cell below.
            LoadContent(1, position, new Rectangle(12, 28, 40, 20), level);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (Level == null || !Grounded)
                return;

            // The tile just past the front edge of the body, in the row it walks in.
            Rectangle bounds = BoundingRectangle;
            int x = (int)Math.Floor((TheDirection == Direction.Left ? bounds.Left - 1 : bounds.Right) / (float)Tile.Width);
            int y = (bounds.Bottom - 1) / Tile.Height;
            TileCollision ahead = Level.GetCollision(x, y);
            if (ahead == TileCollision.Impassable || ahead == TileCollision.Breakable ||
                Level.GetCollision(x, y + 1) == TileCollision.Passable)
                TheDirection = (Direction)(-(int)TheDirection);
        }
    }
}
