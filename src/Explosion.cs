#region File Description
//-----------------------------------------------------------------------------
// Explosion.cs
// 
// Basic Explosion Class
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion // Using Statements

namespace Centroid
{
    /// <summary>
    /// Timed blast that Explode sets off. For 800 ms its damage radius grows, and it hurts enemies,
    /// breakable tiles and the player inside it. The same object can be set off again with another
    /// Explode call.
    /// </summary>
    class Explosion
    {
        #region Class Level Variables
        /// <summary>
        /// Explode sets this and the 800 ms timeout clears it. Damage in Update and drawing in Draw
        /// happen only while it is true.
        /// </summary>
        private bool bAlive = false;
        /// <summary>
        /// Chooses the particle texture and whether enemies are damaged; the player and tiles are
        /// hit in both cases.
        /// </summary>
        public bool Enemy = false;
        /// <summary>
        /// Initial 100 is replaced during a blast by a value growing from 0 to 120.
        /// </summary>
        private float blastRadius = 100.0f;
        /// <summary>
        /// Fraction of the 800 ms lifetime that has passed, clamped to 0..1; it drives blastRadius.
        /// </summary>
        private float alphaPosition = 0.0f;
        private float explosionTimer = 0.0f;
        /// <summary>
        /// Keeps counting even while the blast is not alive, and limits player damage to one hit
        /// per 150 ms.
        /// </summary>
        private float fTimer;

        private Vector2 v2Position;

        private ParticleEmitter explosionEmitter;

        #endregion // Class Level Variables

        #region Class Level Properties
        public float BlastRadius
        {
            get { return blastRadius; }
        }
        public Vector2 Position
        {
            get { return v2Position; }
            set { v2Position = value; }
        }
        public bool Alive
        {
            get { return bAlive; }
            set { bAlive = value; }
        }
        #endregion // Class Level Properties


        /// <summary>
        /// Constructor
        /// </summary>
        public Explosion(ContentManager content, bool bEnemy)
        {
            Enemy = bEnemy;

            // The emitter is built at the default zero position; EmitRound later passes the real
            // blast position.
            if(!Enemy)
                explosionEmitter = new ParticleEmitter(v2Position, content.Load<Texture2D>("Particles//explosion"));
            else
                explosionEmitter = new ParticleEmitter(v2Position, content.Load<Texture2D>("Particles//acidtrail"));


            explosionEmitter.LoadParticleTexture();

            explosionTimer = 0.0f;
            bAlive = false;
        }
        /// <summary>
        /// Copy Constructor
        /// </summary>
        public Explosion(Explosion explosion)
        {
            // Only the emitter comes from the source; the timer and the alive flag start fresh.
            explosionEmitter = explosion.explosionEmitter;
            explosionEmitter.LoadParticleTexture();

            explosionTimer = 0.0f;
            bAlive = false;
        }

