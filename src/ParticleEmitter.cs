using System;
using System.Collections.Generic;
/****************************************************************
 * File: ParticleEmitter.cs
 * Version: 1.0
 * Description: Class to emit particles that have various effects
 ***************************************************************/
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Centroid
{
    /// <summary>
    /// Owns a fixed pool of particles; emitting revives dead particles rather than allocating, so
    /// the list only grows through the Load and Add methods.
    /// </summary>
    public class ParticleEmitter
    {
        public List<Particle> particles;
        int numParticles = 0; //number of particles to emit
        Texture2D t2dParticle;
        string text = null;
        float timer;
        Vector2 v2EmitterPosition;
        Random rnd;
        float rndAmount;

        public ParticleEmitter(Vector2 position, Texture2D Particle)
        {
            t2dParticle = Particle;

            timer = 0;
            v2EmitterPosition = position;
            particles = new List<Particle>();
            rnd = new Random();
        }
        public ParticleEmitter(Vector2 position, string Text)
        {
            text = Text;

            timer = 0;
            v2EmitterPosition = position;
            particles = new List<Particle>();
            rnd = new Random();
        }
        /*************************************************
         * Method: LoadParticleTexture
         * Description: Adds Texture2D particle to list
         *              that was passed in constructor
         *************************************************/
        public void LoadParticleTexture()
        {
            // numParticles is set only by its initializer, so this loop adds as many particles as
            // that field holds.
            for (int i = 0; i < numParticles; i++)
            {
                particles.Add(new Particle(t2dParticle));
                // Indexing by i places the particle just added only while the list started empty;
                // on a non-empty list it moves an earlier particle instead.
                particles[i].v2Position = v2EmitterPosition;
            }
        }
        /*************************************************
         * Method: LoadParticleText
         * Description: Adds text particle
         *              that was passed in constructor
         *************************************************/
        public void LoadParticleText()
        {
            for (int i = 0; i < numParticles; i++)
            {
                particles.Add(new Particle(text));
                particles[i].v2Position = v2EmitterPosition;
            }
        }
        /*************************************************
         * Method: Update
         * Description: If gravity is on, particles accelerate
         *              downwards.  Updates all particles
         *              in the list
         * Parameters: GameTime gt - Frame rate independent timer
         *             bool gravity - True if gravity is on,
         *                  false otherwise
         *************************************************/
        public void Update(GameTime gt, bool gravity)
        {
            // The timer accumulates whole milliseconds and is only cleared when a particle is
            // revived, so EmitRound can use it as the time since the last emission.
            timer += gt.ElapsedGameTime.Milliseconds;
           
            foreach (Particle p in particles)
            {
                // Acceleration is set after the particle's own update, so a change of gravity
                // takes effect from the next frame.
                p.Update(gt);

                if (gravity)
                {
                    p.v2Acceleration.Y = .25f;
                }
                else
                    p.v2Acceleration.Y = 0;
            }
        }
        /*************************************************
         * Method: AddTexturedParticles
         * Description: Adds n particles to the list so that
         *              the number of particles change in one frame,
         *              and the particle count doesn't change enough
         *              to effect framerate
         * Parameters: int NumParticles - number of particles to add
         *************************************************/
        public void AddTexturedParticles(int NumParticles)
        {
            // Added particles start with their default state and position; they appear only once
            // an Emit method revives them.
            for (int i = 0; i < NumParticles; i++)
            {
                particles.Add(new Particle(t2dParticle));
            }
        }
        /*************************************************
         * Method: AddTextParticles
         * Description: Adds n particles to the list so that
         *              the number of particles change in one frame,
         *              and the particle count doesn't change enough
         *              to effect framerate
         * Parameters: int NumParticles - number of particles to add
         *             string Text - Text to be drawn
         *************************************************/
        public void AddTextParticles(int NumParticles, string Text)
        {
            for (int i = 0; i < NumParticles; i++)
            {
                particles.Add(new Particle(Text));
            }
        }

        /*************************************************
         * Method: Emit
         * Description: Emits particles at the position at the
         *              direction multiplied by the speed
         * Parameters: GameTime gt - frame rate independent timer
         *             Vector2 position - position to emit particles from
         *             Vector2 direction - direction to emit particles
         *             float speed - how fast to emit particles
         *             TimeSpan duration - how long the particles lasts
         *             float minspread - most left position particle will spread
         *             float maxspread - most right position particle will spread
         *************************************************/
        public void Emit(GameTime gt, Vector2 position, Vector2 direction, float speed, TimeSpan duration,float minSpread, float maxSpread)
        {
            // Velocity is scaled by this frame's length at launch and kept afterwards; with speed
            // 0.4 and a 16 ms frame, a unit direction gives 6.4 before spread.
            float elapsedTime = gt.ElapsedGameTime.Milliseconds;
            foreach (Particle p in particles)
            {
                // Every dead particle is revived in the same call, so one call can launch the
                // whole idle pool at once.
                if (p.Alive == false)
                {
                    p.Alive = true;
                    p.duration = duration;
                    p.color.A = 255;
                    p.v2Position = position;
                    // Clearing the timer here has no effect on this method, but it delays the next
                    // EmitRound.
                    timer = 0;
                    // Spread is drawn separately for X and Y and added after the speed, so
                    // minSpread 0 and maxSpread 0 give a straight line of travel.
                    p.v2Velocity = new Vector2(direction.X * speed + MathHelper.Lerp(minSpread, maxSpread, (float)rnd.NextDouble()), direction.Y * speed + MathHelper.Lerp(minSpread, maxSpread, (float)rnd.NextDouble()))*elapsedTime;

                }
            }
        }
        /*************************************************
         * Method: EmitUp
         * Description: Emits particles at the position upwards
         * Parameters: GameTime gt - frame rate independant counter
         *             Vector2 position - where to emit particles
         *             float speed - how fast to emit particles
         *             TimeSpan duration - how long to show particles
         *************************************************/
        public void EmitUp(GameTime gt, Vector2 position, float speed, TimeSpan duration)
        {
            float elapsedTime = gt.ElapsedGameTime.Milliseconds;
            foreach (Particle p in particles)
            {
                if (p.Alive == false)
                {
                    p.Alive = true;
                    p.duration = duration;
                    p.color.A = 255;
                    p.v2Position = position;
                    timer = 0;
                    // Only Y is set, so any X velocity left over from an earlier emission is kept.
                    p.v2Velocity.Y = -speed * elapsedTime;
                }
            }
        }
        /*************************************************
         * Method: EmitRound
         * Description: Emits particles at the position in
         *              a circle around the position
         * Parameters: GameTime gt - frame rate independant counter
         *             Vector2 position - where to emit particles from
         *             float rate - how fast to emit particles
         *             TimeSpan duration - how long to show particles
         *             float speed - the speed particles travel
         *************************************************/
        public void EmitRound(GameTime gt, Vector2 position, float rate, TimeSpan duration, float speed)
        {
            float elapsedTime = gt.ElapsedGameTime.Milliseconds;
            foreach (Particle p in particles)
            {
                if (p.Alive == false)
                {
                    // The timer is cleared after the first revival, so each call revives at most
                    // one particle; with rate 1 and a 16 ms frame, that is one particle per frame.
                    if (timer >= rate)
                    {
                        p.Alive = true;
                        p.duration = duration;
                        p.color = Color.White;
                        p.v2Position = position;
                        timer = 0;
                        // Cosine and sine share one random angle, so the direction is a unit vector.
                        float angle = MathHelper.Lerp(0, MathHelper.TwoPi, (float)rnd.NextDouble());
                        p.v2Velocity = new Vector2((float)Math.Cos(angle),
                            (float)Math.Sin(angle)) * elapsedTime * speed;
                    }
                }

            }
        }
        /*************************************************
         * Method: SpinParticles
         * Description: Rotates particles each frame
         * Parameters: GameTime gt - frame rate independant counter
         *             float rate - How fast to spin particles
         *************************************************/
        public void SpinParticles(GameTime gt, float rate)
        {
            float elapsedTime = gt.ElapsedGameTime.Milliseconds;
            foreach (Particle p in particles)
            {
                // Rate is in radians per second; rate 2 over a 16 ms frame adds 0.032 radians.
                p.rotation += (rate * elapsedTime / 1000);
            }
        }
        /*************************************************
         * Method: ChangeColor
         * Description: Changes particle color each frame
         * Parameters: Color color - Color to change particles to
         *************************************************/
        public void ChangeColor(Color color)
        {
            foreach (Particle p in particles)
            {
                
                // Dead particles go back to white before the blend, so a revived particle does not
                // start from the colour it had when it died.
                if(!p.Alive)
                p.color = Color.White;
                p.ChangeColor(color);
            }
        }
        /*************************************************
         * Method: RandomSpinParticles
         * Description: Rotates particles at different rates
         * Parameters: GameTime gt - frame rate independant counter
         *             float rate - rate to spin particles
         *************************************************/
        public void RandomSpinParticles(GameTime gt, float rate)
        {
            float elapsedTime = gt.ElapsedGameTime.Milliseconds;
            foreach (Particle p in particles)
            {
                // Each particle gets its own random amount between -rate and rate on every frame,
                // so the direction of spin can change from frame to frame.
                rndAmount = MathHelper.Lerp(-rate, rate, (float)rnd.NextDouble());
                p.rotation += (rndAmount * elapsedTime/1000);
            }
        }
        /*************************************************
         * Method: Draw
         * Description: Draws particle if active
         *************************************************/
        public void Draw(SpriteBatch sb)
        {
            foreach (Particle p in particles)
            {
                // Dead particles stay in the list but are skipped when drawing.
                if (p.Alive)
                {
                    p.Draw(sb, p.v2Position);
                }
            }
        }
        /*************************************************
         * Method: Draw
         * Description: Draws all particles using
         *              SpriteFont
         * Parameters: sb, SpriteBatch - to draw
         *             font, sprite font - wanted font type
         *             color - color of text
         *************************************************/
        public void Draw(SpriteBatch sb, SpriteFont font, Color color)
        {
            foreach (Particle p in particles)
            {
                if (p.Alive)
                {
                    p.Draw(sb, font, p.v2Position, color);
                }
            }
        }
    }
}
