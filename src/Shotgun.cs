/*
 * Implements a weapon that fires five pellets in a fan. The constructor lets Weapon set the stats,
 * then fills bullets with one bullet per clip round followed by the five pellets, which are also
 * kept in their own array. Update places the muzzle and spawn points from Rotation and facing;
 * Fire, once every timer and ammo check passes, spends one round and launches all five pellets.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class Shotgun : Weapon
    {
        /// <summary>
        /// Pellets are reused on every shot; Fire's offset (j - 2) gives a spread centred on the
        /// aim only while this array holds exactly five.
        /// </summary>
        private Bullet[] shotgunbullets = new Bullet[5];
        private float ftimer = 0;
        /// <summary>
        /// Angle step in radians between neighbouring pellets.
        /// </summary>
        private const float spreadAmount = 0.05f;
        private ParticleEmitter muzzleSpray;
         

        public Shotgun(ContentManager content, Vector2 position, Level level)
        {
            weaponIndex = 3;
            weaponType = WeaponType.TwoHanded;
            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDBuckshot"), 0, 0, 6, 13, 1);

            this.AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Weapons//shotgun"), 0, 0, 34, 9, 2);

            base.LoadContent(content, 15, 20, 4, 3.25f, 500f, 20, position, this.AnimatedSprite, level);

            Name = "Shotgun";

            // bullets
            for (int i = 0; i < this.iBulletsInClip; ++i)
            {
                // Clip bullets go in first, so indices 0 to iBulletsInClip - 1 of bullets are the
                // entries Fire checks for a free slot.
                bullets.Add(new Bullet(content, position));
            }

            for (int i = 0; i < shotgunbullets.Length; i++)
            {
                shotgunbullets[i] = new Bullet(content, Vector2.Zero);
                bullets.Add(shotgunbullets[i]);
            }

            muzzleSpray = new ParticleEmitter(v2MuzzlePosition, content.Load<Texture2D>("Particles//bulletspray"));
            muzzleSpray.AddTexturedParticles(3);
        }

        public override void Update(GameTime gt)
        {
            ftimer += gt.ElapsedGameTime.Milliseconds;

            muzzleSpray.Update(gt, false);
            // Removes at most one particle per call, the oldest at index 0, so the five added by
            // each shot drain over several updates.
            if (muzzleSpray.particles.Count > 5)
                muzzleSpray.particles.RemoveAt(0);

            base.Update(gt);
            if (Facing == Player.Direction.Left)
            {
                this.AnimatedSprite.Origin = new Vector2(18, 3);
                // The muzzle sits 24 units from v2Position along the aim, negated when facing
                // left: at Rotation 0 it is 24 to the left instead of 24 to the right.
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * -24;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * -24;

                // Pellets start one unit below v2Position when facing left and four units above it
                // when facing right.
                v2BulletPosition = v2Position + new Vector2(0, 1);
            }
            else
            {
                this.AnimatedSprite.Origin = new Vector2(16, 3);
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * 24;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * 24;

                v2BulletPosition = v2Position + new Vector2(0, -4);

            }

        }
        public override void Fire(GameTime gameTime)
        {
            float ms = gameTime.ElapsedGameTime.Milliseconds;
 
            // A shot needs a not-alive entry among the first iBulletsInClip bullets, Timer past
            // RateofFire, ReloadTimer at 1000 or more, and a round left.
            for (int i = 0; i < iBulletsInClip; ++i)
            {
                if (!bullets[i].Alive)
                {
                    if (Timer > RateofFire)
                    {
                        if (ReloadTimer >= 1000)
                        {
                            if (iBulletsInClip > 0)
                            {
                                // Resetting Timer makes the Timer check fail on the loop's
                                // remaining iterations while RateofFire is zero or more, so one
                                // call fires once.
                                Timer = 0;
                                iBulletsInClip--;
                                CentroidGame.sfxAudio.PlaySound("shotgunshot");


                                foreach (Particle p in muzzleSpray.particles)
                                {
                                    p.rotation = Rotation;
                                }
                                v2Direction = (Facing == Player.Direction.Right)
                                    ? new Vector2((float)Math.Cos(Rotation),
                                        (float)Math.Sin(Rotation))
                                    : new Vector2((float)Math.Cos(Rotation - MathHelper.Pi),
                                        (float)Math.Sin(Rotation - MathHelper.Pi));


                                muzzleSpray.AddTexturedParticles(5);

                                muzzleSpray.Emit(gameTime, v2MuzzlePosition,
                                    v2Direction,
                                    0.8f, TimeSpan.FromMilliseconds(100), -0.15f, 0.15f);


                                for (int j = 0; j < shotgunbullets.Length; ++j)
                                {
                                    shotgunbullets[j].Alive = true;
                                    shotgunbullets[j].Position = v2BulletPosition;

                                    if (Facing == Player.Direction.Right)
                                    {
                                        // The offset (j - 2) runs from -2 to 2, so the spread is
                                        // centred on the aim: with spreadAmount 0.05 the pellets
                                        // fan from -0.1 to +0.1 rad.
                                        shotgunbullets[j].Rotation = Rotation + ((j - 2) * spreadAmount);
                                        // Speed scales with this frame's elapsed milliseconds: on
                                        // a 16 ms frame the velocity is the unit direction times
                                        // MuzzleVelocity times 16.
                                        shotgunbullets[j].Velocity = new Vector2((float)Math.Cos(Rotation + ((j - 2) * spreadAmount)), (float)Math.Sin(Rotation + ((j - 2) * spreadAmount))) * MuzzleVelocity * ms;
                                    }
                                    else
                                    {
                                        // Facing left turns each pellet's angle by pi: at Rotation
                                        // 0, pellet 0 gets -0.1 - pi, the same as pi - 0.1, just
                                        // off straight left.
                                        shotgunbullets[j].Rotation = Rotation + ((j - 2) * spreadAmount) - MathHelper.Pi;
                                        shotgunbullets[j].Velocity = new Vector2((float)Math.Cos(Rotation + ((j - 2) * spreadAmount) - MathHelper.Pi), (float)Math.Sin(Rotation + ((j - 2) * spreadAmount) - MathHelper.Pi)) * MuzzleVelocity * ms;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            // Pellets are drawn from their own array, then the spray, then the base weapon
            // drawing.
            for (int i = 0; i < shotgunbullets.Length; i++)
            {
                shotgunbullets[i].Draw(sb);
            }
            muzzleSpray.Draw(sb);
            base.Draw(sb);
        }
    }
}