        public void Update(GameTime gt, Level level)
        {
            // ElapsedGameTime.Milliseconds is the whole-millisecond part, so a 16.7 ms frame adds
            // 16.
            fTimer += gt.ElapsedGameTime.Milliseconds;

            explosionEmitter.Update(gt, false);
            // Caps the emitter near 25 particles by dropping the oldest. Only one is removed per
            // update, so the 25 that Explode adds on top of live ones drain over several frames.
            if (explosionEmitter.particles.Count > 25)
            {
                //Remove the front of the list because its first in first out
                explosionEmitter.particles.RemoveAt(0);
            }

            if (bAlive)
            {
                explosionTimer += gt.ElapsedGameTime.Milliseconds;

                // The lifetime ends at 800 ms; alphaPosition returns to zero so the next Explode
                // grows the radius from zero again.
                if (explosionTimer >= 800.0f)
                {
                    bAlive = false;
                    explosionTimer = 0.0f;
                    alphaPosition = 0.0f;
                }
                else
                {


                    // Adds this frame's share of 800 ms. A 16 ms frame adds 0.02, so after 400 ms
                    // the value is 0.5 and blastRadius becomes 60.
                    alphaPosition += (float)(gt.ElapsedGameTime.TotalMilliseconds / TimeSpan.FromMilliseconds(800.0f).TotalMilliseconds);
                    alphaPosition = MathHelper.Clamp(alphaPosition, 0.0f, 1.0f);

                    blastRadius = MathHelper.Lerp(0, 120, alphaPosition);

                    explosionEmitter.EmitRound(gt, v2Position, 10.0f, TimeSpan.FromMilliseconds(800), 0.15f);
                    explosionEmitter.RandomSpinParticles(gt, 5.0f);


                    if (!Enemy)
                    {
                        explosionEmitter.ChangeColor(Color.Gray);

                        // Only player blasts hurt enemies. Each live enemy that is on screen and
                        // inside the radius takes 10 damage on every update it stays there. Each
                        // hit adds round(10 × DifficultyMultiplier) to both score totals, so a
                        // multiplier of 1.5 adds 15.
                        foreach (Enemy enemy in level.enemies)
                        {
                            Point pEnemy = new Point((int)enemy.Position.X, (int)enemy.Position.Y);

                            // The on-screen test uses Position, but the distance test uses Origin.
                            if (level.rViewportRect.Contains(pEnemy))
                            {
                                if (Vector2.Distance(enemy.Origin, v2Position) < blastRadius)
                                {
                                    if (enemy.Alive)
                                    {
                                        enemy.TakeDamage(10);
                                        level.centroidbloodemitter.AddTexturedParticles(5);
                                        level.centroidbloodemitter.Emit(gt, enemy.Origin, new Vector2(0, -1), 0.25f, TimeSpan.FromMilliseconds(800), 0.0f, 0.2f);
                                        level.KillScore += (int)Math.Round(10*Campaign.DifficultyMultiplier);
                                        level.Score += (int)Math.Round(10 * Campaign.DifficultyMultiplier);
                                    }
                                }
                            }
                        }
                    }
                    

                    // Walks every tile in the level and skips those whose top-left corner is
                    // outside the viewport rectangle.
                    for (int x = 0; x < level.Width; x++)
                    {
                        for (int y = 0; y < level.Height; y++)
                        {
                            Point pTile = new Point(level.GetBounds(x, y).X, level.GetBounds(x, y).Y);

                            if (level.rViewportRect.Contains(pTile))
                            {
                                if (level.GetCollision(x, y) == TileCollision.Breakable)
                                {
                                    if (Vector2.Distance(v2Position, new Vector2(level.GetBounds(x, y).X + Tile.Width / 2, level.GetBounds(x, y).Y + Tile.Height / 2)) < blastRadius)
                                    {
                                        // A breakable tile whose center lies inside the radius
                                        // loses 15 health on every update.
                                        level.tiles[x, y].Health -= 15;
                                    }

                                    // This runs without the distance test, so any on-screen
                                    // breakable tile at or below zero health emits debris on every
                                    // update while the blast lives.
                                    if (level.tiles[x, y].Health <= 0)
                                    {
                                        level.blockemitter.AddTexturedParticles(4);
                                        level.blockemitter.Emit(gt, new Vector2(level.tiles[x, y].position.X + Tile.Width / 2, level.tiles[x, y].position.Y + Tile.Height / 2), Vector2.Zero, 0.25f, TimeSpan.FromMilliseconds(800), 0.0f, 0.2f);
                                    }
                                }
                            }
                        }
                    }

                    if (Vector2.Distance(level.Player.Origin, v2Position) < blastRadius)
                    {
                        // The player takes 5 damage at most once per 150 ms of accumulated time
                        // while inside the radius.
                        if (fTimer >= 150.0f)
                        {
                            fTimer = 0.0f;
                            level.Player.Damage(5);
                            level.bloodemitter.AddTexturedParticles(7);
                            level.bloodemitter.Emit(gt, level.Player.Origin, new Vector2(0, -1), 0.25f, TimeSpan.FromMilliseconds(800), 0.0f, 0.2f);
                        }
                    }
                }
            }
        }

        public void Draw(SpriteBatch sb)
        {
            // Particles are drawn only during the blast, even though Update keeps advancing the
            // emitter.
            if (bAlive)
                explosionEmitter.Draw(sb);
        }

        /// <summary>
        /// Arms the blast at the given position, restarts its lifetime timer and queues 25
        /// particles for EmitRound to release.
        /// </summary>
        public void Explode(GameTime gt, Vector2 position, Level level)
        {
            explosionTimer = 0.0f;
            v2Position = position;
            bAlive = true;

            explosionEmitter.AddTexturedParticles(25);
            CentroidGame.sfxAudio.PlaySound("explosion");
        }
    }
}
