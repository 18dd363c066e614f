/*
 * Runs a one-handed gun whose shots come from a pool of Bullet objects, one for each round in the
 * first clip, reused by toggling their Alive flag. Each frame, Update places the muzzle point and
 * the bullet spawn point along the aim for the side the gun faces, trims the muzzle-spray
 * particles and then runs the base update. Fire picks the first bullet that is not alive, spends a
 * round, then orients and launches it along the aim and emits one spray particle at the muzzle.
 * Draw paints the spray before the gun sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Centroid
{
    /// <summary>
    /// Golden Gun Weapon class. Contains more bullets than pistol
    /// </summary>
    class GoldenPistol : Weapon
    {
        #region Declarations
        private const int maxBullets = 80;
        private ParticleEmitter muzzleSpray;
        float ftimerSpray;
        #endregion

        #region Constructor
        public GoldenPistol(ContentManager content, Vector2 position, Level level)
        {
            weaponIndex = 7;
            weaponType = WeaponType.OneHanded;
            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDBullet"), 0, 0, 5, 12, 1);
            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Weapons//goldenpistol"), 0, 0, 13, 8, 2);
            LoadContent(content, 10f, maxBullets, 12, 2.2f, 280, 50, position, AnimatedSprite, level);
            // The pool is sized from iBulletsInClip as LoadContent leaves it, and Fire only ever
            // launches bullets taken from this list.
            for (int i = 0; i < iBulletsInClip; i++)
            {
                bullets.Add(new Bullet(content, position));
            }

            Name = "Golden Pistol";

            muzzleSpray = new ParticleEmitter(v2MuzzlePosition, content.Load<Texture2D>("Particles//bulletspray"));
            // The emitter starts with one particle, before any shot has been fired.
            muzzleSpray.AddTexturedParticles(1);
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gt)
        {
            ftimerSpray += gt.ElapsedGameTime.Milliseconds;
            muzzleSpray.Update(gt, false);
            // When more than one particle exists, the oldest is removed. Each shot adds one
            // particle, and this check takes one away per frame.
            if (muzzleSpray.particles.Count > 1)
                muzzleSpray.particles.RemoveAt(0);

            // Facing left, the muzzle lies FrameWidth behind v2Position along Rotation, matching
            // the Rotation - Pi heading Fire uses. At Rotation 0 the muzzle is at (x - FrameWidth,
            // y), and the bullet spawns 2 pixels below v2Position instead of 3 above.
            if (Facing == Player.Direction.Left)
            {
                AnimatedSprite.Origin = new Vector2(9, 4);
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * -AnimatedSprite.FrameWidth;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * -AnimatedSprite.FrameWidth;
                v2BulletPosition = v2Position + new Vector2(0, 2);
            }
            else
            {
                AnimatedSprite.Origin = new Vector2(3, 4);
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * AnimatedSprite.FrameWidth;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * AnimatedSprite.FrameWidth;
                v2BulletPosition = v2Position + new Vector2(0, -3);
            }

            base.Update(gt);
        }

        /// <summary>
        /// Fires the next free bullet when the weapon is ready
        /// </summary>
        /// <param name="gameTime">Current game timing values</param>
        public override void Fire(GameTime gameTime)
        {
            float ft = (float)gameTime.ElapsedGameTime.Milliseconds;

            foreach (Bullet b in bullets)
            {
                if (!b.Alive)
                {
                    if (Timer > RateofFire)
                    {
                        // Needs ReloadTimer at 1000 or more and Timer above RateofFire. Resetting
                        // Timer to 0 blocks further launches in this loop whenever RateofFire is
                        // zero or more.
                        if (ReloadTimer >= 1000)
                        {
                            if (iBulletsInClip > 0)
                            {
                                Timer = 0;
                                b.Alive = true;
                                iBulletsInClip--;
                                // The bullet starts from v2BulletPosition set in Update, not from
                                // the muzzle point where the spray appears.
                                b.Position = v2BulletPosition;                                
                                CentroidGame.sfxAudio.PlaySound("pistolshot");
                                // Particles already alive take the unflipped Rotation, while the
                                // new particle below is emitted along v2Direction.
                                foreach (Particle p in muzzleSpray.particles)
                                    p.rotation = Rotation;
                                v2Direction = Facing == Player.Direction.Right ?
                                              new Vector2((float)Math.Cos(Rotation), (float)Math.Sin(Rotation)) :
                                              new Vector2((float)Math.Cos(Rotation - MathHelper.Pi), (float)Math.Sin(Rotation - MathHelper.Pi));

                                muzzleSpray.AddTexturedParticles(1);
                                muzzleSpray.Emit(gameTime, v2MuzzlePosition, v2Direction, 0.3f, TimeSpan.FromMilliseconds(100), 0, 0);
                                if (Facing == Player.Direction.Right)
                                {
                                    b.Rotation = Rotation;
                                    // Speed is the unit aim vector times MuzzleVelocity times the
                                    // frame's milliseconds, so a longer frame gives a faster
                                    // bullet.
                                    b.Velocity = new Vector2((float)Math.Cos(Rotation), (float)Math.Sin(Rotation)) * MuzzleVelocity * ft;
                                }
                                else
                                {
                                    // Subtracting Pi reverses the heading: at Rotation 0 the
                                    // bullet's rotation is -Pi and its velocity points along (-1,
                                    // 0).
                                    b.Rotation = Rotation - MathHelper.Pi;
                                    b.Velocity = new Vector2((float)Math.Cos(Rotation - MathHelper.Pi), (float)Math.Sin(Rotation - MathHelper.Pi)) * MuzzleVelocity * ft;
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            muzzleSpray.Draw(sb);
            base.Draw(sb);
        }
        #endregion
    }
}
