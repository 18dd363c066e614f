/*
 * An enemy that walks, jumps over low obstacles, turns at tall walls or the level's right edge,
 * and spits acid. The constructor builds three Acid projectiles and adds them to level.acid.
 * Update runs the base update, advances the timers, fires acid, and tilts the sprite while
 * airborne. It turns player seeking back on 2 s after a turn, then inspects tiles ahead while
 * grounded to choose between turning and jumping. Acid is fired in a 300 ms window starting at
 * 2000 ms of spitTimer, at most one shot per 100 ms.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class Stingoid : Enemy
    {
        float seekingTimer;
        float spitTimer;
        float fTimer;
        Acid[] acid;

        Random rnd;

        Vector2 stingerPosition;


        public Stingoid(ContentManager content, Vector2 position, float speed, bool healthBar, Level level)
        {
            // Seeding from the spawn X gives stingoids at different X positions different spit
            // timings and spread.
            rnd = new Random((int)position.X);

            acid = new Acid[3];
            for (int i = 0; i < 3; i++)
            {
                acid[i] = new Acid();
                acid[i].LoadContent(content, level, false);
                acid[i].v2Position = Position;
                level.acid.Add(acid[i]);
                }

            // The random start of 0–2000 ms delays the first volley by up to 2 s, which staggers
            // stingoids that spawn together.
            spitTimer = MathHelper.Lerp(0f, 2000f, (float)rnd.NextDouble());

            PlayerSeeking = true;
            this.AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Enemies//stingoid"), 0, 0, 64, 64, 6);
            TheDirection = Direction.Left;
            this.AnimatedSprite.FrameLength = .16f;

            DamageAmount = 10;
            Health = 200;

            LoadContent(content, position, speed, healthBar, level);
            LoadContent(1f, position, new Rectangle(13, 26, 51, 17), level);

            // (32, 32) is the center of the 64 by 64 frame, so the tilt set in GetRotation pivots
            // around the middle of the sprite.
            Origin = new Vector2(32, 32);
            this.AnimatedSprite.Origin = new Vector2(32, 32);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            spitTimer += gameTime.ElapsedGameTime.Milliseconds;
            fTimer += gameTime.ElapsedGameTime.Milliseconds;

            Spit();
            GetRotation();

            // After a turn, seeking stays off until 2000 ms have accumulated, then the timer
            // resets and seeking resumes.
            if (!PlayerSeeking)
            {
                seekingTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (seekingTimer >= 2000)
                {
                    seekingTimer = 0;
                    PlayerSeeking = true;
                }
            }

            if (this.Level != null)
            {
                if (Grounded)
                {
                    // Clearing vertical acceleration on the ground stops a jump's upward push from
                    // carrying over.
                    v2Acceleration.Y = 0;
                    // TheDirection is used as +1 or -1. The x point is the bounding-box edge on
                    // the moving side, and tileX is one tile past the tile holding that point.
                    // With X 100, width 40, direction -1 and tile width 40, x is 80, floor(80 /
                    // 40) = 2, and tileX is 1.
                    float xWithDirection = Position.X + (BoundingRectangle.Width / 2) * (int)TheDirection;
                    int tileX = (int)Math.Floor(xWithDirection / Tile.Width) + (int)TheDirection;
                    int tileY = (int)Math.Floor(v2Position.Y / Tile.Height);

                    // Reaching the level's width negates the direction value and turns seeking off
                    // for 2 s.
                    if (tileX >= this.Level.Width)
                    {
                        TheDirection = (Enemy.Direction)(-1 * (int)TheDirection);
                        PlayerSeeking = false;
                    }

                    // Here "solid" means Impassable or Breakable. A turn happens on a solid tile
                    // ahead plus a solid tile one column further and one row up, with non-passable
                    // ground below it. A turn also happens on a three-high solid column ahead with
                    // no platform beside it. Otherwise, one solid tile ahead or a gap below the
                    // next tile triggers a 65-strength jump.
                    if (Facing == 1)
                    {
                        stingerPosition = new Vector2(v2Position.X + 18, v2Position.Y - 8);

                        if (((this.Level.GetCollision(tileX + 1, tileY) == TileCollision.Impassable ||
                            this.Level.GetCollision(tileX + 1, tileY) == TileCollision.Breakable) &&
                            (this.Level.GetCollision(tileX + 2, tileY - 1) == TileCollision.Impassable ||
                            this.Level.GetCollision(tileX + 2, tileY - 1) == TileCollision.Breakable)) &&
                            this.Level.GetCollision(tileX + 2, tileY + 1) != TileCollision.Passable)
                        {
                            TheDirection = (Enemy.Direction)(-1 * (int)TheDirection);
                            PlayerSeeking = false;
                        }
                        else if (((this.Level.GetCollision(tileX + 1, tileY - 2) == TileCollision.Impassable ||
                            this.Level.GetCollision(tileX + 1, tileY - 2) == TileCollision.Breakable) &&
                            (this.Level.GetCollision(tileX + 1, tileY - 1) == TileCollision.Impassable ||
                            this.Level.GetCollision(tileX + 1, tileY - 1) == TileCollision.Breakable) &&
                            (this.Level.GetCollision(tileX + 1, tileY) == TileCollision.Impassable ||
                            this.Level.GetCollision(tileX + 1, tileY) == TileCollision.Breakable)) &&
                            this.Level.GetCollision(tileX + 2, tileY - 1) != TileCollision.Platform)
                        {
                            TheDirection = (Enemy.Direction)(-1 * (int)TheDirection);
                            PlayerSeeking = false;
                        }
                        else if (this.Level.GetCollision(tileX + 1, tileY) == TileCollision.Impassable ||
                                 this.Level.GetCollision(tileX + 1, tileY) == TileCollision.Breakable ||
                                 this.Level.GetCollision(tileX + 1, tileY + 1) == TileCollision.Passable)
                            Jump(new Vector2(0, 65f));
                    }

                    // Mirrors the Facing 1 checks, using tileX for the near column and tileX - 1
                    // for the far one.
                    if (Facing == 0)
                    {
                        stingerPosition = new Vector2(v2Position.X + 58, v2Position.Y + 15);

                        if (((this.Level.GetCollision(tileX, tileY) == TileCollision.Impassable ||
                            this.Level.GetCollision(tileX, tileY) == TileCollision.Breakable) &&
                            (this.Level.GetCollision(tileX - 1, tileY - 1) == TileCollision.Impassable ||
                            this.Level.GetCollision(tileX - 1, tileY - 1) == TileCollision.Breakable)) &&
                            this.Level.GetCollision(tileX - 1, tileY + 1) != TileCollision.Passable)
                        {
                            TheDirection = (Enemy.Direction)(-1 * (int)TheDirection);
                            PlayerSeeking = false;
                        }
                        else if (((this.Level.GetCollision(tileX, tileY - 2) == TileCollision.Impassable ||
                            this.Level.GetCollision(tileX, tileY - 2) == TileCollision.Breakable) &&
                            (this.Level.GetCollision(tileX, tileY - 1) == TileCollision.Impassable ||
                            this.Level.GetCollision(tileX, tileY - 1) == TileCollision.Breakable) &&
                            (this.Level.GetCollision(tileX, tileY) == TileCollision.Impassable ||
                            this.Level.GetCollision(tileX, tileY) == TileCollision.Breakable)) &&
                            this.Level.GetCollision(tileX - 1, tileY - 1) != TileCollision.Platform)
                        {
                            TheDirection = (Enemy.Direction)(-1 * (int)TheDirection);
                            PlayerSeeking = false;
                        }
                        else if (this.Level.GetCollision(tileX, tileY) == TileCollision.Impassable ||
                                 this.Level.GetCollision(tileX, tileY) == TileCollision.Breakable ||
                                 this.Level.GetCollision(tileX, tileY + 1) == TileCollision.Passable)
                            Jump(new Vector2(0, 65f));
                    }
                }
            }
        }

        public void Spit()
        {
            // Once spitTimer passes 2000, each frame may launch one dead acid slot. fTimer is
            // reset after a launch, so the rest of the loop waits 100 ms. Shots at roughly 2000,
            // 2100 and 2200 ms give up to three per volley before the reset at 2300.
            if(spitTimer >= 2000)
            {
                for(int i = 0; i < 3; i++)
                {
                    if(!acid[i].Alive)
                    {
                        if (fTimer >= 100)
                        {
                            fTimer = 0;
                            if (Facing == 1)
                                acid[i].Launch(v2Position, new Vector2(MathHelper.Lerp((float)Math.Cos(MathHelper.Pi), (float)Math.Cos(MathHelper.Pi / 2), (float)rnd.NextDouble()),-1), 12);

                            else
                                acid[i].Launch(v2Position, new Vector2(MathHelper.Lerp((float)Math.Cos(0), (float)Math.Cos(MathHelper.Pi / 2), (float)rnd.NextDouble()), -1), 12);
                        }
                    }
                }

                if (spitTimer >= 2300)
                    spitTimer = 0;
            }
        }

        private void GetRotation()
        {
            // The sprite stands level on the ground or when vertical speed is under 0.3 either
            // way, which avoids jitter near the top of a jump.
            if (Grounded || (v2Velocity.Y < .3f && v2Velocity.Y > -.3f))
                this.AnimatedSprite.Rotation = 0;

            else
            {
                Vector2 v2Rot = Vector2.Normalize(v2Velocity);
                if (v2Rot.Length() > .8f)
                {
                    if (Facing == 1)
                    {
                        // The tilt is the angle of the velocity scaled by 0.6. Facing 1 negates
                        // the vector so the angle is measured from the other side. For example, a
                        // normalized velocity of (0.6, 0.8) with Facing 0 gives atan2(0.8, 0.6) ≈
                        // 0.93 rad, times 0.6 ≈ 0.56 rad.
                        this.AnimatedSprite.Rotation = (float)Math.Atan2(-v2Rot.Y, -v2Rot.X) * .6f;
                    }

                    else
                    {
                        this.AnimatedSprite.Rotation = (float)Math.Atan2(v2Rot.Y, v2Rot.X) * .6f;
                    }
                }

            }
        }

        public override void Draw(SpriteBatch sb)
        {
            // A dead stingoid is skipped entirely when drawing.
            if (Alive)
            {
                base.Draw(sb);
            }
        }

        public override void Jump(Vector2 force)
        {
            if(Alive)
            {
                if(Grounded)
                {
                    // Clearing Grounded makes any further Jump call before landing do nothing. The
                    // Y force is negated so that a positive value pushes upward.
                    Grounded = false;
                    v2Acceleration.Y = -force.Y;
                    v2Acceleration.X = force.X;

                    // The jump sound plays only when the player is within 80 pixels horizontally
                    // and 100 vertically.
                    if(Level != null)
                        if(MathHelper.Distance(v2Position.X,this.Level.Player.v2Position.X) <= 80 &&
                           MathHelper.Distance(v2Position.Y, this.Level.Player.v2Position.Y) <= 100)
                            CentroidGame.sfxAudio.PlaySound("stingoidjump");
                }
            }
        }
    }
}
