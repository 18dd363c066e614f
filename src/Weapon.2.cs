/*
 * Base for all weapons: a physics object that holds ammo counts, shot and reload timers, a sprite
 * and a pool of rounds. LoadContent must run first, since it creates the pool and sets the sprite
 * that the other methods read; subclasses then fill the pool. Update treats an Active weapon and
 * an inactive one differently, advances both timers and moves every round. Fire revives one dead
 * round when the timers and clip allow. Reload moves rounds from reserve into the clip and
 * restarts the reload delay, and Draw shows the weapon and its live rounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class Weapon : GameObject
    {
        #region Enumerations
        public enum WeaponType
        {
            OneHanded,
            TwoHanded,
            Projectile            
        }
        #endregion
        #region Properties
        float fMuzzleVelocity;
        float fRotation;
        Vector2 v2Origin;
        public Vector2 v2MuzzlePosition;
        /// <summary>
        /// Set by subclasses as a spawn point; the base Fire spawns from position plus origin
        /// instead.
        /// </summary>
        public Vector2 v2BulletPosition;
        float fRateofFire;
        /// <summary>
        /// Both timers count milliseconds of Update time and start at 0, so a new weapon cannot
        /// fire until the reload timer reaches 1000, about one second of updates.
        /// </summary>
        float fReloadTimer;
        float ftimer;
        Rectangle rRect;
        bool bActive;
        /// <summary>
        /// Pool of reusable rounds, created empty by LoadContent. Fire casts each entry to Bullet,
        /// so only Bullet instances may be added.
        /// </summary>
        public List<Ammunition> bullets;
        AnimatedSprite asWeapon;
        AnimatedSprite asHUDBullet;
        public int weaponIndex = 0;
        int iFacing = 0;
        public int iBulletsInClip;
        public int iTotalBullets;
        public int iMaxBulletsInClip;
        public int iMaxBullets;
        string name;
        public Weapon.WeaponType weaponType;
        int iDamage;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public AnimatedSprite HUDBullet
        {
            get { return asHUDBullet; }
            set { asHUDBullet = value; }
        }
        public float Rotation
        {
            get { return fRotation; }
            set { fRotation = value; }
        }
        public bool Active
        {
            get { return bActive; }
            set { bActive = value; }
        }
        public float RateofFire
        {
            get { return fRateofFire; }
            set { fRateofFire = value; }
        }
        public Vector2 Origin
        {
            get { return v2Origin; }
            set { v2Origin = value; }
        }
        public AnimatedSprite AnimatedSprite
        {
            get { return asWeapon; }
            set { asWeapon = value; }
        }
        public int Facing
        {
            get {return iFacing;}
            set { iFacing = value; }
        }
        public Rectangle BoundingBox
        {
            get { return rRect; }
            set { rRect = value; }
        }
        public int Damage
        {
            get { return iDamage; }
            set { iDamage = value; }
        }
        public float MuzzleVelocity
        {
            get { return fMuzzleVelocity; }
            set { fMuzzleVelocity = value; }
        }
        public float ReloadTimer
        {
            get { return fReloadTimer; }
            set { fReloadTimer = value; }
        }
        public float Timer
        {
            get { return ftimer; }
            set { ftimer = value; }
        }
        #endregion
        //Loads the specific weapon components
        public void LoadContent(ContentManager content, float mass, int numbullets, int numbulletsinclip, float muzzlevelocity
            ,float rateoffire, int damage, Vector2 position, AnimatedSprite animatedsprite, Level level)
        {
            if (this != null)
            {
                iTotalBullets = numbullets;
                // Clip and reserve are filled separately, so a weapon begins with numbulletsinclip
                // loaded plus numbullets held back.
                iBulletsInClip = numbulletsinclip;
                iMaxBullets = numbullets;
                iMaxBulletsInClip = numbulletsinclip;
                bullets = new List<Ammunition>();
                fMuzzleVelocity = muzzlevelocity;
                v2Position = position;
                asWeapon = animatedsprite;
                fRotation = asWeapon.Rotation;
                fRateofFire = rateoffire;
                iDamage = damage;
                // Copied once here and changed afterwards only through the Origin setter, so later
                // changes to the sprite origin do not move Fire's spawn point.
                v2Origin = asWeapon.Origin;
                rRect = new Rectangle((int)v2Position.X, (int)v2Position.Y, asWeapon.FrameWidth, asWeapon.FrameHeight);

                LoadContent(mass, v2Position, new Rectangle(0, 0, asWeapon.FrameWidth, asWeapon.FrameHeight), level);
            }
        }
        public virtual void Fire(GameTime gameTime)//Fire the weapon
        {
            float elapsedtime = gameTime.ElapsedGameTime.Milliseconds;
            foreach (Bullet bullet in bullets)
            {
                //If the bullet is not alive, no time remaining, not reloading and have bullets remaining, fire at full muzzle velocity
                if (!bullet.Alive)
                {
                    if (ftimer > fRateofFire)
                    {
                        if (fReloadTimer >= 1000)
                        {
                            if (iBulletsInClip > 0)
                            {
                                // Clearing ftimer makes the rate check fail for the rest of the
                                // loop, so one call fires at most one round.
                                ftimer = 0;
                                bullet.Alive = true;
                                iBulletsInClip -= 1;
                                bullet.Position = v2Position + v2Origin;//Sets the Bullets Position to that of the weapon

                                if (iFacing == Player.Direction.Right)
                                {
                                    bullet.Rotation = Rotation;//Fires at weapon Rotation
                                    // Velocity is direction times muzzle velocity times this
                                    // frame's milliseconds and stays fixed afterwards. Facing left
                                    // subtracts Pi so the round leaves the other way: rotation 0
                                    // gives direction (-1, 0).
                                    bullet.Velocity = new Vector2((float)Math.Cos(fRotation), (float)Math.Sin(fRotation)) * fMuzzleVelocity * elapsedtime;//Fires at weapon Rotation
                                }
                                else
                                {
                                    bullet.Rotation = Rotation - MathHelper.Pi;//Fires opposite the weapon Rotation
                                    bullet.Velocity = new Vector2((float)Math.Cos(fRotation - MathHelper.Pi), (float)Math.Sin(fRotation - MathHelper.Pi)) * fMuzzleVelocity * elapsedtime;//Fires in the opposite direction of the weapon
                                }
                            }
                        }
                    }
                }
            }
        }
        public void Reload()//Reload the weapon
        {
              // Example: a 32-round clip with 10 loaded and 288 in reserve needs 22, leaving 32
              // loaded and 266 in reserve; with only 5 in reserve the clip reaches 15 and the
              // reserve 0. A full clip or an empty reserve changes nothing and keeps the reload
              // timer running.
              int reloadineed = iMaxBulletsInClip - iBulletsInClip;//Bullets needed to fully load the clip
              if (iBulletsInClip < iMaxBulletsInClip)//if the clip is not full
              {
                    if (iTotalBullets > 0)//if there are bullets remaining
                    {
                        // Restarting the timer blocks Fire until it reaches 1000 ms again.
                        fReloadTimer = 0;//reload timer refresh
                        // Projectile weapons reload without the sound.
                        if (weaponType != WeaponType.Projectile)CentroidGame.sfxAudio.PlaySound("pistolreload");//reload sound
                        if (iTotalBullets < reloadineed)//if theres fewer bullets than needed to fill the gun
                        {
                            iBulletsInClip += iTotalBullets;
                            iTotalBullets = 0;
                        }
                        else//If there are enough bullets to fill the gun
                        {
                            iBulletsInClip += reloadineed;
                            iTotalBullets -= reloadineed;
                        }
                        if (iTotalBullets <= 0) iTotalBullets = 0;
                    }
              } 
        }
        public virtual void Update(GameTime gameTime)
        {
            // An Active weapon gets an empty box. An inactive one passes true as the update's
            // first flag where the Active branch passes false, eases its rotation toward 0 while
            // grounded and gets a box around its sprite.
            if (bActive)
            {
                base.Update(false, true, gameTime);
                rRect = Rectangle.Empty;
            }
            else
            {
                base.Update(true, true, gameTime);
                // Each update removes a fifth of the angle: 1.0 rad becomes 0.8, then 0.64,
                // approaching 0 without reaching it.
                if (Grounded) Rotation += 0.2f * (0 - Rotation);
                rRect = new Rectangle((int)(v2Position.X - asWeapon.Origin.X), (int)(v2Position.Y - asWeapon.Origin.Y), asWeapon.FrameWidth, asWeapon.FrameHeight);
            }
            // Local rectangle offset by the sprite origin, with its width capped at 35 pixels.
            BoundingRectangle = new Rectangle((int)(-asWeapon.Origin.X), (int)(-asWeapon.Origin.Y), Math.Min(asWeapon.FrameWidth, 35), asWeapon.FrameHeight);//Define the bounding rectangle

            if (this != null)
            {
                foreach (Ammunition b in bullets)//Update all bullets
                {
                    b.Update(gameTime);
                }
                ftimer += gameTime.ElapsedGameTime.Milliseconds;//Fire rate timer
                fReloadTimer += gameTime.ElapsedGameTime.Milliseconds;//Reload Timer

                // The sprite takes the current Rotation each update, so Draw shows whatever angle
                // the owner set. Frame 1 is used facing left and frame 0 otherwise.
                asWeapon.Rotation = fRotation;
                //Define the current frame of the weapon based on its direction

                if (iFacing == Player.Direction.Left)
                {
                    asWeapon.Frame = 1;
                }
                else
                {
                    asWeapon.Frame = 0;
                }
            }
        }
        public virtual void Draw(SpriteBatch sb)
        {
            asWeapon.Draw(sb,v2Position, false);//Draw the asWeapon
            foreach (Ammunition b in bullets)//Draw all bullets
            {
                if (b.Alive) b.Draw(sb);
            }
        }
    }
}
