/*
 * Defines a one-handed weapon that fires pooled Bullet objects from its clip and shows a
 * one-particle muzzle flash. The constructor fills the pool with one Bullet per round after
 * LoadContent sets the clip size. Update recomputes the muzzle and bullet spawn points from the
 * rotation each frame. Fire is gated by the shared Timer, ReloadTimer and clip count, and it
 * revives a dead bullet and aims it along the weapon rotation.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace Centroid
{
    class GoldenUzi:Weapon
    {
        #region Declarations        
        /// <summary>
        /// Half-range of the spread in radians. At 0 the lerp in Fire yields 0, so every shot flies
        /// exactly along Rotation.
        /// </summary>
        const float spreadAmount = 0f;
        ParticleEmitter muzzleSpray;
        Random rand = new Random();
        float ftimer;
        #endregion
        #region Constructors
        public GoldenUzi(ContentManager content, Vector2 position, Level level)
        {    
            weaponIndex = 8;
            weaponType = WeaponType.OneHanded;
            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDUziBullet"), 0, 0, 5, 13, 1);
            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Weapons//goldenuzi"), 0,0, 23, 10, 2);
            LoadContent(content, 10f, 160, 24, 2.3f, 80, 25, position, AnimatedSprite, level);
            Name = "Golden Uzi";
            // The loop relies on LoadContent above having set iBulletsInClip, so the pool holds
            // one bullet per round. Fire revives these bullets instead of creating new ones.
            for (int i = 0; i < iBulletsInClip; i++)
            {
                this.bullets.Add(new Bullet(content, position));
            }
            muzzleSpray = new ParticleEmitter(v2MuzzlePosition, content.Load<Texture2D>("Particles//bulletspray"));
            muzzleSpray.AddTexturedParticles(1);
        }
        #endregion
        #region Update and Firing
        public override void Update(GameTime gt)
        {
            ftimer += gt.ElapsedGameTime.Milliseconds;
            muzzleSpray.Update(gt,false);
            // Dropping the oldest particle whenever more than one exists keeps the flash to the
            // most recent particle.
            if (muzzleSpray.particles.Count > 1)
            muzzleSpray.particles.RemoveAt(0);
            base.Update(gt);
            if (Facing == Player.Direction.Left)
            {               
                AnimatedSprite.Origin = new Vector2(18, 4); 
                // The muzzle sits one frame width from v2Position along the barrel, backwards when
                // facing left, and 2 px higher. Example: Rotation 0 facing right gives X =
                // v2Position.X + FrameWidth and Y = v2Position.Y - 2.
                v2MuzzlePosition.X = v2Position.X + (float)(Math.Cos(Rotation) * -AnimatedSprite.FrameWidth);
                v2MuzzlePosition.Y = v2Position.Y + (float)(Math.Sin(Rotation) * -AnimatedSprite.FrameWidth) - 2f;
                v2BulletPosition = v2Position + new Vector2(0, 1);
            }
            else
            {
                AnimatedSprite.Origin = new Vector2(3, 4);  
               v2MuzzlePosition.X = v2Position.X + (float)(Math.Cos(Rotation) * AnimatedSprite.FrameWidth);
               v2MuzzlePosition.Y = v2Position.Y + (float)(Math.Sin(Rotation) * AnimatedSprite.FrameWidth) - 2f; 
                v2BulletPosition = v2Position + new Vector2(0, -4);
            } 
           

        }
        public override void Fire(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.Milliseconds;
                foreach (Bullet b in bullets)
                {
                    // A bullet is revived only if it is dead, Timer exceeds RateofFire and
                    // ReloadTimer has reached 1000.
                    if (!b.Alive && Timer > RateofFire && ReloadTimer >= 1000f)
                    {
                        if (iBulletsInClip > 0)
                        {
                            // Resetting Timer makes the later bullets in this loop fail the Timer
                            // check. So with a non-negative RateofFire, one call fires at most one
                            // round.
                            Timer = 0;
                            b.Alive = true;
                            
                            iBulletsInClip--;
                            b.Position = v2BulletPosition;
                            CentroidGame.sfxAudio.PlaySound("uzishot");
                            
                            float rSpread = MathHelper.Lerp(-spreadAmount, spreadAmount, (float)rand.NextDouble());
                            // Existing particles take the weapon rotation before the new particle
                            // is added and emitted below.
                            foreach (Particle p in muzzleSpray.particles)
                            {
                                p.rotation = this.Rotation;
                            }
                            
                            // Facing left subtracts π, which reverses the heading: Rotation 0
                            // gives (cos(-π), sin(-π)) = (-1, 0).
                            if (Facing == Player.Direction.Right)
                               v2Direction = new Vector2((float)Math.Cos(Rotation + rSpread), (float)Math.Sin(Rotation + rSpread));
                            else
                                v2Direction = new Vector2((float)Math.Cos(Rotation + rSpread - MathHelper.Pi), (float)Math.Sin(Rotation + rSpread - MathHelper.Pi));
                            muzzleSpray.AddTexturedParticles(1);
                            muzzleSpray.Emit(gameTime, v2MuzzlePosition, v2Direction, 0.3f, TimeSpan.FromMilliseconds(100), 0, 0);
                            if (Facing == Player.Direction.Right)
                            {
                                b.Rotation = Rotation + rSpread;
                                // Speed is MuzzleVelocity times this frame's elapsed milliseconds,
                                // so a longer frame launches a faster bullet.
                                b.Velocity = new Vector2((float)Math.Cos(Rotation + rSpread), (float)Math.Sin(Rotation + rSpread)) * this.MuzzleVelocity * time;
                            }
                            else
                            {
                                b.Rotation = Rotation + rSpread - MathHelper.Pi;
                                b.Velocity = new Vector2((float)Math.Cos(Rotation + rSpread - MathHelper.Pi), (float)Math.Sin(Rotation + rSpread - MathHelper.Pi)) * this.MuzzleVelocity * time;
                            }
                        }
                    }

                }
        }
        public override void Draw(SpriteBatch sb)
        {
            base.Draw(sb);
            // The spray is drawn after the weapon, so it appears on top of it.
            muzzleSpray.Draw(sb);
        }
        #endregion
    }
}
