/*
 * Drives the basic one-handed gun. Its shots come from a reusable pool of Bullet objects, one per
 * round in the starting clip, and a bullet is free to fire again once its Alive flag is false.
 * Update recomputes the muzzle and bullet spawn points for the facing side, then defers to the
 * base Weapon update. Fire launches at most one free bullet per call when the timers and the clip
 * allow it, and adds a short muzzle-spray particle. The spray is drawn before the gun so the
 * sprite covers it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Centroid
{
    /// <summary>
    /// Peacekeeper weapon object.
    /// </summary>
    class Pistol : Weapon
    {
        #region Declarations
        private const int maxBullets = 40;
        private ParticleEmitter muzzleSpray;
        float ftimerSpray;
        #endregion

        #region Constructor
        public Pistol(ContentManager content, Vector2 position, Level level)
        {
            weaponIndex = 1;
            weaponType = WeaponType.OneHanded;
            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDBullet"), 0, 0, 5, 12, 1);
            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Weapons//pistol"), 0, 0, 13, 8, 2);
            LoadContent(content, 10f, maxBullets, 8, 2.0f, 300, 25, position, AnimatedSprite, level);
            // The pool holds exactly as many bullets as the clip holds after LoadContent, and Fire
            // draws only from this list.
            for (int i = 0; i < iBulletsInClip; i++)
            {
                bullets.Add(new Bullet(content, position));
            }

            Name = "Pistol";

            muzzleSpray = new ParticleEmitter(v2MuzzlePosition, content.Load<Texture2D>("Particles//bulletspray"));
            // The emitter is given one particle before any shot is fired.
            muzzleSpray.AddTexturedParticles(1);
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gt)
        {
            ftimerSpray += gt.ElapsedGameTime.Milliseconds;
            muzzleSpray.Update(gt, false);
            // Trims the oldest particle whenever two or more exist, so the extra particle from a
            // shot is removed again on a following frame.
            if (muzzleSpray.particles.Count > 1)
                muzzleSpray.particles.RemoveAt(0);
                        
            // Facing left flips the sprite origin and puts the muzzle FrameWidth pixels behind
            // v2Position along Rotation, the same heading as Rotation - Pi in Fire. At Rotation 0
            // that is (x - FrameWidth, y). Bullets spawn 2 pixels below v2Position here, and 3
            // above when facing right.
            if (Facing == Player.Direction.Left)
            {
                AnimatedSprite.Origin = new Vector2(9, 4);
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * -AnimatedSprite.FrameWidth;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * -AnimatedSprite.FrameWidth;                
                v2BulletPosition = v2Position + new Vector2 (0, 2);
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
                        // The pistol waits for ReloadTimer to reach 1000 and Timer to pass
                        // RateofFire. Because Timer drops to 0 on a launch, later free bullets in
                        // this loop fail the check when RateofFire is zero or more.
                        if (ReloadTimer >= 1000)
                        {
                            if (iBulletsInClip > 0)
                            {
                                Timer = 0;
                                b.Alive = true;
                                iBulletsInClip--;
                                // The bullet starts at v2BulletPosition rather than at the muzzle
                                // point where the spray is emitted.
                                b.Position = v2BulletPosition;                               
                                CentroidGame.sfxAudio.PlaySound("pistolshot");
                                // Only particles already present get the raw Rotation; the one
                                // added below is emitted along v2Direction.
                                foreach (Particle p in muzzleSpray.particles)
                                    p.rotation = Rotation;
                                v2Direction = Facing == Player.Direction.Right ?
                                              new Vector2((float)Math.Cos(Rotation), (float)Math.Sin(Rotation)) : 
                                              new Vector2((float)Math.Cos(Rotation - MathHelper.Pi), (float)Math.Sin(Rotation - MathHelper.Pi)) ;

                                muzzleSpray.AddTexturedParticles(1);
                                muzzleSpray.Emit(gameTime, v2MuzzlePosition, v2Direction, 0.3f, TimeSpan.FromMilliseconds(100), 0, 0);                               

                                if (Facing == Player.Direction.Right)
                                {
                                    b.Rotation = Rotation;
                                    // The launch speed is the unit aim vector scaled by
                                    // MuzzleVelocity and by this frame's milliseconds. For
                                    // example, a 16 ms frame gives 16 times MuzzleVelocity.
                                    b.Velocity = new Vector2((float)Math.Cos(Rotation),
                                                (float)Math.Sin(Rotation)) * MuzzleVelocity * ft;
                                }
                                else
                                {
                                    // Turning by Pi points the bullet backwards along the aim: at
                                    // Rotation 0 it gets rotation -Pi and a velocity along (-1,
                                    // 0).
                                    b.Rotation = Rotation - MathHelper.Pi;
                                    b.Velocity = new Vector2((float)Math.Cos(Rotation - MathHelper.Pi),
                                                (float)Math.Sin(Rotation - MathHelper.Pi)) * MuzzleVelocity * ft;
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
