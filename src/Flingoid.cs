/*
 * Drives a ground-walking enemy that patrols by reading the tile grid ahead of it. It turns back
 * at the level edge and at walls, and it jumps over single blocks or gaps in the floor. Update
 * runs the base enemy logic, tilts the sprite through GetRotation and, only while grounded, checks
 * the columns ahead through Level.GetCollision. Each turnaround also clears PlayerSeeking, and a
 * 2000 ms timer in Update switches it back on. Jump launches the enemy by setting an upward
 * acceleration, and it plays a sound only when the player is close.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class Flingoid:Enemy
    {
        /// <summary>
        /// Milliseconds spent with PlayerSeeking off. It only counts while PlayerSeeking is false
        /// and goes back to 0 when it reaches 2000.
        /// </summary>
        float seekingTimer;
        float fTimer;
        Random rnd;
        /// <summary>
        /// A point offset from the body, recomputed on each grounded frame in Update with a
        /// different offset for each Facing value.
        /// </summary>
        Vector2 stingerPosition;
        public Flingoid(ContentManager content, Vector2 position, float speed, bool healthBar, Level level)
        {
            rnd = new Random();
            PlayerSeeking = true;
            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Enemies//flingoid"), 0, 0, 64, 64, 6);
            TheDirection = Direction.Left;
            AnimatedSprite.FrameLength = 0.1f;
            DamageAmount = 5;
            Health = 100;

            LoadContent(content, position, speed, healthBar, level);
            LoadContent(1f, position, new Rectangle(13, 26, 51, 17), level);
            // (32,32) is the centre of the 64x64 frame loaded above, so the tilt set by
            // GetRotation turns the sprite about its middle.
            Origin = new Vector2(32, 32);
            AnimatedSprite.Origin = new Vector2(32,32);
            
        }

        public override void Update(GameTime gameTime)
        {
            // The base update runs first, so everything below reads Grounded, position and
            // velocity as the base logic left them.
            base.Update(gameTime);
            
            fTimer += gameTime.ElapsedGameTime.Milliseconds;
            GetRotation();
            // A turnaround switches seeking off. After 2000 ms of frame time, which is about 125
            // frames at 16 ms, seeking comes back on.
            if (!PlayerSeeking)
            {
                seekingTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (seekingTimer >= 2000)
                {
                    seekingTimer = 0;
                    PlayerSeeking = true;
                } 
            }
               
            if (Level != null)
            {
                if (Grounded)
                {
                    // Zeroing both vertical terms stops a grounded enemy from keeping leftover
                    // fall or jump motion.
                    v2Acceleration.Y = 0;
                    v2Velocity.Y = 0;
                    // define an aug x position from the actual position, factoring in the direction and rectangle boundaries
                    float augPositionX = Position.X + (BoundingRectangle.Width/2)*(int)TheDirection;
                    // define the next tile index based off of the augmented x and by multiplying by the current direction
                    // using getcollision on this tile index determines where the enemy should proceed next
                    int nextTileIndexX = (int)(Math.Floor(augPositionX/Tile.Width)) + (int)TheDirection;
                    // Y grows downward, so +1 is the row below the feet and -1 to -3 are the rows
                    // above. A Y of 200 with 48-px tiles gives row 4.
                    int currentTileIndexY = ((int)(Math.Floor(v2Position.Y / Tile.Height)));
                    // the maximum tile index is the width-1 of the level object
                    
                    if (nextTileIndexX >= Level.Width)
                    {
                        // Negating the int value flips the sign of the direction, so 1 becomes -1
                        // and back. The facing checks below still run this frame with the tile
                        // index computed before the flip.
                        TheDirection = (Direction)(-1*(int)TheDirection);
                        PlayerSeeking = false;
                    }
                  
                    // With Facing 1 the scan looks one and two columns past nextTileIndexX.
                    // Example: X = 100, a 50-px wide box, direction 1 and 48-px tiles give
                    // augPositionX 125 and nextTileIndexX floor(125/48)+1 = 3, so columns 4 and 5
                    // are read.
                    if (Facing == 1)
                    {
                        // define stinger position
                        stingerPosition = new Vector2(v2Position.X + 18, v2Position.Y - 8);
                        // Turns back at a step it cannot climb: a solid (impassable or breakable)
                        // tile at foot height in the next column, another solid tile one row
                        // higher a column further on, and no Passable drop below that further
                        // column.
                        if (((Level.GetCollision((nextTileIndexX) + 1, currentTileIndexY) == TileCollision.Impassable) ||
                            (Level.GetCollision((nextTileIndexX) + 1, currentTileIndexY) == TileCollision.Breakable)) &&
                            ((Level.GetCollision((nextTileIndexX) + 2, currentTileIndexY - 1) == TileCollision.Impassable) ||
                            (Level.GetCollision((nextTileIndexX) + 2, currentTileIndexY - 1) == TileCollision.Breakable)) &&
                            Level.GetCollision((nextTileIndexX) + 2, currentTileIndexY + 1) != TileCollision.Passable)
                        {                      
                            TheDirection = (Direction)(-1*(int)TheDirection);
                            PlayerSeeking = false;
                        }
                        else
                        {
                            // Also turns back at a wall four tiles tall, where rows
                            // currentTileIndexY-3 through currentTileIndexY are all solid, unless
                            // the tile one column beyond it, one row up, is a Platform.
                            if (((Level.GetCollision((nextTileIndexX) + 1,currentTileIndexY-3) == TileCollision.Impassable) ||
                                                Level.GetCollision((nextTileIndexX) + 1, currentTileIndexY - 3) == TileCollision.Breakable) &&
                                                ((Level.GetCollision((nextTileIndexX) + 1, currentTileIndexY - 2) == TileCollision.Impassable) ||
                                                Level.GetCollision((nextTileIndexX) + 1, currentTileIndexY - 2) == TileCollision.Breakable) &&
                                                ((Level.GetCollision((nextTileIndexX) + 1, currentTileIndexY - 1) == TileCollision.Impassable) ||
                                                Level.GetCollision((nextTileIndexX) + 1, currentTileIndexY - 1) == TileCollision.Breakable) &&
                                                ((Level.GetCollision((nextTileIndexX) + 1, currentTileIndexY) == TileCollision.Impassable) ||
                                                Level.GetCollision((nextTileIndexX) + 1, currentTileIndexY) == TileCollision.Breakable) &&
                                                Level.GetCollision((nextTileIndexX) + 2, currentTileIndexY - 1) != TileCollision.Platform)
                            {
                               
                                TheDirection = (Direction)(-1 * (int)TheDirection);
                                PlayerSeeking = false;
                            }
                            else
                            {
                                // By De Morgan, this jumps when the foot-height tile ahead is
                                // impassable or breakable, or when the tile below it is Passable.
                                // That covers both a single block and a gap in the floor, and the
                                // jump uses a Y force of 65.
                                if (!(Level.GetCollision((nextTileIndexX)+1, currentTileIndexY) != TileCollision.Impassable &&
                                    Level.GetCollision((nextTileIndexX)+1, currentTileIndexY) != TileCollision.Breakable &&
                                    Level.GetCollision((nextTileIndexX)+1, currentTileIndexY + 1) != TileCollision.Passable))
                                    Jump(new Vector2(0, 65));
                            }
                        }
                        
                    }

                    // Mirrors the Facing 1 scan, but it reads nextTileIndexX itself and the column
                    // before it instead of the two columns beyond.
                    if (Facing == 0)
                    {
                        // define stinger position
                        stingerPosition = new Vector2(v2Position.X + 58, v2Position.Y + 15);
                        // Uses the same step rule as the Facing 1 branch, applied to these
                        // columns.
                        if (((Level.GetCollision(nextTileIndexX, currentTileIndexY) == TileCollision.Impassable) ||
                            (Level.GetCollision(nextTileIndexX, currentTileIndexY) == TileCollision.Breakable)) &&
                            ((Level.GetCollision(nextTileIndexX - 1, currentTileIndexY - 1) == TileCollision.Impassable) ||
                            (Level.GetCollision(nextTileIndexX - 1, currentTileIndexY - 1) == TileCollision.Breakable)) &&
                            (Level.GetCollision(nextTileIndexX - 1, currentTileIndexY + 1) != TileCollision.Passable))
                        {
                            TheDirection = (Direction)(-1*(int)TheDirection);
                            PlayerSeeking = false;
                            
                        }
                        else
                        {                            
                            // Uses the same four-tall wall rule, with the Platform exception
                            // checked one column back.
                            if (((Level.GetCollision(nextTileIndexX, currentTileIndexY-3) == TileCollision.Impassable) ||
                                                Level.GetCollision(nextTileIndexX, currentTileIndexY - 3) == TileCollision.Breakable) &&
                                                ((Level.GetCollision(nextTileIndexX, currentTileIndexY - 2) == TileCollision.Impassable) ||
                                                Level.GetCollision(nextTileIndexX, currentTileIndexY - 2) == TileCollision.Breakable) &&
                                                ((Level.GetCollision(nextTileIndexX, currentTileIndexY - 1) == TileCollision.Impassable) ||
                                                Level.GetCollision(nextTileIndexX, currentTileIndexY - 1) == TileCollision.Breakable) &&
                                                ((Level.GetCollision(nextTileIndexX, currentTileIndexY) == TileCollision.Impassable) ||
                                                Level.GetCollision(nextTileIndexX, currentTileIndexY) == TileCollision.Breakable) &&
                                                Level.GetCollision(nextTileIndexX - 1, currentTileIndexY - 1) != TileCollision.Platform)
                            {                               
                                TheDirection = (Direction)(-1 * (int)TheDirection);
                                PlayerSeeking = false;}
                             else
                             {
                                // Uses the same jump rule: a solid tile ahead at foot height or a
                                // Passable tile below it.
                                if (!(Level.GetCollision(nextTileIndexX, currentTileIndexY) != TileCollision.Impassable &&
                                    Level.GetCollision(nextTileIndexX, currentTileIndexY) != TileCollision.Breakable &&
                                    Level.GetCollision(nextTileIndexX, currentTileIndexY + 1) != TileCollision.Passable))
                                                Jump(new Vector2(0, 65));
                            }

                        }
                       
                    }
                }

            }
        }
            
        #region Rotation Code
        /// <summary>
        /// Tilts the sprite along its flight path while it is in the air, using 80% of the velocity
        /// heading. On the ground, or with a vertical speed under 0.3 either way, the sprite stays
        /// level.
        /// </summary>
        private void GetRotation()
        {
            Vector2 ndVelocity;
            if ((Grounded) || (v2Velocity.Y < 0.3f && v2Velocity.Y > -0.3f))
                AnimatedSprite.Rotation = 0f;
            else
            {
                // The 0.3 guard above means velocity Y is not zero here, so the vector being
                // normalized is never zero.
                ndVelocity = Vector2.Normalize(v2Velocity);
                if (ndVelocity.Length() > 0.8f)
                {
                    // Facing 1 negates the vector, turning the heading by half a turn to mirror
                    // the tilt. Example: velocity (0,-5) normalizes to (0,-1). Facing 0 then gives
                    // atan2(-1,0)*0.8 ≈ -1.26 rad, and Facing 1 gives atan2(1,-0)*0.8 ≈ +1.26 rad.
                    if (Facing == 1)
                    {

                        AnimatedSprite.Rotation = ((float)Math.Atan2(-ndVelocity.Y, -ndVelocity.X)) * 0.8f;
                    }
                    else
                    {
                        AnimatedSprite.Rotation = ((float)Math.Atan2(ndVelocity.Y, ndVelocity.X)) * 0.8f;

                    }
                }
                
            }

        }
        #endregion
        #region Drawing Code
        /// <summary>
        /// A dead enemy skips the base drawing entirely.
        /// </summary>
        public override void Draw(SpriteBatch sb)
        {
            if (Alive)
            {
                base.Draw(sb);
            }
        }
        #endregion
        /// <summary>
        /// Only an alive, grounded enemy can jump, and clearing Grounded blocks another jump until
        /// it is grounded again. The upward acceleration adds 10 to the force, so the 65 passed
        /// from Update gives -75 on Y. X takes force.X, which Update passes as 0.
        /// </summary>
        public override void Jump(Vector2 force)
        {

            if (Alive)
            {
                if (Grounded)
                {
                    Grounded = false;
                    v2Acceleration.Y = -force.Y - 10f;
                    v2Acceleration.X = force.X;
                    // The sound plays only when the player is within 80 px horizontally and 100 px
                    // vertically.
                    if (Level != null)
                    {if ((MathHelper.Distance(v2Position.X, Level.Player.v2Position.X) <= 80) && (MathHelper.Distance(v2Position.Y, Level.Player.v2Position.Y) <= 100))
                        CentroidGame.sfxAudio.PlaySound("stingoidjump");}
                }
            }
        }
    }
}
