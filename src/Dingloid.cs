/*
 * Dingloid enemy that patrols left and right, turning at walls, ledges and the level's right edge,
 * and tilts its sprite to follow its flight while airborne. The constructor sets up the sprite,
 * health and damage before handing off to the base loaders. Each Update runs the base update, then
 * GetRotation, then the turn-around checks. The turn checks use fDirectionTimer, so a reversal is
 * only allowed after 500 ms on the ground. Jump only launches from the ground and plays its sound
 * only when the player is close.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Centroid
{
    /// <summary>
    /// Ding the Dingloid, sly and cunning, hates bighairies and their retaliation.
    /// </summary>
    class Dingloid : Enemy
    {

        /// <summary>
        /// Milliseconds spent grounded since the last wall or ledge turn; it must reach 500 before
        /// another turn, so the enemy cannot flip back and forth on consecutive frames.
        /// </summary>
        float fDirectionTimer=0;
        
        public Dingloid(ContentManager content, Vector2 position, float speed, bool healthBar, Level level)
        {
            PlayerSeeking = false;
            TheDirection = Direction.Left;
            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>(@"Enemies//dingloid"), 0, 0, 64, 64, 6);
            AnimatedSprite.FrameLength = 0.16f;
            DamageAmount = 10;
            Health = 200;
            Origin = new Vector2(32, 32);
            
            LoadContent(content, position, speed, healthBar, level);

            AnimatedSprite.Origin = new Vector2(32, 32);
            LoadContent(0, position, new Rectangle(13, 26, 51, 17), level);
            
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            GetRotation();

            // Projects half the bounding width forward along the signed direction value to find
            // the leading edge. For example, Position.X 200, a 40-wide box, direction value 1 and
            // tiles 32 wide give frontX 220 and x = 6 + 1 = 7.
            float frontX = Position.X + ((BoundingRectangle.Width / 2) * (int)TheDirection);
            int x = (int)Math.Floor(frontX / Tile.Width) + (int)TheDirection;
            int y = (int)Math.Floor(v2Position.Y / Tile.Height);

            if (x >= this.Level.Width)
            {
                // Multiplying by -1 flips the sign of the direction value, turning it into the
                // opposite direction; this edge turn is not gated by the timer.
                TheDirection = (Direction)(-1 * (int)TheDirection);
                PlayerSeeking = false;

            }

            if (Grounded)
            {
                if (Facing == 1 && fDirectionTimer >= 500)
                {
                    // Turns when the tile ahead is solid or breakable, or when the tile below it
                    // is passable, which means a ledge drop.
                    if (this.Level.GetCollision(x + 1, y) == TileCollision.Impassable ||
                        this.Level.GetCollision(x + 1, y) == TileCollision.Breakable ||
                        this.Level.GetCollision(x + 1, y + 1) == TileCollision.Passable )
                    {
                        fDirectionTimer = 0;
                        TheDirection = (Direction)(-1 * (int)TheDirection);
                    }
                }

                // When facing the other way the checked column is x itself rather than x + 1.
                if (Facing == 0 && fDirectionTimer >= 500)
                {
                    if (this.Level.GetCollision(x, y) == TileCollision.Impassable ||
                        this.Level.GetCollision(x, y) == TileCollision.Breakable ||
                        this.Level.GetCollision(x, y + 1) == TileCollision.Passable )
                    {
                        fDirectionTimer = 0;
                        TheDirection = (Direction)(-1 * (int)TheDirection);
                    }
                }

                // The timer only advances while grounded, so airborne time does not count toward
                // the 500 ms gate.
                fDirectionTimer += gameTime.ElapsedGameTime.Milliseconds;
            }
        }

        public override void Jump(Vector2 force)
        {
            if (Alive)
            {
                if (Grounded)
                {
                    // Clearing Grounded here blocks a second jump until the enemy lands again.
                    Grounded = false;
                    // The vertical force is negated so a positive force.Y pushes the enemy up the
                    // screen.
                    v2Acceleration.Y = -force.Y;
                    v2Acceleration.X = force.X;
                    if (Level != null)
                    {
                        
                        // The jump sound plays only when the player is within 80 units
                        // horizontally and 100 vertically.
                        if (MathHelper.Distance(v2Position.X, Level.Player.v2Position.X) <= 80f
                            && MathHelper.Distance(v2Position.Y, Level.Player.v2Position.Y) <= 100f)
                            
                        CentroidGame.sfxAudio.PlaySound("dingloidjump");
                    }
                }
            }
        }

        /// <summary>
        /// Make sure the Dingloid always faces the right direction while jumping
        /// </summary>
        private void GetRotation()
        {
            Vector2 normVelocity;
            // The sprite stays upright on the ground and when vertical speed is within ±0.3, so
            // small bumps do not tilt it.
            if (Grounded || (v2Velocity.Y < 0.3f && v2Velocity.Y > -0.3f))
            {
                AnimatedSprite.Rotation = 0;
            }
            else
            {
                normVelocity = Vector2.Normalize(v2Velocity);

                if (normVelocity.Length() > 0.8f)
                {
                    // When facing one way the velocity is negated so the angle is measured against
                    // the sprite's facing, and both branches scale the angle by 0.6 to soften the
                    // tilt. For example, a normalized (0.6, -0.8) with Facing 0 gives atan2 ≈
                    // -0.927 rad, about -0.556 after scaling.
                    if (Facing == 1)
                    {
                        AnimatedSprite.Rotation = (float)Math.Atan2(-normVelocity.Y, -normVelocity.X) * .6f;
                    }
                    else
                    {
                        AnimatedSprite.Rotation = (float)Math.Atan2(normVelocity.Y, normVelocity.X) * .6f;
                    }
                }
            }
        }
    }
}
