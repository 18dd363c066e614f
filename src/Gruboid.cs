using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace Centroid
{
    /// <summary>
    /// Crawling enemy that patrols ground and turns around at the level edge or at a ledge.
    /// </summary>
    class Gruboid : Enemy
    {
        public Gruboid(ContentManager content, Vector2 position, float speed, bool healthBar, Level level)
        {
            this.TheDirection = Direction.Left;//Define starting direction
            PlayerSeeking = false;
            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Enemies//gruboid"), 0, 0, 32,32, 8);
            AnimatedSprite.FrameLength = 0.16f;
            DamageAmount = 2;
            Health = 10;
            LoadContent(content,position, speed, healthBar, level);
            // Physics box of 27 by 10 pixels, offset into the 32 by 32 frame.
            LoadContent(1, position, new Rectangle(5,12,27,10),level);
            Origin = new Vector2(16, 16);
        }
        public override void Update(GameTime gameTime)
        {
            // The speed is negative, between -0.05 and -0.2.
            this.Speed = Pulsate(gameTime, 900f, -0.05f, -0.2f);          
            base.Update(gameTime);

            if (Level != null)
            {
                // Probes half a body width ahead in the travel direction; the enum value is used
                // as +1 or -1.
                float enemyposition = Position.X + BoundingRectangle.Width/2 * (int)TheDirection;//Define the position of the enemy

                // Example: a probe point at X 130 gives tile 2, plus the direction as an extra
                // tile step.
                int x = (int)Math.Floor(enemyposition / Tile.Width) + (int)TheDirection;//Floor and Round X and Y coordinates for collision detection
                int y = (int)Math.Floor(v2Position.Y / Tile.Height);


                if (Grounded)//When grounded enemies will behave differently
                {
                    // Only the right edge is checked; nothing here stops the enemy at the left
                    // edge.
                    if (x >= Level.Width)//If the enemy has patrolled to the end of the level
                    {
                        TheDirection = (Direction)(-1 * (int)TheDirection);//Reverse the enemies direction
                        this.PlayerSeeking = false;
                    }
                    if (Facing == 1)
                    {
                        // Turns when the tile ahead is solid or breakable, or the tile below
                        // it is empty.
                        if ((Level.GetCollision(x+1, y) == TileCollision.Impassable || Level.GetCollision(x+1, y) == TileCollision.Breakable) || Level.GetCollision(x + 1, y + 1) == TileCollision.Passable)//If there is no ground ahead of the enemy
                        {
                            TheDirection = (Direction)(-1 * (int)TheDirection);//Reverse the enemies direction
                        }
                    }
                    if (Facing == 0)
                    {
                        if ((Level.GetCollision(x,y) == TileCollision.Impassable || Level.GetCollision(x, y) == TileCollision.Breakable) || Level.GetCollision(x, y + 1) == TileCollision.Passable)//If there is no ground ahead of the enemy
                        {
                            TheDirection = (Direction)(-1 * (int)TheDirection);//Reverse the enemies direction
                        }
                    }
                }
            }
        }
        float Pulsate(GameTime gameTime, float speed, float min, float max)
        {
            //Pulsate based on time
            double time = (gameTime.TotalGameTime.Milliseconds) * speed;

            double amplitude = (float)Math.Sin(time);
            // change sine output (-1 to 1) to (0 to 1)
            amplitude = (amplitude + 1f) / 2f;
            return min + ((float)amplitude * (max - min));
        }
        public override void Kill()
        {
            // The guard makes sure the death sound plays only once.
            if (Alive)
            {
                Alive = false;
                CentroidGame.sfxAudio.PlaySound("gruboiddeath");//Play death sound
            }
        }
    }
}
