/*
 * Boss enemy that runs a timed state cycle on top of the Enemy update. It starts Stopped, then
 * goes Spitting, Spawning, Crawling and Positioning, and returns to Stopped once it reaches the
 * right end of the level. It owns a pool of three grub enemies and ten acid shots. All of them are
 * added to the level's lists up front, and they are reused by reviving dead members instead of
 * being created again. A tile feeler in front of the boss turns it around at walls and makes it
 * jump over gaps and steps. The boss counts as defeated only when it and every grub are dead.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Centroid
{
    class Trapezoid : Enemy
    {
        private const int grubCount = 3;
        private const int acidCount = 10;

        /// <summary>
        /// The three timers gather frame milliseconds. stateTimer times the current BossState,
        /// spitTimer paces the spitting and spawning, and acidTimer limits how often a single acid
        /// shot can launch.
        /// </summary>
        private float spitTimer = 0;
        private float acidTimer = 0;
        private float stateTimer = 0;

        private float seekingTimer;

        private Random rnd;
        /// <summary>
        /// The grub pool is fixed at three, so at most three spawned grubs can be alive at once.
        /// </summary>
        private Enemy[] grubs = new Enemy[grubCount];
        private Acid[] acid = new Acid[acidCount];

        private int maxHealth;


        /// <summary>
        /// Declaration order matters: the Crawling case moves on with curState++, which relies on
        /// Positioning coming directly after Crawling.
        /// </summary>
        public enum BossState
        {
            Crawling,
            Positioning,
            Spitting,
            Spawning,
            Stopped,
        }
        /// <summary>
        /// The boss starts Stopped, so its first action after a one-second pause is Spitting.
        /// </summary>
        private BossState curState = BossState.Stopped;

        private Texture2D feelerTexture;
        private Rectangle feelerRect;

        private AnimatedSprite asMouth;
        private Vector2 mouthPosition;

        /// <summary>
        /// Extra upward force added by the Jump override. It is only non-zero while the boss is
        /// Positioning.
        /// </summary>
        private float jumpPower = 0;
        
        
        //Constructors
        public Trapezoid(ContentManager content, Vector2 position, float speed, bool healthBar, Level level)
        {
            feelerTexture = content.Load<Texture2D>("HUD//healthbar");
            Alive = true;

            rnd = new Random();


            TheDirection = Direction.Left;

            // Each grub gets a random negative speed from its own range. The grubs are created
            // dead and registered with the level so that the level updates and draws them once
            // they are revived.
            grubs[0] = new Centroid(content, position, MathHelper.Lerp(-0.2f, -0.15f, (float)rnd.NextDouble()), true, level);        
            grubs[1] = new Flingoid(content, position, MathHelper.Lerp(-0.25f, -0.30f, (float)rnd.NextDouble()), true, level);          
            grubs[2] = new Dingloid(content, position, MathHelper.Lerp(-0.10f, -0.15f, (float)rnd.NextDouble()), true, level);

            for (int i = 0; i < grubCount; i++)
            {
                grubs[i].Alive = false;

                level.enemies.Add(grubs[i]);
            }

            for (int i = 0; i < acidCount; i++)
            {
                acid[i] = new Acid();
                // Even-numbered slots are loaded with true and odd ones with false. SpitAcid later
                // branches on each shot's bMissile flag.
                if (i % 2 == 0) acid[i].LoadContent(content, level, true); else
                    acid[i].LoadContent(content, level, false);
                acid[i].v2Position = Position;

                level.acid.Add(acid[i]);
            }

            PlayerSeeking = true;

            asMouth = new AnimatedSprite(content.Load<Texture2D>("Enemies//trapezoidmouth"), 0, 0, 53, 34, 8);
            asMouth.FrameLength = 0.16f;
            asMouth.IsAnimating = true;
            asMouth.Origin = new Vector2(26, 17);

            AnimatedSprite = new AnimatedSprite(content.Load<Texture2D>("Enemies//trapezoid"), 0, 0, 192, 96, 8);
            AnimatedSprite.FrameLength = 0.125f;
            DamageAmount = 20;

            // Health is set before the LoadContent call below, because Enemy.LoadContent sizes the
            // health bar from the current health.
            maxHealth = (int)(2000 * Campaign.DifficultyMultiplier);
            Health = maxHealth;

            Origin = new Vector2(96, 48);
            AnimatedSprite.Origin = new Vector2(96, 48);
            LoadContent(content, position, speed, healthBar, level);
            LoadContent(1.0f, position, new Rectangle(6, 24, 190, 70), level);

        }

        //Update methods
        public override void Update(GameTime gameTime)
        {
      

            // The timers count up before the state switch, so a threshold such as 1000 ms fires on
            // the first frame at which the total passes it.
            spitTimer += gameTime.ElapsedGameTime.Milliseconds;
            stateTimer += gameTime.ElapsedGameTime.Milliseconds;
            acidTimer += gameTime.ElapsedGameTime.Milliseconds;

            base.Update(gameTime);

            // The mouth offset depends on facing, (10,45) or (125,45), and the mouth row is
            // switched to match. The current velocity is added so the mouth keeps pace with where
            // the body moves this frame.
            if (Facing == 1) { mouthPosition = new Vector2(10, 45) + v2Position + asMouth.Origin; asMouth.FrameY = asMouth.FrameHeight; mouthPosition += v2Velocity; } else { mouthPosition = new Vector2(125, 45) + v2Position + asMouth.Origin; asMouth.FrameY = 0; mouthPosition += v2Velocity; }

            if(Alive)
            asMouth.Update(gameTime);

            GetRotation();

            switch (curState)
            {
                case BossState.Crawling:

                    // Below half health the crawl speed rises from -0.2 to -0.3.
                    if (Health>maxHealth/2)
                    Speed = -0.2f;
                    else Speed = -0.3f;

                    AnimatedSprite.FrameLength = 0.06f;
                    jumpPower = 0;

                    // stateTimer is not reset here. It was already reset when Spawning ended, so
                    // Crawling lasts about 4 s before moving on to Positioning.
                    if (stateTimer > 4000)
                    {
                        curState++;

                      
                    }
                    
                    break;

                case BossState.Positioning:
                    TheDirection = Direction.Right;
                    AnimatedSprite.FrameLength = 0.125f;
                    jumpPower = 20;
                    PlayerSeeking = false;
                    
                    // Positioning ends only when the boss is grounded, at or above the row 8 tiles
                    // from the bottom, and within 4 tiles plus 32 px of the right edge. Until then
                    // it keeps walking and jumping toward that spot.
                    if(Grounded && Position.Y<=(Level.Height-8)*Tile.Height && (Position.X>= (Level.Width-4)*Tile.Width-32))
                    {
                        stateTimer = 0;
                        curState = BossState.Stopped;
                    }
                    break;

                case BossState.Spawning:

                    Speed = -0.1f;
                    asMouth.FrameLength = 0.16f;

                    AnimatedSprite.IsAnimating = true;
                    AnimatedSprite.FrameLength = 0.125f;

                    // Spawning tries one grub about every second for 4 s, and each try revives at
                    // most one dead grub.
                    if (spitTimer > 1000)
                    {
                        spitTimer = 0;
                        SpitEnemy();
                        
                    }
                    if (stateTimer > 4000)
                    {
                        stateTimer = 0;
                        curState = BossState.Crawling;
                    }
                    break;

                case BossState.Spitting:
                    float spitRate = 1000;

                    // The spit interval shrinks with health. With a maximum of 2000, health 900
                    // gives 800 ms and health 400 gives 500 ms.
                    if (Health <= maxHealth/2)
                        spitRate = 800;
                    if (Health <= maxHealth / 4)
                        spitRate = 500;

                    asMouth.IsAnimating = true;
                    asMouth.FrameLength = 0.04f;

                    if (spitTimer >= spitRate)
                    {
                        spitTimer = 0;
                        SpitAcid(gameTime);

                    }
                    // Spitting lasts 3 s before Spawning begins.
                    if (stateTimer > 3000)
                    {
                        stateTimer = 0;
                        curState = BossState.Spawning;
                        
                    }

                    break;

                case BossState.Stopped:
                    jumpPower = 0;

                    // While Stopped, speed is zero and both animations are frozen on frame 0 for 1
                    // s.
                    TheDirection = Direction.Left;
                    Speed = 0;
                    AnimatedSprite.IsAnimating = false;
                    asMouth.IsAnimating = false;
                    AnimatedSprite.Frame = 0;
                    if (stateTimer > 1000)
                    {
                        stateTimer = 0;
                        curState = BossState.Spitting;
                        
                    }
                    break;

            }
            
           // The timer runs whenever the boss is not Crawling, and also while Crawling with
           // seeking turned off. Every 2 s of such time sets PlayerSeeking back to true after the
           // feeler has turned it off.
           if((PlayerSeeking==false && curState!=BossState.Positioning) || curState!=BossState.Crawling)
           {
               seekingTimer+=gameTime.ElapsedGameTime.Milliseconds;
               if(seekingTimer>=2000)
               {
                   seekingTimer = 0;
                   PlayerSeeking = true;
               }
           }

            if (Grounded)
            {
                v2Acceleration.Y = 0;

                // The feeler is placed a quarter of the body width toward the travel direction,
                // using integer division. With a width of 190 this is 47 px, so when moving Left
                // it lands at X - 47. Its column adds the direction plus 2 to that tile index, and
                // its row is the tile row below the boss position.
                float feelerLeft = Position.X + (BoundingRectangle.Width/4*(int)TheDirection);
                int feelerColumn = (int)Math.Floor(feelerLeft/Tile.Width) + (int)(TheDirection) + 2;
                int feelerRow = (int)Math.Floor(Position.Y / Tile.Height) +1;

                // This rectangle stores the tile column and row as its position, and Draw paints
                // it in black there.
                feelerRect = new Rectangle(feelerColumn, feelerRow, Tile.Width, Tile.Height);

                // A solid or breakable tile directly ahead turns the boss around and stops it
                // seeking the player.
                if (Level.GetCollision(feelerColumn - 1, feelerRow - 1) == TileCollision.Impassable || Level.GetCollision(feelerColumn - 1, feelerRow - 1) == TileCollision.Breakable)
                //check front
                {
                    TheDirection = (Direction)(-(int)TheDirection);
                    PlayerSeeking = false;
                }
                else
                {
                    //check for unpassables 
                    if ((Level.GetCollision(feelerColumn, feelerRow - 2) == TileCollision.Impassable || Level.GetCollision(feelerColumn, feelerRow - 2) == TileCollision.Breakable)//upper level
                        && (Level.GetCollision(feelerColumn, feelerRow - 1) == TileCollision.Impassable || Level.GetCollision(feelerColumn, feelerRow - 1) == TileCollision.Breakable)//mid level
                        && (Level.GetCollision(feelerColumn, feelerRow) == TileCollision.Impassable || Level.GetCollision(feelerColumn, feelerRow) == TileCollision.Breakable))//low level
                        {
                            // A wall three tiles high is jumped over while Positioning. In any
                            // other state the boss turns back.
                            if (curState == BossState.Positioning)
                                Jump(new Vector2(0, 65));
                            else
                            {
                                TheDirection = (Direction)(-(int)TheDirection);
                                PlayerSeeking = false;
                            }

                        }
                        else  if (Level.GetCollision(feelerColumn, feelerRow + 1) == TileCollision.Passable || Level.GetCollision(feelerColumn, feelerRow) == TileCollision.Impassable || Level.GetCollision(feelerColumn, feelerRow) == TileCollision.Breakable)
                        {
                                // An open tile below the feeler or a low block triggers a hop,
                                // except while Stopped or Spitting, when the boss must stay in
                                // place.
                                if (curState != BossState.Stopped && curState!=BossState.Spitting)
                                    Jump(new Vector2(0, 65));
                        }
                }
            }

        }

        //Drawing methods
        public override void Draw(SpriteBatch sb)
        {
            base.Draw(sb);
            if (Alive &&  Level.rViewportRect.Contains(BoundingRectangle))
                asMouth.Draw(sb, mouthPosition);
            sb.Draw(feelerTexture, feelerRect, Color.Black);
        }

        //Other Methods
        public override void Kill()
        {
            // Every grub still dead when the boss dies is revived and thrown up at a random spot
            // up to 100 px to the right. Alive is set before Jump because Jump does nothing for a
            // dead enemy.
            for (int i = 0; i < grubCount; i++)
            {
                if (grubs[i].Alive == false)
                {
                    grubs[i].Alive = true;
                    grubs[i].Jump(new Vector2(0, 50));
                    grubs[i].Position = new Vector2(Position.X + MathHelper.Lerp(0, 100, (float)rnd.NextDouble()), Position.Y);
                    grubs[i].TheDirection = TheDirection;
                }
            }

            if (Alive)
            {
                Alive = false;
                CentroidGame.sfxAudio.PlaySound("megatroiddeath");
            }
        }
        public override void Jump(Vector2 force)
        {
            if (Alive)
            {
                if (Grounded)
                {
                    Grounded = false;



                    // jumpPower adds to the upward force. A 65 jump while Positioning becomes an
                    // acceleration of -85, and -65 in other states.
                    v2Acceleration.Y = -force.Y - jumpPower;
                    v2Acceleration.X = force.X;

                    CentroidGame.sfxAudio.PlaySound("megatroidjump");

                }
            }
        }
        private void GetRotation()
        {


            // The body and mouth stay level on the ground or when vertical speed is under 0.3 in
            // either direction. Otherwise velocity is non-zero, so the normalisation below has
            // length 1.
            if (Grounded || (v2Velocity.Y < 0.3f && v2Velocity.Y > -0.3f))
            {
                AnimatedSprite.Rotation = 0;
                asMouth.Rotation = 0;
            }
            else
            {
                Vector2 currentVel = Vector2.Normalize(v2Velocity);
                if (currentVel.Length() > 0.8f)
                {
                    if (Facing == 1)
                    {
                        // The tilt is one fifth of the velocity angle, mirrored when Facing is 1.
                        // Example: normalised velocity (0, -1) with Facing 0 gives atan2(-1, 0) *
                        // 0.2, about -0.31 rad.
                        asMouth.Rotation = (float)Math.Atan2(-currentVel.Y, -currentVel.X) * 0.2f;
                        AnimatedSprite.Rotation = (float)Math.Atan2(-currentVel.Y, -currentVel.X) * 0.2f;
                    }
                    else
                    {
                        asMouth.Rotation = (float)Math.Atan2(currentVel.Y, currentVel.X) * 0.2f;
                        AnimatedSprite.Rotation = (float)Math.Atan2(currentVel.Y, currentVel.X) * 0.2f;
                    }
                }
            }

        }
        private void SpitEnemy()
        {

            // Only the first dead grub found is revived at the mouth with 100 health, and break
            // stops the search. If all grubs are alive, nothing is spawned.
            foreach (Enemy g in grubs)
            {
                if (!g.Alive)
                {
                    spitTimer = 0;

                    g.Alive = true;
                    g.Position = mouthPosition;
                    g.Health = 100;
                    g.TheDirection = TheDirection;

                    break;

                }
            }
        }
        private void SpitAcid(GameTime gt)
        {
            foreach (Acid a in acid)
            {
                if (a.Alive == false)
                {
                    Vector2 targetVector;
                  
                    // The target holds the absolute horizontal distance to the player, and a
                    // negative vertical distance when the player is above the mouth.
                    if (Level.Player.Position.Y < mouthPosition.Y)
                    targetVector= new Vector2(MathHelper.Distance(Level.Player.Position.X, mouthPosition.X), -MathHelper.Distance(Level.Player.Position.Y, mouthPosition.Y));
                    else
                        targetVector = new Vector2(MathHelper.Distance(Level.Player.Position.X, mouthPosition.X), MathHelper.Distance(Level.Player.Position.Y, mouthPosition.Y));
                        
                    if (a.bMissile)
                    {
                        int t = gt.ElapsedGameTime.Milliseconds;
                        float angle = (float)(Math.Atan(targetVector.Y / targetVector.X));
                        a.v2Velocity = Vector2.Zero;

                        // Missile-flagged shots fire only when the player is more than 500 px
                        // away. They travel horizontally in the facing direction with a vertical
                        // part sin(angle), at a speed of 0.02 times the frame milliseconds.
                        if (targetVector.Length() > 500)
                        {
                            float spitRate = 1000;
                            if (Health <= maxHealth/2)
                                spitRate = 500;
                            if (Health <= maxHealth / 4)
                                spitRate = 250;

                            // The interval again shortens with health: 1000, 500 or 250 ms.
                            // Resetting acidTimer means later slots in this same loop fail the
                            // check, so at most one shot launches per call.
                            if (acidTimer >= spitRate)
                            {
                                acidTimer = 0;
                                if (Facing == 1)
                                    a.Launch(mouthPosition, new Vector2(-(float)Math.Cos(0), (float)Math.Sin(angle)), 0.02f * t);
                                else
                                    a.Launch(mouthPosition, new Vector2((float)Math.Cos(0), (float)Math.Sin(angle)), 0.02f * t);

                            }
                        }
                    }
                    else
                    {
                        // Other shots are lobbed upward at speed 14 when the player is within 500
                        // px. Their horizontal part is random between -1 and 0 when Facing is 1,
                        // or between 1 and 0 otherwise.
                        if (targetVector.Length() < 500)
                        {
                            if (acidTimer >= 250)
                            {
                                acidTimer = 0;
                                if (Facing == 1)
                                    a.Launch(mouthPosition, new Vector2(MathHelper.Lerp((float)Math.Cos(MathHelper.Pi), (float)Math.Cos(MathHelper.PiOver2), (float)rnd.NextDouble()), -1), 14);
                                else
                                    a.Launch(mouthPosition, new Vector2(MathHelper.Lerp((float)Math.Cos(0), (float)Math.Cos(MathHelper.PiOver2), (float)rnd.NextDouble()), -1), 14);

                            }
                        }
                    }

                }
            }




        }
        /// <summary>
        /// Returns true only when the boss is dead and none of its three grubs are alive.
        /// </summary>
        public bool Defeated()
        {
            if (!Alive)
            {

                foreach (Enemy grub in grubs)
                    if (grub.Alive) return false;
                    
                

                return true;
            }

            return false;
        }
    }
}
