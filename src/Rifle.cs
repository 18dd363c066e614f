#region File Description
//-----------------------------------------------------------------------------
// Rifle.cs
// 
// Rifled weapon
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion // Using Statements

namespace Centroid
{
    /// <summary>
    /// Two-handed rapid-fire weapon. It reuses pooled Bullet objects, adds a random spread of up to
    /// ±0.04 radians to each shot and shows one muzzle-spray particle.
    /// </summary>
    class Rifle : Weapon
    {
        /// <summary>
        /// Largest spread to either side of the aim, in radians.
        /// </summary>
        const float spreadAmount = 0.04f;

        /// <summary>
        /// Emitter for the muzzle flash; Update trims it back to one particle.
        /// </summary>
        ParticleEmitter muzzleSpray;

        Random rand = new Random();

        private float ftimer;

        public Rifle(ContentManager content, Vector2 position, Level level)
        {
            weaponIndex = 4;
            weaponType = WeaponType.TwoHanded;

            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDRifleBullet"), 0, 0, 5, 14, 1);

            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Weapons//assaultrifle"), 0, 0, 35, 9, 2);

            LoadContent(content, 10.0f, 192, 32, 2.5f, 75.0f, 18, position, AnimatedSprite, level);

            Name = "Rifle";

            // The pool size comes from iBulletsInClip as set by the LoadContent call above.
            for (int i = 0; i < iBulletsInClip; i++)
            {
                bullets.Add(new Bullet(content, position));
            }

            // Created at v2MuzzlePosition before any Update has placed it; each Emit passes the
            // current muzzle position.
            muzzleSpray = new ParticleEmitter(v2MuzzlePosition, content.Load<Texture2D>("Particles//bulletspray"));
            // Starts with one particle, matching the one-particle cap in Update.
            muzzleSpray.AddTexturedParticles(1);
        }

        /// <summary>
        /// Update the Weapon object
        /// </summary>
        public override void Update(GameTime gt)
        {
            ftimer += gt.ElapsedGameTime.Milliseconds;

            muzzleSpray.Update(gt, false);

            // Keeps at most one spray particle by dropping the oldest, so only the latest flash
            // remains.
            if (muzzleSpray.particles.Count > 1)
                muzzleSpray.particles.RemoveAt(0);

            base.Update(gt);

            if (Facing == Player.Direction.Left)
            {
                
                AnimatedSprite.Origin = new Vector2(18, 3);
                // The muzzle sits 24 px from v2Position along the aim, negated when facing left;
                // at Rotation 0 that is 24 px to the left.
                v2MuzzlePosition.X = (float)(v2Position.X + (Math.Cos(Rotation) * -24));
                v2MuzzlePosition.Y = (float)(v2Position.Y + (Math.Sin(Rotation) * -24));
                v2BulletPosition = v2Position + new Vector2(0, 1);
            }
            else
            {
                AnimatedSprite.Origin = new Vector2(16, 3);
                v2MuzzlePosition.X = (float)(v2Position.X + (Math.Cos(Rotation) * 24));
                v2MuzzlePosition.Y = (float)(v2Position.Y + (Math.Sin(Rotation) * 24));
                // Facing right, bullets spawn 4 px above v2Position; facing left they spawn 1 px
                // below it.
                v2BulletPosition = v2Position + new Vector2(0, -4);
            }
        }

        /// <summary>
        /// Fire
        /// </summary>
        public override void Fire(GameTime gameTime)
        {
            // Whole milliseconds of this frame, used to scale bullet speed.
            float incr = gameTime.ElapsedGameTime.Milliseconds;

            foreach (Bullet bullet in bullets)
            {
                if (!bullet.Alive)
                {
                    // A shot sets Timer to 0, so the remaining dead bullets fail this test in the
                    // same call and at most one shot fires, unless RateofFire is negative.
                    if (Timer > RateofFire)
                    {
                        // Shots wait until ReloadTimer has reached 1000.
                        if (ReloadTimer >= 1000.0f)
                        {
                            if (iBulletsInClip > 0)
                            {
                                Timer = 0.0f;

                                bullet.Alive = true;
                                iBulletsInClip--;
                                
                                bullet.Position = v2BulletPosition;
                                CentroidGame.sfxAudio.PlaySound("pistolshot");
                                // Random offset in [-0.04, 0.04): NextDouble 0.75 gives 0.02
                                // radians, and 0 gives -0.04.
                                float dev = MathHelper.Lerp(-spreadAmount, spreadAmount, (float)rand.NextDouble());

                                // Existing spray particles turn to the raw aim, without spread,
                                // before the new one is added.
                                foreach (Particle particle in muzzleSpray.particles)
                                {
                                    particle.rotation = Rotation;
                                }

                                // The same dev sets the spray direction, the bullet rotation and
                                // the velocity so they agree; facing left subtracts π.
                                v2Direction = (Facing == Player.Direction.Right) ?
                                new Vector2((float)Math.Cos(Rotation + dev), (float)Math.Sin(Rotation + dev)) :
                                new Vector2((float)Math.Cos(Rotation + dev - (float)Math.PI), (float)Math.Sin(Rotation + dev - (float)Math.PI));

                                muzzleSpray.AddTexturedParticles(1);
                                // The new spray particle is emitted at the muzzle along the shot
                                // direction and lasts 100 ms.
                                muzzleSpray.Emit(gameTime, v2MuzzlePosition, v2Direction, 0.3f, TimeSpan.FromMilliseconds(100), 0.0f, 0.0f);
                                if (Facing == Player.Direction.Right)
                                {
                                    bullet.Rotation = Rotation + dev;
                                    // Speed scales with the frame's milliseconds, so a 16 ms frame
                                    // gives 16 × MuzzleVelocity.
                                    bullet.Velocity = new Vector2((float)Math.Cos(Rotation + dev), (float)Math.Sin(Rotation + dev)) * MuzzleVelocity * incr;
                                }
                                else
                                {
                                    bullet.Rotation = Rotation + dev - (float)Math.PI;
                                    bullet.Velocity = new Vector2((float)Math.Cos(Rotation + dev - (float)Math.PI), (float)Math.Sin(Rotation + dev - (float)Math.PI)) * MuzzleVelocity * incr;
                                }




                            }
                        }
                    }
                }
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            base.Draw(sb);

            // The spray is drawn after the weapon so it appears on top.
            muzzleSpray.Draw(sb);
        }
    }
}
