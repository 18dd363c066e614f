/*
 * A reusable acid shot that exists in the level only while Alive. It moves either as a missile,
 * whose velocity is set at launch and whose sprite turns along its path with one of two facing
 * frames, or as a blob driven by acceleration through the base update. LoadContent must run before
 * Launch, Update or Draw, because it builds the sprite and particle trail they all use. The trail
 * keeps updating and drawing while the shot is dead, so its last particles remain on screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Centroid
{
    class Acid : GameObject
    {
        Texture2D t2dAcid;
        AnimatedSprite acid;
        ParticleEmitter acidTrail;
        public int Facing = 0;
        /// <summary>
        /// Position at the start of the current update, compared afterwards to detect a frame with
        /// no horizontal movement.
        /// </summary>
        private Vector2 prevPosition = new Vector2();
        private bool bAlive;
        public bool bMissile = false;

        public bool Alive
        {
            get { return bAlive; }
            set { bAlive = value; }
        }

        public Acid()
        {
            bAlive = false;
        }

        public void LoadContent(ContentManager content, Level level, bool isMissile)
        {
            bMissile = isMissile;

            if (bMissile)
            {
                t2dAcid = content.Load<Texture2D>("Enemies//acidmissile");
                // The missile sheet holds two frames side by side, so each frame is half the
                // texture width; Update picks frame 0 or 1 from Facing.
                acid = new AnimatedSprite(t2dAcid, 0, 0, t2dAcid.Width / 2, t2dAcid.Height, 2);
                acidTrail = new ParticleEmitter(v2Position, content.Load<Texture2D>("Particles//acidtrail"));
                acidTrail.AddTexturedParticles(1);
            }
            else
            {
                t2dAcid = content.Load<Texture2D>("Enemies//acid");
                acid = new AnimatedSprite(t2dAcid, 0, 0, t2dAcid.Width, t2dAcid.Height, 1);
                acidTrail = new ParticleEmitter(v2Position, content.Load<Texture2D>("Enemies//acid"));
                acidTrail.AddTexturedParticles(1);
            }
            
            // Centring the origin makes the rotation set in GetRotation pivot around the middle of
            // the frame.
            acid.Origin = new Vector2(acid.FrameWidth / 2, acid.FrameHeight / 2);
            LoadContent(0, Vector2.Zero, new Rectangle(0, 0, acid.FrameWidth, acid.FrameHeight), level);
        }

        public void Launch(Vector2 position, Vector2 direction, float speed)
        {
            // A shot that is already alive ignores further launches, so the owner should launch
            // only a free shot.
            if (!bAlive)
            {
                this.v2Position = position;
                bAlive = true;
                // A blob receives the launch as acceleration for the base physics update; a
                // missile receives it as velocity, which Update then adds to the position itself.
                if (!bMissile) this.v2Acceleration = direction * speed;
                else this.v2Velocity = direction * speed;
            }
        }

        public void Update(Level level, GameTime gt)
        {
            // Once more than five particles exist, the oldest is dropped before one is added,
            // which keeps the trail at about six.
            if (acidTrail.particles.Count > 5)
                acidTrail.particles.RemoveAt(0);
            acidTrail.AddTexturedParticles(1);
            if (bMissile)
            {
                if (Facing == 0)
                    acid.Frame = 0;
                else
                    acid.Frame = 1;
            }
            acidTrail.Update(gt, false);

            if (bAlive)
            {
                acidTrail.Emit(gt, v2Position, Vector2.Zero, 0, TimeSpan.FromMilliseconds(100), 0, 0);
                prevPosition = v2Position;
                if (bMissile)
                {
                    base.Update(false, true, gt);
                    v2Velocity = v2Velocity + v2Acceleration;
                    v2Position = v2Position + v2Velocity;
                    GetRotation();
                }
                else
                {
                    base.Update(true, true, gt);
                }

                // If X did not change over this frame, horizontal speed is zeroed, and a missile
                // is also killed.
                if (v2Position.X == prevPosition.X)
                {
                    if (bMissile)
                        bAlive = false;
                    v2Velocity.X = 0;
                }
            }
        }

        public virtual void Draw(SpriteBatch sb)
        {
            if (bAlive)
            {
                acid.Draw(sb, v2Position);
            }
            acidTrail.Draw(sb);
        }

        private void GetRotation()
        {
            Vector2 direction = Vector2.Normalize(v2Velocity);
            // Facing 1 negates the direction, adding half a turn so that a sprite mirrored to face
            // left still points along its path.
            if (Facing == 1)
                acid.Rotation = (float)(Math.Atan2(-direction.Y, -direction.X));
            else
                acid.Rotation = (float)(Math.Atan2(direction.Y, direction.X));
        }
    }
}
