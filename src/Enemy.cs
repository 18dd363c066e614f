/*
 * Base ground enemy that the boss and its grubs build on. LoadContent must run after Health is
 * set, because it creates the health bar from the current health. Each Update runs the GameObject
 * update first. Then, while the enemy is alive or in the Spawn state, it rebuilds the hit box,
 * handles the current State, turns Direction into horizontal velocity and calls Kill once health
 * reaches zero. The state is reset to Crawling at the end of every such Update, so a state set
 * from outside lasts one frame. Draw shows the sprite and the optional health bar only while the
 * enemy is alive.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Centroid
{
    class Enemy : GameObject
    {

        #region Variable Declarations

        private AnimatedSprite asBody;
        private bool bAlive;
        private bool bPlayerSeeking;
        private Vector2 v2Origin;
        private float fSpeed;
        private int iDamage;
        private int iHealth;
        /// <summary>
        /// Set by Update from Direction: 1 while moving Left and 0 while moving Right. Trapezoid
        /// reads it to mirror its mouth and its rotation.
        /// </summary>
        private int iFacing = 1;

        /// <summary>
        /// Hit box used for collisions. It is rebuilt every Update while the enemy is alive and set
        /// to Rectangle.Empty once it is dead.
        /// </summary>
        public Rectangle rRect;
        private Random rnd;

        private Color targetColor;
        private Color color;

        private Direction direction;
        /// <summary>
        /// The values are signs, so casting to int and negating reverses the direction, as
        /// Trapezoid does when its feeler hits a wall.
        /// </summary>
        public enum Direction
        {
            Left = -1,
            Right = 1,
        }
        #endregion

        private bool bHealthBar;
        private HealthBar hbEnemy;

        //States
        private State eCurState = State.Crawling;
        public enum State
        {
            Crawling,
            Stopped,
            Dead,
            Spawn,
            Attack,
            Jump,
        }
        #region Accessors
        public Vector2 Origin
        {
            // Reading returns the stored offset plus the current position, but writing stores the
            // value as an offset only. A value read and written back therefore shifts the origin
            // by Position.
            get { return v2Position + v2Origin; }
            set { v2Origin = value; }
        }
        public Direction TheDirection
        {
            get { return direction; }
            set { direction = value; }
        }
        public float Speed
        {
            get { return fSpeed; }
            set { fSpeed = value; }
        }
        public AnimatedSprite AnimatedSprite
        {
            get { return asBody; }
            set { asBody = value; }
        }
        public int DamageAmount
        {
            get { return iDamage; }
            set { iDamage = value; }
        }
        public int Health
        {
            get { return iHealth; }
            set { iHealth = value; }
        }
        public bool Alive
        {
            get { return bAlive; }
            set { bAlive = value; }
        }
        public bool PlayerSeeking
        {
            get { return bPlayerSeeking; }
            set { bPlayerSeeking = value; }
        }
        public Vector2 Position
        {
            get { return v2Position; }
            set { v2Position = value; }
        }
        public int Facing
        {
            get { return iFacing; }
            set { iFacing = value; }
        }
        public State CurState
        {
            get { return eCurState; }
            set { eCurState = value; }
        }
        #endregion

        #region Initializations
        public void LoadContent(ContentManager content, Vector2 position,float speed,bool healthBar, Level theLevel)
        {
            Level = theLevel;
              bHealthBar = healthBar;
            rnd = new Random();
            bAlive = true;

            fSpeed = speed;

            // The bar sits 20 px above the spawn point and is 50 by 5 px. Its maximum is taken
            // from iHealth at this moment, which is why subclasses set Health before calling this
            // method.
            hbEnemy = new HealthBar(content, new Rectangle((int)position.X, (int)position.Y - 20, 50, 5), iHealth);

            color = Color.White;
        }
        #endregion

        #region Update Methods
        public virtual void Update(GameTime gameTime)
        {
            // The GameObject update runs every frame, whether the enemy is alive or not.
            Update(true, true, gameTime);

            if (bAlive || eCurState == State.Spawn)
            {
                if (bAlive)
                {
                    // The hit box covers the middle band of the frame. For a 96 px tall frame it
                    // starts 28.8 px below the top (truncated after adding Y) and is 57 px tall.
                    rRect = new Rectangle((int)v2Position.X, (int)(v2Position.Y+(asBody.FrameHeight*0.3f)), asBody.FrameWidth,
                        (int) (asBody.FrameHeight*0.6f));

                    hbEnemy.Update(gameTime, iHealth, v2Position);
                }

                // Overkill damage is clamped to 0 here, so the health check at the end of Update
                // still sees exactly zero and calls Kill.
                iHealth = MathHelper.Clamp(iHealth, 0, 5000);

                switch (eCurState)
                {
                    case State.Crawling:
                        asBody.Update(gameTime);
                        break;

                    case State.Stopped:
                        // Stopped and Attack pin a fixed frame and do not advance the animation.
                        asBody.Frame = 1;
                        break;

                    case State.Dead:
                        
                        break;

                    // Respawn restores the maximum health recorded by the health bar and moves the
                    // enemy to X = 856. Because the state is reset to Crawling below, this runs
                    // for a single frame.
                    case State.Spawn:
                        bAlive = true;
                        iHealth = hbEnemy.iMaxHealth;
                        v2Position.X = 856;

                        break;
                    case State.Attack:
                        
                        asBody.Frame = 2;     
                        break;
                    
                    case State.Jump:
                        break;
                }
                   // Horizontal velocity is speed times frame milliseconds, so the sign of fSpeed
                   // decides which way Left actually moves. Example: speed -0.2 over a 16 ms frame
                   // gives -3.2 for Left and +3.2 for Right.
                   if (direction == Direction.Left)
                {
                    asBody.FrameY = 0;
                    iFacing = 1;
                    v2Velocity.X = fSpeed * gameTime.ElapsedGameTime.Milliseconds;
                }
                if (direction == Direction.Right)
                {
                    iFacing = 0;
                    asBody.FrameY = asBody.FrameHeight;
                    v2Velocity.X = -fSpeed * gameTime.ElapsedGameTime.Milliseconds;
                }

                   // Any state other than Crawling lasts only until the next Update unless it is
                   // set again.
                   eCurState = State.Crawling;
                
                   // Kill is guarded by bAlive, so reaching zero health again on a later frame
                   // does not replay the death sound.
                   if (iHealth == 0)
                       Kill();
            }
            else rRect = Rectangle.Empty;

        }

        #endregion

        #region Draw methods
        public virtual void Draw(SpriteBatch sb)
        {
            if (bAlive)
            {
                targetColor = Color.White;

                if (bHealthBar)
                {
                    hbEnemy.Draw(sb);
                }
                asBody.Draw(sb, v2Position+asBody.Origin,false,color);
               
            }
            else
                targetColor = Color.Transparent;

            color.R -= (byte)(targetColor.R - color.R);
            color.G -= (byte)(targetColor.G - color.G);
            color.B -= (byte)(targetColor.B - color.B);
            color.A -= (byte)(targetColor.A - color.A);
     }


        #endregion

        #region Other methods
        public virtual void Kill()
        {
            if (bAlive)
            {
                bAlive = false;
                CentroidGame.sfxAudio.PlaySound("centroiddeath");
            }
        }

        public virtual void Jump(Vector2 force)
        {
            if (Alive)
            {
                // Clearing Grounded stops a second call from adding another impulse before the
                // enemy lands again.
                if (Grounded)
                {
                    Grounded = false;

                    v2Acceleration.Y = -force.Y;
                    v2Acceleration.X = force.X;

                }
            }
        }
        public void TakeDamage(int amount)
        {
            // No bounds are applied here. Negative health is clamped to zero on the next Update,
            // which then triggers Kill.
            iHealth -= amount;
        }
        #endregion

    }
}
