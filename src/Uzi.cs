/*
 * A one-handed automatic weapon that fires pooled bullets with a small random spread and shows a
 * muzzle spray particle each shot. The constructor creates one bullet per round in the clip and
 * the spray emitter; Update keeps the muzzle and bullet spawn points in step with facing and
 * rotation, Fire launches at most one idle bullet when the rate, reload and ammo checks pass, and
 * Draw adds the spray over the weapon.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Centroid
{
    class Uzi : Weapon
    {
        /// <summary>
        /// In radians; each shot adds a uniform random angle between −0.08 and 0.08.
        /// </summary>
        private const float spreadAmount = 0.08f; //Spread amount to the left and the right
        private ParticleEmitter muzzleSpray;
        private Random rand = new Random();
        private float ftimer;

        public Uzi(ContentManager content, Vector2 position, Level level)
        {
            weaponIndex = 2;
            weaponType = WeaponType.OneHanded;
            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDUziBullet"), 0, 0, 5, 13, 1);
            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Weapons//uzi"), 0, 0, 23, 10, 2);

            LoadContent(content, 10, 80, 16, 2, 100, 20, position, AnimatedSprite, level);

            Name = "Uzi";

            // The bullet pool size is the clip count as set by LoadContent, so that call must come
            // before this loop.
            for (int i = 0; i < this.iBulletsInClip; i++)
            {
                bullets.Add(new Bullet(content, position));
            }

            muzzleSpray = new ParticleEmitter(v2MuzzlePosition, content.Load<Texture2D>("Particles//bulletspray"));
            muzzleSpray.AddTexturedParticles(1);
        }

        public override void Update(GameTime gt)
        {
            ftimer += gt.ElapsedGameTime.Milliseconds;

            muzzleSpray.Update(gt, false);

            // Fire adds one particle per shot; removing the oldest here keeps the spray at one
            // particle.
            if (muzzleSpray.particles.Count > 1)
                muzzleSpray.particles.RemoveAt(0);

            base.Update(gt);

            // Facing left, the origin moves toward the sprite's other end and the muzzle point
            // uses a negative frame width, mirroring the right-facing case; the muzzle sits 2
            // pixels higher in both.
            if (Facing == Player.Direction.Left)
            {
                AnimatedSprite.Origin = new Vector2(18, 4);
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * -AnimatedSprite.FrameWidth;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * -AnimatedSprite.FrameWidth - 2;
                v2BulletPosition = v2Position + new Vector2(0, 1);
            }
            else
            {
                AnimatedSprite.Origin = new Vector2(3, 4);
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * AnimatedSprite.FrameWidth;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * AnimatedSprite.FrameWidth - 2;
                v2BulletPosition = v2Position + new Vector2(0, -4);
            }
        }

        public override void Fire(GameTime gameTime)
        {
            float ElapsedTime = (float)gameTime.ElapsedGameTime.Milliseconds;
            // Only an idle bullet can be launched; setting Timer to 0 makes the rate check fail
            // for the rest of the pool when RateofFire is not negative, so one bullet leaves per
            // call.
            foreach (Bullet b in bullets)
            {
                if (!b.Alive)
                {
                    if (Timer > RateofFire)
                    {
                        // A ReloadTimer below 1000 ms blocks firing.
                        if (ReloadTimer >= 1000f)
                        {
                            if (iBulletsInClip > 0)
                            {
                                this.Timer = 0f;
                                b.Alive = true;
                                this.iBulletsInClip--;
                                b.Position = v2BulletPosition;

                                CentroidGame.sfxAudio.PlaySound("uzishot");

                                // Facing left, π is subtracted below so the shot points the
                                // opposite way along the arm.
                                float randomRotation = MathHelper.Lerp(-spreadAmount, spreadAmount, (float)rand.NextDouble());
                                foreach (Particle p in muzzleSpray.particles)
                                {
                                    p.rotation = this.Rotation;
                                }

                                //Adjust for facing the correct way
                                if (Facing == Player.Direction.Right)
                                    v2Direction = new Vector2((float)Math.Cos(Rotation + randomRotation), (float)Math.Sin(Rotation + randomRotation));
                                else
                                    v2Direction = new Vector2((float)Math.Cos(Rotation + randomRotation - MathHelper.Pi), (float)Math.Sin(Rotation + randomRotation - MathHelper.Pi));

                                // A new spray particle is emitted at the muzzle for 100 ms along
                                // the shot direction; Update trims the older one.
                                muzzleSpray.AddTexturedParticles(1);
                                muzzleSpray.Emit(gameTime, v2MuzzlePosition, v2Direction, 0.3f, TimeSpan.FromMilliseconds(100), 0f, 0);

                                if (Facing == Player.Direction.Right)
                                {
                                    b.Rotation = (Rotation + randomRotation);
                                    // Speed is MuzzleVelocity times this frame's elapsed
                                    // milliseconds, set once at launch; a 16 ms frame gives 16 ×
                                    // MuzzleVelocity per unit of direction.
                                    b.Velocity = new Vector2((float)Math.Cos(Rotation + randomRotation), (float)Math.Sin(Rotation + randomRotation)) * MuzzleVelocity * ElapsedTime;
                                }
                                else
                                {
                                    b.Rotation = (Rotation + randomRotation - MathHelper.Pi);
                                    b.Velocity = new Vector2((float)Math.Cos(Rotation + randomRotation - MathHelper.Pi), (float)Math.Sin(Rotation + randomRotation - MathHelper.Pi)) * MuzzleVelocity * ElapsedTime;
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            // The spray is drawn after the weapon so it appears in front.
            base.Draw(sb);

            muzzleSpray.Draw(sb);
        }

    }
}
