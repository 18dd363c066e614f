using System;
using Microsoft.Xna.Framework;

namespace Centroid
{
    /// <summary>
    /// Base of everything that moves in a level. Velocity is in pixels per frame. Acceleration is
    /// a push (a jump, a knockback, a throw) that the next physics step turns into velocity and
    /// then clears: its Y replaces the vertical speed, its X adds to the horizontal one.
    /// </summary>
    class GameObject
    {
        // A push of 65 (an enemy's jump) becomes 13 px per frame upward.
        const float PushScale = 0.2f;

        public Vector2 v2Position, v2Velocity, v2Acceleration, v2Direction;
        // Pixels per frame added to the fall speed; at least 0.5, so an object at rest still
        // presses a pixel into the floor each frame and stays Grounded.
        public float gravity = 0.6f;
        // Cap on the fall speed, in push units: 75 gives 15 px per frame.
        public float maxAccel = 75.0f;
        public bool Grounded;
        public float mass;
        protected Rectangle localBounds;
        protected int previousBottom;

        public Level Level { get; set; }

        public Vector2 Position
        {
            get { return v2Position; }
            set { v2Position = value; }
        }

        /// <summary>
        /// Reads in world space; a set gives the box relative to the position.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                return new Rectangle((int)Math.Round(v2Position.X) + localBounds.X,
                    (int)Math.Round(v2Position.Y) + localBounds.Y, localBounds.Width, localBounds.Height);
            }
            set { localBounds = value; }
        }

        public void LoadContent(float mass, Vector2 position, Rectangle bounds, Level level)
        {
            this.mass = mass;
            v2Position = position;
            localBounds = bounds;
            Level = level;
            previousBottom = BoundingRectangle.Bottom;
        }

        /// <summary>
        /// With physics the pending push, gravity and velocity move the object; without it the
        /// object stays where its owner put it. With level collision (and a level) it is pushed
        /// out of solid tiles and Grounded is worked out again.
        /// </summary>
        public virtual void Update(bool physicsEnabled, bool levelCollision, GameTime gameTime)
        {
            if (physicsEnabled)
            {
                if (v2Acceleration != Vector2.Zero)
                {
                    v2Velocity.Y = v2Acceleration.Y * PushScale;
                    v2Velocity.X += v2Acceleration.X * PushScale;
                    v2Acceleration = Vector2.Zero;
                }
                v2Velocity.Y = Math.Min(v2Velocity.Y + gravity, maxAccel * PushScale);
                v2Position += v2Velocity;
                if (v2Velocity != Vector2.Zero)
                    v2Direction = Vector2.Normalize(v2Velocity);
            }

            if (levelCollision && Level != null)
                HandleCollisions();
        }

        /// <summary>
        /// Impassable and Breakable tiles are solid from every side; Platform and MovingPlatform
        /// tiles only stop an object coming down onto them from above.
        /// </summary>
        void HandleCollisions()
        {
            Grounded = false;
            Rectangle bounds = BoundingRectangle;
            int left = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int right = (int)Math.Ceiling((float)bounds.Right / Tile.Width) - 1;
            int top = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottom = (int)Math.Ceiling((float)bounds.Bottom / Tile.Height) - 1;

            for (int y = top; y <= bottom; ++y)
            {
                for (int x = left; x <= right; ++x)
                {
                    TileCollision collision = Level.GetCollision(x, y);
                    if (collision == TileCollision.Passable)
                        continue;
                    Rectangle tile = Level.GetBounds(x, y);
                    Vector2 depth = bounds.GetIntersectionDepth(tile);
                    if (depth == Vector2.Zero)
                        continue;

                    bool platform = collision == TileCollision.Platform || collision == TileCollision.MovingPlatform;
                    if (platform || Math.Abs(depth.Y) <= Math.Abs(depth.X))
                    {
                        // A platform is only landed on when the object was above it last frame.
                        if (platform && (previousBottom > tile.Top || depth.Y > 0))
                            continue;
                        v2Position.Y = (int)Math.Round(v2Position.Y) + depth.Y;
                        if (depth.Y < 0)
                        {
                            Grounded = true;
                            if (v2Velocity.Y > 0) v2Velocity.Y = 0;
                        }
                        else if (v2Velocity.Y < 0)
                            v2Velocity.Y = 0;
                    }
                    else
                        v2Position.X = (int)Math.Round(v2Position.X) + depth.X;
                    bounds = BoundingRectangle;
                }
            }
            previousBottom = bounds.Bottom;
        }
    }
}
