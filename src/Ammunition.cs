/*
 * Keeps the state of one fired round: sprite, position, per-update velocity, heading and alive
 * flag. LoadContent must run before anything that reads the sprite, and it leaves the round dead.
 * A weapon revives a round by setting Alive, Position, Rotation and Velocity. While alive, Update
 * moves it by the whole velocity and refreshes its collision box, and Draw shows it; while dead
 * the box is empty and nothing is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    public class Ammunition
    {
        #region Enumerations
        public enum BulletType { bullet, missile }
        #endregion
        #region Properties
        public BulletType bulletType;
        AnimatedSprite asBullet;
        Vector2 v2Position;
        Vector2 v2Velocity;
        Vector2 v2Direction;
        Rectangle rRect;
        bool bAlive;
        public Vector2 Direction
        {
            get { return v2Direction; }
            set { v2Direction = value; }
        }
        public Vector2 Position
        {
            get {return v2Position;}
            set { v2Position = value; }
        }
        public Vector2 Velocity 
        {
            get { return v2Velocity; }
            set { v2Velocity = value; }
        }
        public float Rotation
        {
            get { return asBullet.Rotation; }
            set { asBullet.Rotation = value; }
        }
        public bool Alive
        {
            get { return bAlive; }
            set { bAlive = value; }
        }
        public Rectangle BoundingBox
        {
            get { return rRect; }
        }
        public AnimatedSprite AnimatedSprite
        {
            get { return asBullet; }
            set { asBullet = value; }
        }
        #endregion
        public void LoadContent(AnimatedSprite bulletSprite, Vector2 position)
        {
            asBullet = bulletSprite;
            v2Position = position;
            bAlive = false;
        }
        public virtual void Update(GameTime gt)
        {
            if (bAlive)//If bullet is alive
            {
                // The box is built before the move below, so it covers where the round started
                // this step. It is shifted up and left by the sprite origin: position (100, 50)
                // with origin (6, 2) and a 12 by 5 frame gives a 12 by 5 box at (94, 48).
                rRect = new Rectangle((int)v2Position.X - (int)asBullet.Origin.X, (int)v2Position.Y - (int)asBullet.Origin.Y, asBullet.FrameWidth, asBullet.FrameHeight);
                // Velocity is not scaled by time here; Fire already multiplied it by that frame's
                // milliseconds, so it is a fixed step per update.
                v2Position += v2Velocity;//Add velocity to the bullets position
                v2Direction = v2Velocity;//Set the direction to the current velocity
                v2Direction.Normalize();//Normalize the direction vector
            }
            else rRect = Rectangle.Empty;
        }
        public virtual void Draw(SpriteBatch sb)
        {
            if (bAlive)//If bullet is alive
            {
                asBullet.Draw(sb,v2Position, false);//Draw bullet to screen
            }
        }
        /// <summary>
        /// Only clears the flag; the box stays until the next Update empties it.
        /// </summary>
        public virtual void Kill()
        {            
            if (bAlive)//If bullet is alive
            {
                bAlive = false;//Kill bullet
            }
        }
        
    }
}
