/*
 * Gives the player a throwable weapon whose shots come from a fixed pool of grenade projectiles.
 * The grenades are created once, added to the level's projectile list and reused by switching each
 * one's Alive flag. Fire gives the first grenade that is not alive a position and a velocity along
 * the aim, but only when the fire timer, the reload timer and the clip count allow it. Update
 * follows the player's arm state to hide the sprite during a throw, and calls Kill once all
 * ammunition is spent. After Kill, bAlive stays false, so Update and Draw do nothing from then on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;


namespace Centroid
{
    /// <summary>
    /// Grenade weapon class for maximum destruction in terms of damage 
    /// </summary>
    class GoldenGrenade : Weapon
    {
        #region Declarations
        private const int maxGrenades = 10;
        Texture2D t2dGrenade;
        private Projectile[] grenades;
        private bool isThrowing = false;
        /// <summary>
        /// Only Kill sets this to false, and nothing sets it back, so the weapon stays inert once
        /// it is spent.
        /// </summary>
        private bool bAlive = true;
        #endregion

        #region Constructor
        public GoldenGrenade(ContentManager content, Vector2 position, Level level)
        {
            Level = level;
            weaponIndex = 12;
            weaponType = WeaponType.Projectile;

            Name = "Golden Grenades";
            
            t2dGrenade = content.Load<Texture2D>("Weapons//goldengrenade");
            HUDBullet = new AnimatedSprite(content.Load<Texture2D>("HUD//HUDGoldGrenade"), 0, 0, 10, 12, 2);

            // Origin at the frame center, which the inactive branch of Update restores whenever
            // the weapon is not Active.
            AnimatedSprite = new AnimatedSprite(t2dGrenade, 0, 0, t2dGrenade.Width / 2, t2dGrenade.Height, 2);
            AnimatedSprite.Alive = true;
            AnimatedSprite.Origin = new Vector2(AnimatedSprite.FrameWidth / 2, AnimatedSprite.FrameHeight / 2);
            LoadContent(0, position, new Rectangle(0, 0, AnimatedSprite.FrameWidth, AnimatedSprite.FrameHeight), level);

            LoadContent(content, 0, maxGrenades, 1, 1.1f, 500, 100, v2Position, AnimatedSprite, level);

            // The pool is sized from iMaxBullets, which is read only after both LoadContent calls
            // have run.
            grenades = new Projectile[iMaxBullets];
            
            for (int i = 0; i < iMaxBullets; i++)
            {
                // Each grenade gets its own AnimatedSprite over the shared texture, with the same
                // frame setup as the weapon sprite. It is also inserted at the front of
                // level.projectiles, so the pool can be reached from the level as well as from
                // this array.
                grenades[i] = new Projectile(content, new AnimatedSprite(t2dGrenade, 0, 0, t2dGrenade.Width / 2, t2dGrenade.Height, 2), level);
                grenades[i].maxAccel = 35;
                grenades[i].damage = 100;
                level.projectiles.Insert(0, grenades[i]);
            }
        }
        #endregion

        #region Update and Draw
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
                    
                    // Both the reserve and the clip must be empty, and the arm must also be in
                    // ProjectileHanded, so Kill is not called while the arm is still in the
                    // Throwing state.
                    if (iTotalBullets <= 0 && iBulletsInClip <= 0)
                    {
                        if (Level.Player.CurArmState == Player.ArmState.ProjectileHanded)
                            Kill();
                    }                    

                    v2BulletPosition = v2Position;
                    // While held, the origin sits at the bottom center of the frame rather than
                    // the center.
                    AnimatedSprite.Origin = new Vector2(AnimatedSprite.FrameWidth / 2, AnimatedSprite.FrameHeight);
                }
                else
                    AnimatedSprite.Origin = new Vector2(AnimatedSprite.FrameWidth / 2, AnimatedSprite.FrameHeight / 2);                
            }
        }

        /// <summary>
        /// Throws the next free grenade when the weapon is ready
        /// </summary>
        /// <param name="gameTime">Current game timing values</param>
        public override void Fire(GameTime gameTime)
        {
            // Frame time in whole milliseconds, which scales the launch speed: with a 16 ms frame,
            // the unit direction is multiplied by MuzzleVelocity times 16.
            float ft = gameTime.ElapsedGameTime.Milliseconds;
                                
            foreach (Projectile grenade in grenades)
            {                
                if (!grenade.Alive)
                {
                    // Timer must exceed RateofFire and ReloadTimer must reach 500, half the
                    // pistols' 1000. Setting Timer to 0 below makes this test fail for the
                    // remaining grenades in the loop when RateofFire is zero or more, so one
                    // grenade leaves per call.
                    if (Timer > RateofFire)
                    {
                        if (ReloadTimer >= 500)
                        {
                            
                            if (iBulletsInClip > 0)
                            {
                                Timer = 0;
                                grenade.Alive = true;
                                CentroidGame.sfxAudio.PlaySound("throw");
                                iBulletsInClip--;
                                grenade.Position = v2Position;

                                // Subtracting Pi negates both components, so at Rotation 0 the
                                // direction is (1, 0) facing right and (-1, 0) facing left.
                                v2Direction = Facing == Player.Direction.Right ?
                                              new Vector2((float)Math.Cos(Rotation), (float)Math.Sin(Rotation)) :
                                              new Vector2((float)Math.Cos(Rotation - MathHelper.Pi), (float)Math.Sin(Rotation - MathHelper.Pi));
                                // Clears the weapon's own vertical acceleration; the grenade's
                                // acceleration is not touched here.
                                v2Acceleration.Y = 0.0f;

                                if (Facing == Player.Direction.Right)
                                {
                                    grenade.Velocity = new Vector2((float)Math.Cos(Rotation), (float)Math.Sin(Rotation)) * MuzzleVelocity * ft;
                                    // With ft at zero, any later grenade launched in this same
                                    // loop would get zero velocity.
                                    ft = 0;
                                }
                                else
                                {
                                    grenade.Velocity = new Vector2((float)Math.Cos(Rotation - MathHelper.Pi), (float)Math.Sin(Rotation - MathHelper.Pi)) * MuzzleVelocity * ft;
                                    ft = 0;
                                }
                            }
                        }
                    }
                }
            } 
        }

        public override void Draw(SpriteBatch sb)
        {
            // Draws only while the arm is not throwing and Kill has not run.
            if (!(isThrowing || !bAlive))
                base.Draw(sb);
        }
        #endregion

        /// <summary>
        /// Makes the spent weapon inert: the player drops it, and its position and bounding box are
        /// cleared so it no longer sits anywhere in the level.
        /// </summary>
        private void Kill()
        {
            bAlive = false;
            Active = false;
            Level.Player.DropWeapon();
            v2Position = Vector2.Zero;
            BoundingBox = Rectangle.Empty;
        }
    }
}
