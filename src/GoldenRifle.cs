/*
 * Two-handed rifle built on Weapon that adds a muzzle flash particle and its own spawn point for
 * rounds. The constructor configures the base weapon, fills the bullet pool to clip size and
 * creates the emitter. Each Update advances the particle and runs the base update. It then sets
 * the sprite origin, a muzzle point 24 pixels along the barrel and the spawn point for the current
 * facing. Fire reads those points, and Draw layers the particles after the weapon.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class GoldenRifle :Weapon
    {
        ParticleEmitter muzzleSpray;
        Random rand = new Random();
        const float spreadAmount = 0;
        /// <summary>
        /// Separate from the private base ftimer; the fire-rate check reads the base Timer instead.
        /// </summary>
        float ftimer;
        public GoldenRifle(ContentManager content, Vector2 position, Level level)
        {
            this.weaponIndex = 10;
            this.weaponType = WeaponType.TwoHanded;
            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDRifleBullet"), 0, 0, 5, 14, 1);
            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Weapons//goldenassaultrifle"), 0, 0, 35, 9, 2);

            // Arguments are mass 10, 288 reserve rounds, a 32-round clip, muzzle velocity 2.8, 65
            // ms between shots and damage 25. It also creates the empty bullets list, so it must
            // run before the loop below.
            this.LoadContent(content,10,288,32,2.8f,65,25,position,AnimatedSprite, level);
            Name = "Golden Rifle";
            // iBulletsInClip is 32 at this point, so the pool gets 32 rounds and no more than 32
            // can be in flight.
            for (int j = 0; j < iBulletsInClip; j++)
            {
                this.bullets.Add(new Bullet(content, position));//Create bullet instances
            }
            muzzleSpray = new ParticleEmitter(v2MuzzlePosition, content.Load<Texture2D>("Particles//bulletspray"));
            muzzleSpray.AddTexturedParticles(1);
        }
        public override void Update(GameTime gt)
        {
            ftimer += gt.ElapsedGameTime.Milliseconds;
            muzzleSpray.Update(gt, false);
            // Drops the oldest particle while more than one exists; Fire adds one per shot, so the
            // list shrinks back to one on the next Update.
            if (muzzleSpray.particles.Count > 1) muzzleSpray.particles.RemoveAt(0);
            base.Update(gt);
            if (Facing == Player.Direction.Left)
            {
                AnimatedSprite.Origin = new Vector2(18, 3);
                // Facing left, the barrel points opposite the rotation, so the 24-pixel offset is
                // negated. At rotation 0 and position (200, 100) the muzzle is (176, 100), or
                // (224, 100) facing right.
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * -24;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * -24;
                v2BulletPosition = v2Position + new Vector2(0, 1);
            }
            else
            {
                AnimatedSprite.Origin = new Vector2(16, 3);
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * 24;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * 24;
                v2BulletPosition = v2Position + new Vector2(0, -4);
            }
        }
        public override void Fire(GameTime gameTime)
        {
            float elapsedtime = gameTime.ElapsedGameTime.Milliseconds;
            foreach (Bullet bullet in bullets)
            {
                //If the bullet is not alive, no time remaining, not reloading and have bullets remaining, fire at full muzzle velocity
                if (!bullet.Alive)
                {
                    if (Timer > RateofFire)
                    {
                        if (ReloadTimer >= 1000)
                        {
                            if (iBulletsInClip > 0)
                            {
                                // Resetting Timer makes Timer > RateofFire fail for the rest of
                                // this loop, so one call fires at most one round. The next shot
                                // needs over 65 ms of base Update time.
                                Timer = 0;
                                bullet.Alive = true;
                                iBulletsInClip -= 1;
                                bullet.Position = v2BulletPosition;
                                CentroidGame.sfxAudio.PlaySound("pistolshot");

                                // With spreadAmount at 0 both lerp bounds are 0, so spread is 0
                                // for any random value and shots follow the barrel exactly.
                                float spread = MathHelper.Lerp(-spreadAmount, spreadAmount, (float)rand.NextDouble());
                                foreach (Particle partic in muzzleSpray.particles)
                                {
                                    partic.rotation = Rotation;
                                }
                                
                                if (Facing == Player.Direction.Right)
                                {
                                    v2Direction = new Vector2((float)Math.Cos(Rotation + spread), (float)Math.Sin(Rotation + spread));
                                }
                                else
                                {
                                    v2Direction = new Vector2((float)Math.Cos(Rotation + spread - MathHelper.Pi), (float)Math.Sin(Rotation + spread - MathHelper.Pi));
                                }
                                muzzleSpray.AddTexturedParticles(1);
                                muzzleSpray.Emit(gameTime, v2MuzzlePosition, v2Direction, 0.3f, TimeSpan.FromMilliseconds(100d), .0f, 0f);
                                if (Facing == Player.Direction.Right)
                                {
                                    bullet.Rotation = Rotation + spread;//Fires at weapon Rotation
                                    // Speed is fixed at firing time from this frame's length: at
                                    // rotation 0 with a 16 ms frame the velocity is (2.8 × 16, 0)
                                    // = (44.8, 0) pixels per update.
                                    bullet.Velocity = new Vector2((float)Math.Cos(Rotation + spread), (float)Math.Sin(Rotation + spread)) * MuzzleVelocity * elapsedtime;//Fires at weapon Rotation
                                }
                                else
                                {
                                    bullet.Rotation = Rotation + spread - MathHelper.Pi;//Fires opposite the weapon Rotation
                                    bullet.Velocity = new Vector2((float)Math.Cos(Rotation + spread - MathHelper.Pi), (float)Math.Sin(Rotation + spread - MathHelper.Pi)) * MuzzleVelocity * elapsedtime;//Fires in the opposite direction of the weapon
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
            muzzleSpray.Draw(sb);
        }
                
    }
}
