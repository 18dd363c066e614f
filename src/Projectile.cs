/*
 * Moves under physics and explodes on touching the ground or an on-screen enemy. Each Update runs
 * the base physics and kills the projectile once it leaves the viewport. It also tilts the sprite
 * along the velocity, checks for ground and enemy hits, and runs a smoke trail emitter. A hit
 * creates an Explosion, inserts it into the level's explosion list and clears Alive. A thrower
 * such as Grenade revives the projectile by setting Position, Velocity and Alive, and Draw renders
 * it only while it is alive.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class Projectile : GameObject
    {
        Vector2 prevPosition;
        /// <summary>
        /// 0 selects sprite frame 0 and an unmirrored tilt; any other value selects frame 1, and 1
        /// mirrors the tilt in GetRotation.
        /// </summary>
        int iFacing = 0;

        public Vector2 Position
        {
            get { return v2Position; }
            set { v2Position = value; }
        }
        public Vector2 Velocity
        {
            get { return v2Velocity; }
            set { v2Velocity = value; }
        }
        public bool Alive
        {
            get { return bAlive; }
            set { bAlive = value; }
        }
        public int Facing
        {
            get { return iFacing; }
            set { iFacing = value; }
        }
        #region Member Variables
        bool bAlive = false;

        public int damage = 50;
        #endregion

        #region Class Variables
        ParticleEmitter smokeTrail;
        float smokeTrailTimer = 0;
        AnimatedSprite animatedSprite;
        #endregion

        #region Constructor
        public Projectile(ContentManager content, AnimatedSprite AnimatedSprite, Level level)
        {
            animatedSprite = AnimatedSprite;

            LoadContent(0, v2Position,
                new Rectangle(0, 0, animatedSprite.FrameWidth, animatedSprite.FrameHeight), level);

            smokeTrail = new ParticleEmitter(v2Position,
                content.Load<Texture2D>("Particles//smoketrail"));
            smokeTrail.AddTexturedParticles(1);

            gravity = 1.0f;
            maxAccel = 40.0f;
        }
        #endregion

        #region Update
        public override void Update(bool PhysicsEnabled, bool LevelCollision, GameTime gt)
        {
            prevPosition = v2Position;
            base.Update(PhysicsEnabled, LevelCollision, gt);

            Explosion explosion;
            Point tmpP;

            // Contains needs the whole bounding rectangle inside the viewport, so the projectile
            // dies as soon as any edge crosses out.
            if (Level.rViewportRect.Contains(BoundingRectangle) == false)
                bAlive = false;

            // If the X position did not change during base.Update, the horizontal velocity is
            // zeroed.
            if (prevPosition.X == v2Position.X)
                v2Velocity.X = 0.0f;

            if (bAlive)
            {
                if (iFacing == 0)
                    animatedSprite.Frame = 0;
                else
                    animatedSprite.Frame = 1;

                GetRotation();

                // Ground contact explodes at the current position. Clearing bAlive here also keeps
                // the enemy loop below from registering a hit.
                if (Grounded)
                {
                    explosion = new Explosion(Level.Content, false);
                    Level.explosions.Insert(0, explosion);
                    explosion.Explode(gt, v2Position, Level);
                    bAlive = false;
                }

                foreach (Enemy e in Level.enemies)
                {
                    if (e.Alive && bAlive)
                    {
                        // Only enemies whose position point lies inside the viewport are tested.
                        // The bAlive check means each flight hits at most one enemy.
                        tmpP = new Point((int)e.Position.X, (int)e.Position.Y);

                        if (Level.rViewportRect.Contains(tmpP))
                        {
                            if (e.BoundingRectangle.Intersects(BoundingRectangle))
                            {
                                explosion = new Explosion(Level.Content, false);
                                Level.explosions.Insert(0, explosion);
                                e.TakeDamage(damage);
                                // The score grows by the damage value, 50 by default, for the
                                // one enemy hit.
                                Level.KillScore += damage;
                                explosion.Explode(gt, v2Position, Level);
                                bAlive = false;
                            }
                        }
                    }
                }

                smokeTrailTimer += gt.ElapsedGameTime.Milliseconds;
                // A particle is added on every live frame, but emission happens only if the
                // projectile survived the hit checks above.
                smokeTrail.AddTexturedParticles(1);
                if(Alive)
                    smokeTrail.Emit(gt, Position, Vector2.Zero, 0.0f,
                    TimeSpan.FromMilliseconds(500.0f), 0.0f, 0.0f);

                // Each trail particle spins by 0.1 per frame. If the projectile died this frame,
                // every particle is killed with it, and later frames skip this block.
                foreach (Particle p in smokeTrail.particles)
                {
                    p.rotation += 0.1f;
                    if(!Alive)p.Alive=false;
                }
                smokeTrail.Update(gt, false);

            }
        }
        #endregion

        #region Draw
        public void Draw(SpriteBatch sb)
        {
            if (bAlive)
            {
                animatedSprite.Draw(sb, v2Position);
                smokeTrail.Draw(sb);
            }
        }
        #endregion

        #region Bounce
        /// <summary>
        /// Replaces the horizontal velocity outright and sets the vertical acceleration to the
        /// negated force, so a positive force.Y pushes toward smaller screen Y.
        /// </summary>
        public void Bounce(Vector2 force)
        {
            v2Acceleration.Y = -force.Y;
            v2Velocity.X = force.X;
        }
        #endregion

        #region GetRotation
        void GetRotation()
        {
            // Normalizing a zero velocity gives NaN components, which makes the length test false,
            // so a stopped projectile keeps its last tilt. Any other velocity normalizes to length
            // 1 and passes.
            Vector2 tmpNorm = Vector2.Normalize(v2Velocity);
            float angle;
            if (tmpNorm.Length() > 0.6f)
            {
                if (Facing == 1)
                    angle = (float)Math.Atan2(-tmpNorm.Y,
                        -tmpNorm.X);
                else
                    angle = (float)Math.Atan2(tmpNorm.Y, tmpNorm.X);

                // The angle is damped to 60 percent: velocity (1, 1) with Facing 0 gives atan2 of
                // 0.785 and a tilt of about 0.471 radians.
                animatedSprite.Rotation = angle * 0.6f;
            }
        }
        #endregion
    }
}
