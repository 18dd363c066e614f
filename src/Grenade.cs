/*
 * Throws grenades from a fixed pool of projectiles, launching one per throw. The constructor
 * builds the pool, one projectile with its own sprite per maximum round, and inserts each into the
 * level's projectile list. Update tracks whether the player's arm is mid-throw and removes the
 * weapon once both clip and reserve are empty. Fire revives a dead pool entry with a velocity
 * along the aim. Draw hides the held grenade during a throw and after removal.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class Grenade : Weapon
    {
        #region Class Variables
        const int maxGrenades = 5;
        /// <summary>
        /// Cleared only by Kill; once false, Update and Draw do nothing.
        /// </summary>
        bool bAlive = true;
        Texture2D t2dGrenade;
        Projectile[] grenades;
        /// <summary>
        /// Mirrors the player's Throwing arm state on each active frame; Draw reads it to hide the
        /// held grenade.
        /// </summary>
        bool isThrowing = false;
        #endregion

        #region Constructor
        public Grenade(ContentManager content, Vector2 position, Level level)
        {
            Level = level;
            weaponIndex = 6;
            weaponType = WeaponType.Projectile;
            Name = "Grenades";
            t2dGrenade = content.Load<Texture2D>("Weapons//grenade");

            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDGrenade"), 
                0, 0, 10, 12, 2);

            AnimatedSprite = new AnimatedSprite(t2dGrenade, 0, 0, 
                t2dGrenade.Width / 2, t2dGrenade.Height, 2);
            AnimatedSprite.Alive = true;
            // Centred origin for the weapon while not held; Update switches between this and a
            // bottom-centre origin.
            AnimatedSprite.Origin = new Vector2(AnimatedSprite.FrameWidth / 2,
                AnimatedSprite.FrameHeight / 2);

            LoadContent(0, position,
                new Rectangle(0, 0, AnimatedSprite.FrameWidth, AnimatedSprite.FrameHeight),
                level);

            LoadContent(content, 0, maxGrenades, 1, 1.1f, 1000.0f, 10, v2Position,
                AnimatedSprite, level);


            // Sized from iMaxBullets, which is read only after both LoadContent calls. Each
            // projectile gets its own AnimatedSprite because Projectile changes its sprite's frame
            // and rotation.
            grenades = new Projectile[iMaxBullets];
            for (int i = 0; i < iMaxBullets; i++)
            {
                grenades[i] = new Projectile(content, new AnimatedSprite(t2dGrenade, 0, 0,
                    t2dGrenade.Width / 2, t2dGrenade.Height, 2), level);

                level.projectiles.Insert(0, grenades[i]);
            }
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            if (bAlive)
            {
                base.Update(gameTime);

                if (Active)
                {
                    if (Level.Player.CurArmState == Player.ArmState.Throwing)
                        isThrowing = true;
                    else
                        isThrowing = false;

                    // Removal needs both reserve and clip to be empty, and it happens only while
                    // the arm is in ProjectileHanded, never during Throwing.
                    if (iTotalBullets <= 0 && iBulletsInClip <= 0)
                    {
                        if (Level.Player.CurArmState == Player.ArmState.ProjectileHanded)
                            Kill();
                    }

                    v2BulletPosition = v2Position;

                    // While held, the origin is bottom-centre. For example, a 16 by 12 frame gives
                    // (8, 12) here and (8, 6) when inactive.
                    AnimatedSprite.Origin = new Vector2(AnimatedSprite.FrameWidth / 2,
                        AnimatedSprite.FrameHeight);
                }
                else
                {
                    AnimatedSprite.Origin = new Vector2(AnimatedSprite.FrameWidth / 2,
                        AnimatedSprite.FrameHeight / 2);
                }
            }
        }
        #endregion

        #region Fire
        public override void Fire(GameTime gameTime)
        {
            float e = gameTime.ElapsedGameTime.Milliseconds;

            // The first dead grenade that passes the timers is thrown. Resetting Timer to zero
            // blocks the rest of the pool in this call while RateofFire is not negative.
            foreach (Projectile p in grenades)
            {
                if (!p.Alive)
                {
                    if (Timer > RateofFire)
                    {
                        if (ReloadTimer >= 1000.0f)
                        {
                            if (iBulletsInClip > 0)
                            {
                                Timer = 0.0f;
                                p.Alive = true;
                                CentroidGame.sfxAudio.PlaySound("throw");
                                iBulletsInClip--;
                                p.Position = v2Position;

                                if (Facing == Player.Direction.Right)
                                    v2Direction = new Vector2((float)Math.Cos(Rotation),
                                    (float)Math.Sin(Rotation));
                                else
                                    v2Direction = new Vector2((float)Math.Cos(Rotation
                                        - MathHelper.Pi),
                                    (float)Math.Sin(Rotation - MathHelper.Pi));

                                v2Acceleration.Y = 0.0f;

                                if (Facing == Player.Direction.Right)
                                {
                                    // Speed scales with this frame's elapsed milliseconds. Then e
                                    // is zeroed, so any further grenade launched in the same call
                                    // would get no velocity.
                                    p.Velocity =
                                        new Vector2(
                                        (float)Math.Cos(Rotation),
                                        (float)Math.Sin(Rotation)) *
                                        MuzzleVelocity * e;
                                    e = 0;
                                }
                                else
                                {
                                    p.Velocity =
                                        new Vector2(
                                        (float)Math.Cos(Rotation - MathHelper.Pi),
                                        (float)Math.Sin(Rotation - MathHelper.Pi)) *
                                        MuzzleVelocity * e;
                                    e = 0;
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
            // The held grenade is hidden during the throw animation and after Kill; the thrown
            // projectiles are not drawn here.
            if (!isThrowing)
                if (bAlive)
                    base.Draw(sb);
        }
        #endregion

        #region Kill
        /// <summary>
        /// Ends the weapon: bAlive stops Update and Draw, the weapon is deactivated, the player
        /// drops it, and its position and bounding box are cleared.
        /// </summary>
        void Kill()
        {
            bAlive = false;
            Active = false;
            Level.Player.DropWeapon();
            v2Position = Vector2.Zero;
            BoundingBox = Rectangle.Empty;
        }
        #endregion
    }
}
