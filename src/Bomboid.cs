/*
 * A large ground enemy that patrols, turns at walls and at the level edge, hops over gaps and
 * steps, spits an acid missile at the player, and releases ten grubs when killed. The constructor
 * creates its grubs (dead) and its acid pool up front and adds them to the level's lists, so the
 * level updates and draws them. Each frame, Update advances the timers, places the mouth, calls
 * Spit, sets the tilt and then probes tiles. Every turn clears PlayerSeeking, and a timer restores
 * it after two seconds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Centroid
{
    class Bomboid : Enemy
    {
        /// <summary>
        /// Grubs are created dead and kept here so that Kill can revive them without loading
        /// content.
        /// </summary>
        private Gruboid[] grubs = new Gruboid[10];
        private Acid[] acid = new Acid[iAcidCount];
        private Random rnd = new Random();
        /// <summary>
        /// Both in milliseconds: seekingTimer counts time since the last turn, and spitTimer runs
        /// the spit cycle.
        /// </summary>
        private float seekingTimer, spitTimer;
        private const int iAcidCount = 1;
        /// <summary>
        /// Milliseconds since the last shot; Spit needs at least 400 before it fires again.
        /// </summary>
        private float fTimer;
        /// <summary>
        /// Offset from v2Position to the point where shots start, chosen by facing in Update.
        /// </summary>
        private Vector2 mouthOffset;

        public Bomboid(ContentManager content, Vector2 position, float speed, bool healthBar, Level level)
            : base()
        {
            TheDirection = Direction.Left;
            for (int i = 0; i < 10; i++)
            {
                grubs[i] = new Gruboid(content, v2Position, 0, false, level);
                grubs[i].Alive = false;
                level.enemies.Add(grubs[i]);
            }
            for (int i = 0; i < iAcidCount; i++)
            {
                acid[i] = new Acid();
                acid[i].LoadContent(content, level, true);
                acid[i].v2Position = Position;
                level.acid.Add(acid[i]);
            }
            PlayerSeeking = true;

            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Enemies//bomboid"), 0, 30, 128, 64, 8);
            AnimatedSprite.FrameLength = 0.125f;
            DamageAmount = 20;
            Health = 500;
            Origin = new Vector2(64,32);
            AnimatedSprite.Origin = new Vector2(64, 32);

            LoadContent(content, position, speed, healthBar, level);
            // The collision box is 115 by 33 pixels, starting at (6, 31) inside the 128 by 64
            // frame.
            LoadContent(1.0f, position, new Rectangle(6, 31, 115, 33), level);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            spitTimer += gameTime.ElapsedGameTime.Milliseconds;
            fTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (Facing == 1) mouthOffset = new Vector2(12, 46);
            else mouthOffset = new Vector2(116, 46);

            Spit(gameTime);

            GetRotation();

            // Each missile copies the current facing every frame, so its frame and rotation mirror
            // with the body.
            foreach (Acid a in acid)
            {
                a.Facing = Facing;
            }

            if (!PlayerSeeking)
            {
                seekingTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (seekingTimer >= 2000)
                {
                    seekingTimer = 0;
                    PlayerSeeking = true;
                }
            }
            

            if (Grounded)
            {
                v2Acceleration.Y = 0;

                // The probe point lies a quarter of the box width ahead of Position, with
                // TheDirection used as the sign.
                float X = (Position.X + ((BoundingRectangle.Width/4) * (int)TheDirection));

                // Taking TheDirection as plus or minus one, the added TheDirection + 1 makes the
                // probed column two tiles past the probe point's column when facing right, and the
                // same column when facing left; yTile is the row below Position.
                int xTile = (int)(Math.Floor(X / Tile.Width)) + (int)TheDirection + 1;
                int yTile = (int)(Math.Floor(Position.Y / Tile.Height)) + 1;

                // Walking off the right edge of the level turns the enemy back.
                if (xTile >= Level.Width)
                {
                    TheDirection = (Direction)((int)TheDirection * -1);
                    PlayerSeeking = false;
                }

                // The enemy turns when both the tile one up and behind the probed column and the
                // tile one down and beyond it are solid.
                if ((Level.GetCollision(xTile - 1, yTile - 1) == TileCollision.Impassable || Level.GetCollision(xTile - 1, yTile - 1) == TileCollision.Breakable) &&
                    (Level.GetCollision(xTile + 1, yTile) == TileCollision.Impassable || Level.GetCollision(xTile + 1, yTile) == TileCollision.Breakable))
                {
                    TheDirection = (Direction)((int)TheDirection * -1);
                    PlayerSeeking = false;
                }
                else
                {
                    // If the tiles on the way won't block the enemy, then continue straight

                    if ((Level.GetCollision(xTile, yTile - 2) == TileCollision.Impassable || Level.GetCollision(xTile, yTile - 2) == TileCollision.Breakable) &&
                        (Level.GetCollision(xTile, yTile - 1) == TileCollision.Impassable || Level.GetCollision(xTile, yTile - 1) == TileCollision.Breakable) &&
                         (Level.GetCollision(xTile, yTile) == TileCollision.Impassable || Level.GetCollision(xTile, yTile) == TileCollision.Breakable))
                    {
                        // This is reached when the column at xTile is solid in all three rows from
                        // yTile - 2 down to yTile; that is too tall to jump, so the enemy turns.
                        TheDirection = (Direction)((int)TheDirection * -1);
                        PlayerSeeking = false;
                    }
                    else
                    {
                        // The enemy jumps when there is no floor below the probed column (a gap)
                        // or the tile at its own level is solid (a step).
                        if (Level.GetCollision(xTile, yTile + 1) == TileCollision.Passable || 
                            (Level.GetCollision(xTile, yTile) == TileCollision.Impassable || Level.GetCollision(xTile, yTile) == TileCollision.Breakable))
                        {
                            Jump(new Vector2(0, 65));
                        }
                    }
                }
            }

        }

        public override void Kill()
        {
            // The ten grubs are scattered over up to 100 pixels to the right of the body, each
            // hopping and walking the way the enemy faced.
            for (int i = 0; i < 10; i++)
            {
                grubs[i].Alive = true;
                grubs[i].Jump(new Vector2(0, 50));
                grubs[i].Position = new Vector2(Position.X + MathHelper.Lerp(0, 100, (float)rnd.NextDouble()), Position.Y);
                grubs[i].TheDirection = this.TheDirection;
            }
            // The grubs are reset on every call, but the death sound plays only on the call that
            // ends the life.
            if (Alive)
            {
                Alive = false;
                CentroidGame.sfxAudio.PlaySound("megatroiddeath");
            }
        }

        public override void Jump(Vector2 force)
        {
            if (Alive)
            {
                if (Grounded)
                {
                    Grounded = false;
                    // The force is applied through acceleration, with a positive force.Y pushing
                    // upward; clearing Grounded means only one jump can start until the enemy
                    // lands.
                    v2Acceleration.Y = -force.Y;
                    v2Acceleration.X = force.X;
                    if (Level != null)
                    {
                        // The jump sound plays only when the player is within 160 pixels
                        // horizontally and 200 vertically.
                        if (MathHelper.Distance(v2Position.X, Level.Player.v2Position.X) <= 160 && MathHelper.Distance(v2Position.Y, Level.Player.v2Position.Y) <= 200)
                            CentroidGame.sfxAudio.PlaySound("megatroidjump");
                    }
                }
            }
        }

        private void GetRotation()
        {
            // The sprite stays upright on the ground or while vertical speed is within ±0.3;
            // otherwise it tilts by a fifth of the travel angle, so velocity (1, 1) gives 0.785 ×
            // 0.2, about 0.16 radians.
            if (Grounded || v2Velocity.Y < 0.3f && v2Velocity.Y > -0.3f)
                this.AnimatedSprite.Rotation = 0;
            else
            {
                Vector2 normVelocity = Vector2.Normalize(v2Velocity);
                if (normVelocity.Length() > 0.8f)
                {
                    if (Facing == 1)
                    {
                        this.AnimatedSprite.Rotation = (float)(Math.Atan2(-normVelocity.Y, -normVelocity.X)) * 0.2f;
                    }
                    else
                    {
                        this.AnimatedSprite.Rotation = (float)(Math.Atan2(normVelocity.Y, normVelocity.X)) * 0.2f;
                    }
                }
            }
        }

        public void Spit(GameTime gt)
        {
            float msElapsed = gt.ElapsedGameTime.Milliseconds;

            // Shots can go out only while spitTimer is between 2000 and 2300 ms; the reset below
            // makes the cycle about 2.3 seconds long.
            if (spitTimer >= 2000)
            {
                for (int i = 0; i < iAcidCount; i++)
                {
                    if (!acid[i].Alive)
                    {
                        if (fTimer >= 400)
                        {
                            fTimer = 0;
                            Vector2 realPosition = v2Position + mouthOffset;
                            Vector2 diff;
                            // diff.X is always a distance, while diff.Y is negative when the
                            // player is above the mouth, so the angle aims upward or downward.
                            if (Level.Player.Position.Y < realPosition.Y)
                                diff = new Vector2(MathHelper.Distance(Level.Player.Position.X, realPosition.X), -MathHelper.Distance(Level.Player.Position.Y, realPosition.Y));
                            else
                                diff = new Vector2(MathHelper.Distance(Level.Player.Position.X, realPosition.X), MathHelper.Distance(Level.Player.Position.Y, realPosition.Y));
							
							float angle = (float)(Math.Atan(diff.Y/diff.X));
							acid[i].v2Velocity = Vector2.Zero;

							// A player closer than 300 gets an aimed shot: a player 100 pixels
							// ahead and 100 above gives diff (100, -100), angle -π/4 and direction
							// (1, -0.707). A farther player gets a flat shot along TheDirection.
							if (diff.Length() < 300) 
							{
								// The horizontal part is -1 for Facing 1 and +1 otherwise, and
								// speed scales with frame time, so a 16 ms frame gives 0.02 × 16 =
								// 0.32.
								if (Facing == 1)
									acid[i].Launch(realPosition, new Vector2(-(float)Math.Cos(0), (float)Math.Sin(angle)), 0.02f*msElapsed);
								else
                                    acid[i].Launch(realPosition, new Vector2((float)Math.Cos(0), (float)Math.Sin(angle)), 0.02f * msElapsed);
							}
							else
								acid[i].Launch(realPosition, new Vector2((int)TheDirection, 0), 0.02f*msElapsed);
                        }
                    }
                }
            }
            if (spitTimer >= 2300)
                spitTimer = 0;
        }
    }
}
