/*
 * Player weapon object. LoadContent stores the sprite, sets the ammo figures, reload time and fire
 * sound from WType, then hands the position and frame bounds to GameObject. Because that setup
 * reads WType once at load, the type must be set before LoadContent for its figures to apply;
 * otherwise the Missile default is used. Update keeps the hit box on the sprite, and Fire plays
 * the current sound, mirrors the sprite by facing and moves the weapon to the spawn point at the
 * given angle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Centroid
{
    partial class Weapon : GameObject 
    {
        private AnimatedSprite asWeapon;
        private Rectangle rRect;
        /// <summary>
        /// Missile is the default, so a weapon loaded without setting WType gets the missile ammo
        /// figures and sound.
        /// </summary>
        private WeaponType eWeaponType = WeaponType.Missile;
        private SoundEffect sfxFire;
        private SoundEffect sfxMissile;
        private SoundEffect sfxPierce;
        private SoundEffect sfxRicochet;
        private SoundEffect sfxFreeze;
        /// <summary>
        /// The sound Fire plays. Its Tag string is passed as the key to the shared audio player.
        /// </summary>
        private SoundEffect sfxCurrentFireSound;

        public int iClipBullets;
        public int iTotalBullets;
        public int iTotalKills;

        public WeaponType WType { get { return eWeaponType; } set { eWeaponType = value; } }
        public int iReloadTime;
        public int iWaitTime;
        public int iMaxBullets;

        #region Constructors
        public void LoadContent(AnimatedSprite sprite, Vector2 position, ContentManager content, Level theLevel)
        {

            Level = theLevel;

           

            asWeapon = sprite;
            // initializeWeapon sets FrameLength on asWeapon, so the sprite must be assigned first.
            initializeWeapon(content);
            LoadContent(1.0f, position, new Rectangle(0, 0, sprite.FrameWidth, sprite.FrameHeight), theLevel);
        }
        #endregion

        #region Update methods
        public void Update(GameTime gameTime)
        {
            asWeapon.Update(gameTime);
            // The hit box is rebuilt from the current position on every Update.
            rRect = new Rectangle((int)v2Position.X, (int)v2Position.Y,
                                  asWeapon.FrameWidth, asWeapon.FrameHeight);


        }
        #endregion

        #region Draw methods
        public void Draw(SpriteBatch sb)
        {
            
            asWeapon.Draw(sb,v2Position);
        }
        #endregion

        #region Other Methods
        public void Fire(Vector2 velocity, Vector2 spawnPoint, int angle, int facing)
        {
            // The saw uses a looping sound, and every other type plays its one-shot sound.
            if (eWeaponType == WeaponType.Saw)
                CentroidGame.sfxAudio.PlayLoopedSound("sawfire");
            else
                CentroidGame.sfxAudio.PlaySound((string)sfxCurrentFireSound.Tag, sfxCurrentFireSound);

            
                // Mirroring follows the GameObject Facing value: 1 flips the sprite horizontally,
                // and any other value draws it unflipped.
                if (Facing == 1)
                {
                    asWeapon.FlipHorizontally = true;
                }
                else asWeapon.FlipHorizontally = false;

                v2Position = spawnPoint;
                fAngle = angle;

                

            }

        void initializeWeapon(ContentManager content)
        {
            // Each loaded sound is tagged with a short name, which Fire uses as the key when
            // playing it.
            sfxFire = content.Load<SoundEffect>("sound//Centroid//lasergun");
            sfxFire.Tag = "lasergun";
            sfxMissile = content.Load<SoundEffect>("sound//Centroid//missilefire");
            sfxMissile.Tag = "missilefire";
            sfxPierce = content.Load<SoundEffect>("sound//Centroid//pierce");
            sfxPierce.Tag = "pierce";
            sfxFreeze = content.Load<SoundEffect>("sound//Centroid//freezedeath");
            sfxFreeze.Tag = "freeze";
            sfxRicochet = content.Load<SoundEffect>("sound//Centroid//ricochet");
            sfxRicochet.Tag = "ricochet";
            // The laser sound is the fallback, so the default case keeps it.
            sfxCurrentFireSound = sfxFire;

            switch (eWeaponType)
            {
                case WeaponType.Bullet:
                    // Per type: iReloadTime, the clip size and the starting reserve are set, and
                    // iMaxBullets is the cap that AmmoBox refills iTotalBullets up to.
                    iReloadTime = 80;

                    asWeapon.FrameLength = 0.04f;
                    iClipBullets = 50;
                    iTotalBullets = 100;
                    iMaxBullets = 50;


                    sfxCurrentFireSound = sfxFire;
                    break;
                case WeaponType.Missile:
                    iReloadTime = 150;

                    iClipBullets = 10;
                    iTotalBullets = 40;
                    iMaxBullets = 10;
                    sfxCurrentFireSound = sfxMissile;
                    break;
                case WeaponType.Saw:
                    iReloadTime = 0;


                    asWeapon.FrameLength = 0.02f;
                    iClipBullets = 1;
                    // The saw gets a very large reserve with a one-round clip, and its sound here
                    // is not the one Fire plays, because Fire takes the looped branch for Saw.
                    iTotalBullets = 100000;
                    sfxCurrentFireSound = sfxMissile;

                    break;
                case WeaponType.Pierce:
                    iReloadTime = 20;

                    asWeapon.FrameLength = 0.04f;
                    iClipBullets = 50;
                    iTotalBullets = 200;
                    iMaxBullets = 50;
                    sfxCurrentFireSound = sfxPierce;

                    break;
                case WeaponType.Ricochet:
                    iReloadTime = 0;

                    asWeapon.FrameLength = 0.06f;
                    iClipBullets = 1;
                    iTotalBullets = 1000;
                    // Ricochet holds one round per clip, so AmmoBox only refills it when the
                    // reserve is below 1.
                    iMaxBullets = 1;
                    sfxCurrentFireSound = sfxRicochet;
                    break;

                case WeaponType.Freeze:
                    iReloadTime = 100;

                    asWeapon.FrameLength = 0.04f;
                    iClipBullets = 10;
                    iTotalBullets = 30;
                    iMaxBullets = 10;
                    sfxCurrentFireSound = sfxFreeze;
                    break;

                default:
                    iReloadTime = 100;
                    iClipBullets = 5;
                    iTotalBullets = 15;
                    iMaxBullets = 5;
                    break;
            }
        }


        #endregion
    }
}
