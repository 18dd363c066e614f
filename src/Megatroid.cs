/*
 * Defines a large ground enemy that walks, turns and jumps by probing level tiles around it, and
 * tilts its sprite while airborne. The constructor creates ten Gruboids, marks them dead and adds
 * them to level.enemies. Kill revives them, scatters them beside the Megatroid and makes them
 * jump. PlayerSeeking is switched off whenever the enemy turns around, and Update switches it back
 * on after two seconds.
 */
using System;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Centroid
{
    class Megatroid:Enemy
    {
        private Random rnd = new Random();
        
        /// <summary>
        /// Milliseconds since PlayerSeeking was switched off; it is reset when it reaches 2000.
        /// </summary>
        private float seekingTimer;

        /// <summary>
        /// Stay in level.enemies from the start, but dead, until Kill revives them.
        /// </summary>
        Gruboid[] grubs = new Gruboid[10];

        #region initialization
        public Megatroid(ContentManager content, Vector2 position, float speed, bool healthBar, Level level)
        {


            this.TheDirection = Direction.Left;
            for (int i = 0; i < 10; i++)
            {
                grubs[i] = new Gruboid(content, v2Position, 0, false, level);
                grubs[i].Alive = false;
                level.enemies.Add(grubs[i]);
            }

            this.PlayerSeeking = true;

            // Eight frames of 128 by 64 pixels, starting at row 30. At 0.125 s per frame, one loop
            // takes about a second.
            this.AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Enemies//megatroid"),
                0, 30, 128, 64, 8);
            this.AnimatedSprite.FrameLength = 0.125f;
            this.DamageAmount = 20;
            this.Health = 500;
            
            // The centre of a 128 by 64 frame, so the sprite turns about its middle when tilted.
            this.Origin = new Vector2(64, 32);
            this.AnimatedSprite.Origin = new Vector2(64, 32);

            LoadContent(content, position, speed, healthBar, level);
            LoadContent(1,position,new Rectangle(6,31,115,33), level);
        }

        #endregion

        #region update
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            GetRotation();

            if (!this.PlayerSeeking)
            {
                seekingTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (seekingTimer >= 2000)
                {
                    seekingTimer = 0;
                    this.PlayerSeeking = true;
                }
            }

            if (this.Grounded)
            {
                this.v2Acceleration.Y = 0;

                // TheDirection is used as a signed integer, and each turn multiplies it by −1. For
                // example, with X = 200, a bounding width of 112 (a quarter is 28, by integer
                // division), direction 1 and tiles 40 wide, p = 228, so x = 5 + 1 + 1 = 7.
                float p = (Position.X + (this.BoundingRectangle.Width / 4) * (int)this.TheDirection);

                int x = ((int)Math.Floor(p / Tile.Width)) + (int)this.TheDirection + 1;
                int y = ((int)Math.Floor(Position.Y / Tile.Height)) + 1;
                
                // At or beyond the level's right edge in tiles, the enemy turns and stops seeking.
                if (x >= this.Level.Width)
                {
                    this.TheDirection = (Direction)(-1 * (int)this.TheDirection);
                    this.PlayerSeeking = false;
                }

                // Turns when the tile at (x−1, y−1) and the tile at (x+1, y) are both solid, where
                // solid means impassable or breakable.
                if ((this.Level.GetCollision(x - 1, y - 1) == TileCollision.Impassable || this.Level.GetCollision(x - 1, y - 1) == TileCollision.Breakable) && (this.Level.GetCollision(x + 1, y) == TileCollision.Impassable || this.Level.GetCollision(x + 1, y) == TileCollision.Breakable))
                {
                    this.TheDirection = (Direction)(-1 * (int)this.TheDirection);
                    this.PlayerSeeking = false;
                }

                else if ((this.Level.GetCollision(x, y - 2) == TileCollision.Impassable || this.Level.GetCollision(x, y - 2) == TileCollision.Breakable) && (this.Level.GetCollision(x, y - 1) == TileCollision.Impassable || this.Level.GetCollision(x, y - 1) == TileCollision.Breakable) && (this.Level.GetCollision(x, y) == TileCollision.Impassable || this.Level.GetCollision(x, y) == TileCollision.Breakable))
                {
                    this.TheDirection = (Direction)(-1 * (int)this.TheDirection);
                    this.PlayerSeeking = false;
                }
                else if (this.Level.GetCollision(x, y+1) == TileCollision.Passable || (this.Level.GetCollision(x, y) == TileCollision.Impassable || this.Level.GetCollision(x, y) == TileCollision.Breakable))
                {
                    this.Jump(new Vector2(0, 65));
                }
            }
        }

        #endregion


        
        public override void Kill()
        {
            // The grubs are reset before Alive is checked, so each call revives and repositions
            // all ten. Each is placed 0 to 100 pixels to the right at the same height, faces the
            // Megatroid's way and jumps with force 50.
            for (int i = 0; i < 10; i++)
            {
                grubs[i].Alive = true;
                grubs[i].Jump(new Vector2(0, 50));
                grubs[i].Position = new Vector2(Position.X + MathHelper.Lerp(0f, 100f, (float)rnd.NextDouble()), Position.Y);
                grubs[i].TheDirection = this.TheDirection;
            }

            // The death sound plays only on the change from alive to dead.
            if (this.Alive)
            {
                this.Alive = false;
                CentroidGame.sfxAudio.PlaySound("megatroiddeath");
            }
            
        }

        public override void Jump(Vector2 force)
        {
            if (this.Alive)
            {
                if (this.Grounded)
                {
                    this.Grounded = false;

                    // The force's Y is negated, so a positive force pushes the enemy up the
                    // screen.
                    this.v2Acceleration.Y = -force.Y;
                    this.v2Acceleration.X = force.X;

                    if (this.Level != null)
                    {
                        // The jump sound plays only when the player is within 160 pixels
                        // horizontally and 200 vertically.
                        if((MathHelper.Distance(v2Position.X,this.Level.Player.v2Position.X) <= 160) && (MathHelper.Distance(v2Position.Y,this.Level.Player.v2Position.Y) <= 200))
                            CentroidGame.sfxAudio.PlaySound("megatroidjump");
                    }
                }
            }
        }

        #region rotation
        private void GetRotation()
        {
            Vector2 normalize;

            // Tilt applies only in the air and when the vertical speed is at least 0.3 in either
            // direction; otherwise the rotation is reset to 0.
            if (!this.Grounded && ((this.v2Velocity.Y >= 0.3f) || (this.v2Velocity.Y <= -0.3f)))
            {
                normalize = Vector2.Normalize(v2Velocity);

                if (normalize.Length() > 0.8f)
                {
                    if (Facing == 1)
                    {
                        // Tilt is a fifth of the heading angle, and for Facing 1 the vector is
                        // negated. For example, velocity (3, 4) normalizes to (0.6, 0.8), giving
                        // atan2 0.927 and a tilt of 0.185 rad. For Facing 1, atan2(−0.8, −0.6) =
                        // −2.214 gives −0.443 rad.
                        this.AnimatedSprite.Rotation = (((float)Math.Atan2(-normalize.Y, -normalize.X))) * 0.2f;
                    }
                    else
                    {
                        this.AnimatedSprite.Rotation = (((float)Math.Atan2(normalize.Y, normalize.X))) * 0.2f;
                    }
                }
            }
            else
                this.AnimatedSprite.Rotation = 0;
        }
        #endregion

    }
}
