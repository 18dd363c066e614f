/*
 * Missile round with a particle trail: the constructor sets up an emitter holding one particle and
 * a 16 by 12 sprite with origin (8, 6). Every 35 ms Update adds a particle and, while the missile
 * is alive, emits at its position; once it is dead every trail particle is marked dead. Draw
 * paints the trail before the missile, so the sprite sits on top.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Centroid
{
    class Missile : Ammunition
    {
        ParticleEmitter missileTrail;
        float missileTrailTimer;

        public Missile(ContentManager content, Vector2 position)
        {
            missileTrail = new ParticleEmitter(position, content.Load<Texture2D>("Particles//missiletrail"));
            missileTrail.AddTexturedParticles(1);

            LoadContent(new AnimatedSprite(content.Load<Texture2D>("Weapons//missile"),
                0, 0, 16, 12, 1, new Vector2(8, 6)), position);
            bulletType = BulletType.missile;
        }

        public override void Update(GameTime gameTime)
        {
            missileTrailTimer += gameTime.ElapsedGameTime.Milliseconds;

            missileTrail.ChangeColor(Color.Gray);

            // Drops the oldest particle once more than 15 are held, removing one per update.
            if (missileTrail.particles.Count > 15)
                missileTrail.particles.RemoveAt(0);

            if (missileTrailTimer >= 35)
            {
                missileTrailTimer = 0;

                missileTrail.AddTexturedParticles(1);

                if (Alive)
                    missileTrail.Emit(gameTime, Position, Vector2.Zero, 0, TimeSpan.FromMilliseconds(500), 0, 0);
            }
            foreach (Particle p in missileTrail.particles)
            {
                p.rotation += 0.1f;

                if (!Alive) p.Alive = false;
            }
            missileTrail.Update(gameTime, false);
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch sb)
        {
            missileTrail.Draw(sb);
            base.Draw(sb);
        }
    }
}
