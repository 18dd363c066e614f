/*
 * Fires a fan of six pellets per trigger pull and sprays muzzle particles. The constructor fills
 * the inherited bullets list with one bullet per clip round, then appends the six pellets, which
 * are also kept in their own array. Each frame, Update recomputes the muzzle point and the pellet
 * spawn point from facing and rotation. Fire reads those points to launch all six pellets at once,
 * and Draw renders the pellets, the spray and then the weapon sprite. A shot needs the inherited
 * fire-rate and reload timers to allow it and a round left in the clip.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class GoldenShotgun : Weapon
    {
        #region Class Variables
        /// <summary>
        /// Angle step in radians between neighbouring pellets; with six pellets the fan spans 5 ×
        /// 0.04 = 0.2 radians in total.
        /// </summary>
        const float spreadAmount = .04f;
        float ftimer;
        /// <summary>
        /// The array length sets both how many pellets each shot launches and the index range used
        /// for the spread in Fire.
        /// </summary>
        Bullet[] shotgunbullets = new Bullet[6];
        ParticleEmitter muzzleSpray;
        #endregion

        #region Constructor
        public GoldenShotgun(ContentManager content, Vector2 position, Level level)
        {
            weaponIndex = 9;
            weaponType = WeaponType.TwoHanded;

            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDBuckshot"), 
                0, 0, 6, 13, 1);

            AnimatedSprite = new AnimatedSprite(
                content.Load<Texture2D>("Weapons//goldenshotgun"), 0, 0, 34, 9, 2);

            LoadContent(content, 15, 40, 8, 3.25f, 400.0f, 30, position, AnimatedSprite, level);

            Name = "Golden Shotgun";

            // Clip bullets are added first, so indices 0 to iBulletsInClip-1 of bullets are the
            // entries Fire checks; the pellets sit after them.
            for (int i = 0; i < iBulletsInClip; i++)
                bullets.Add(new Bullet(content, position));

            for (int i = 0; i < shotgunbullets.Length; i++)
            {
                shotgunbullets[i] = new Bullet(content, Vector2.Zero);
                bullets.Add(shotgunbullets[i]);
            }

            // The emitter starts at whatever v2MuzzlePosition holds now; Fire passes the current
            // muzzle point to Emit on each shot.
            muzzleSpray = new ParticleEmitter(v2MuzzlePosition,
                content.Load<Texture2D>("Particles//bulletspray"));
            muzzleSpray.AddTexturedParticles(3);
        }
        #endregion

        #region Update
        public override void Update(GameTime gt)
        {
            ftimer += gt.ElapsedGameTime.Milliseconds;

            muzzleSpray.Update(gt, false);
            // Only one particle is removed per frame, so a list grown by the five particles added
            // per shot shrinks back toward five over several frames.
            if (muzzleSpray.particles.Count > 5)
                muzzleSpray.particles.RemoveAt(0);

            base.Update(gt);

            // This comes after base.Update, so the points use the position and rotation it leaves.
            // The muzzle sits 24 units along the aim, mirrored when facing left: at Rotation 0
            // facing right it is 24 units to the right.
            if (Facing == Player.Direction.Left)
            {
                AnimatedSprite.Origin = new Vector2(18.0f, 3.0f);
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * -24.0f;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * -24.0f;
                v2BulletPosition = v2Position + new Vector2(0, 1);
            }
            else
            {
                AnimatedSprite.Origin = new Vector2(16.0f, 3.0f);
                v2MuzzlePosition.X = v2Position.X + (float)Math.Cos(Rotation) * 24.0f;
                v2MuzzlePosition.Y = v2Position.Y + (float)Math.Sin(Rotation) * 24.0f;
                v2BulletPosition = v2Position + new Vector2(0, -4);
            }
        }
        #endregion

        #region Fire
        public override void Fire(GameTime gameTime)
        {
            float e = gameTime.ElapsedGameTime.Milliseconds;

            // The loop bound is re-read on each pass. A successful shot decrements it and zeroes
            // Timer, so later passes in the same call fail the Timer check while RateofFire is not
            // negative.
            for (int i = 0; i < iBulletsInClip; i++)
            {
                if (!bullets[i].Alive)
                {
                    if (Timer > RateofFire)
                    {
                        if (ReloadTimer >= 1000.0f)
                        {
                            if (iBulletsInClip > 0)
                            {
                                Timer = 0.0f;
                                iBulletsInClip--;
                                CentroidGame.sfxAudio.PlaySound("shotgunshot");

                                // Only particles already in the list take the aim rotation; the
                                // five added below are created after this loop.
                                foreach (Particle p in muzzleSpray.particles)
                                {
                                    p.rotation = Rotation;
                                }

                                // Facing left turns the aim by pi, so the same Rotation value
                                // points the opposite way.
                                if (Facing == Player.Direction.Right)
                                    v2Direction = new Vector2((float)Math.Cos(Rotation),
                                    (float)Math.Sin(Rotation));
                                else
                                    v2Direction = new Vector2((float)Math.Cos(Rotation
                                        - MathHelper.Pi),
                                    (float)Math.Sin(Rotation - MathHelper.Pi));

                                muzzleSpray.AddTexturedParticles(5);
                                muzzleSpray.Emit(gameTime, v2MuzzlePosition, v2Direction, 0.8f,
                        TimeSpan.FromMilliseconds(100.0f), -0.15f, 0.15f);

                                for (int j = 0; j < shotgunbullets.Length; j++)
                                {
                                    shotgunbullets[j].Alive = true;
                                    shotgunbullets[j].Position = v2BulletPosition;

                                    if (Facing == Player.Direction.Right)
                                    {
                                        // Pellet angles run from -2.5 to +2.5 times 0.04 radians
                                        // around the aim, so the fan is centred on it: -0.1 to
                                        // +0.1.
                                        shotgunbullets[j].Rotation = Rotation + 
                                            ((j-2.5f) * spreadAmount);
                                        // Speed is scaled by this frame's elapsed milliseconds, so
                                        // a 16 ms frame gives a velocity 16 times that of a 1 ms
                                        // frame.
                                        shotgunbullets[j].Velocity =
                                            new Vector2(
                                            (float)Math.Cos(Rotation + ((j-2.5f) * spreadAmount)),
                                            (float)Math.Sin(Rotation + ((j-2.5f) * spreadAmount))) *
                                            MuzzleVelocity * e;
                                    }
                                    else
                                    {
                                        shotgunbullets[j].Rotation = Rotation + 
                                            ((j-2.5f) * spreadAmount) - MathHelper.Pi;
                                        shotgunbullets[j].Velocity =
                                            new Vector2(
                                            (float)Math.Cos(Rotation + ((j-2.5f) * spreadAmount) - MathHelper.Pi),
                                            (float)Math.Sin(Rotation + ((j-2.5f) * spreadAmount) - MathHelper.Pi)) *
                                            MuzzleVelocity * e;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Draw
        public override void Draw(SpriteBatch sb)
        {
            // Only the six pellets are drawn here, before the spray and the weapon sprite.
            for (int i = 0; i < shotgunbullets.Length; i++)
            {
                shotgunbullets[i].Draw(sb);
            }

            muzzleSpray.Draw(sb);

            base.Draw(sb);
        }
        #endregion
    }
}
