#region File Description
//-----------------------------------------------------------------------------
// GoldenLauncher.cs
// 
// GoldenLauncher weapon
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
    /// Two-handed missile weapon. It fires pooled Missile objects, sending one dead missile per
    /// call once the rate, reload and clip checks all pass.
    /// </summary>
    class GoldenLauncher : Weapon
    {
        /// <summary>
        /// Adds the frame's whole milliseconds on every update.
        /// </summary>
        private float ftimer;

        public GoldenLauncher(ContentManager content, Vector2 position, Level level)
        {
            weaponIndex = 11;
            weaponType = WeaponType.TwoHanded;

            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDMissile"), 0, 0, 12, 16, 1);

            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Weapons//goldenrocketlauncher"), 0, 0, 52, 16, 2);


            // Base setup with this weapon's tuning values and sprite. The second overload then
            // sets a bounds rectangle the size of one frame, shifted 8 px up.
            LoadContent(content, 10.0f, 8, 4, 1.0f, 650.0f, 300, position, AnimatedSprite, level);

            LoadContent(10.0f, position, new Rectangle(0, -8, AnimatedSprite.FrameWidth, AnimatedSprite.FrameHeight), level);

            // One Missile is created up front for each of iTotalBullets, and Fire only reuses
            // these pool entries.
            for (int i = 0; i < iTotalBullets; i++)
            {
                bullets.Add(new Missile(content, position));
            }

            Name = "Golden Launcher";
        }

        /// <summary>
        /// Update the Weapon object
        /// </summary>
        public override void Update(GameTime gt)
        {
            ftimer += gt.ElapsedGameTime.Milliseconds;

            base.Update(gt);

            // Facing left negates the 24 px muzzle offset and uses a different sprite origin and
            // spawn point: 1 px below v2Position instead of 4 px above.
            if (Facing == Player.Direction.Left)
            {
                AnimatedSprite.Origin = new Vector2(32, 10);
                // At Rotation 0 facing left, the muzzle is 24 px left of v2Position.
                v2MuzzlePosition.X = (float)(v2Position.X + (Math.Cos(Rotation) * -24));
                v2MuzzlePosition.Y = (float)(v2Position.Y + (Math.Sin(Rotation) * -24));
                v2BulletPosition = v2Position + new Vector2(0, 1);
            }
            else
            {
                AnimatedSprite.Origin = new Vector2(20, 10);
                v2MuzzlePosition.X = (float)(v2Position.X + (Math.Cos(Rotation) * 24));
                v2MuzzlePosition.Y = (float)(v2Position.Y + (Math.Sin(Rotation) * 24));
                v2BulletPosition = v2Position + new Vector2(0, -4);
            }

        }

        /// <summary>
        /// Fire
        /// </summary>
        public override void Fire(GameTime gameTime)
        {
            // Whole milliseconds of this frame; missile speed scales with it, so a 16 ms frame
            // gives 16 × MuzzleVelocity.
            float incr = gameTime.ElapsedGameTime.Milliseconds;

            // Searches the pool for a dead missile. Firing sets Timer to 0, so later entries fail
            // the rate check in this call unless RateofFire is negative.
            foreach (Ammunition bullet in bullets)
            {
                if (!bullet.Alive)
                {
                    if (Timer > RateofFire)
                    {
                        // No shot is possible until ReloadTimer has reached 1000.
                        if (ReloadTimer >= 1000.0f)
                        {
                            if (iBulletsInClip > 0)
                            {
                                Timer = 0.0f;

                                bullet.Alive = true;
                                iBulletsInClip--;

                                bullet.Position = v2BulletPosition;
                                CentroidGame.sfxAudio.PlaySound("rocketshot");

                                // Facing left subtracts π from Rotation, so the same aim angle
                                // points the opposite way.
                                v2Direction = (Facing == Player.Direction.Right) ?
                                new Vector2((float)Math.Cos(Rotation), (float)Math.Sin(Rotation)) :
                                new Vector2((float)Math.Cos(Rotation - (float)Math.PI), (float)Math.Sin(Rotation - (float)Math.PI));
                                if (Facing == Player.Direction.Right)
                                {
                                    bullet.Rotation = Rotation;
                                    bullet.Velocity = new Vector2((float)Math.Cos(Rotation), (float)Math.Sin(Rotation)) * MuzzleVelocity * incr;
                                }
                                else
                                {
                                    // Rotation and velocity use the same flipped angle, so the
                                    // missile's sprite lines up with its path.
                                    bullet.Rotation = Rotation - (float)Math.PI;
                                    bullet.Velocity = new Vector2((float)Math.Cos(Rotation - (float)Math.PI), (float)Math.Sin(Rotation - (float)Math.PI)) * MuzzleVelocity * incr;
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
        }
    }
}
