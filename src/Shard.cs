/*
 * A collectible shard that animates through four frames and bobs up and down. When it touches the
 * player, it adds its Amount, scaled by the campaign difficulty multiplier, to the level score and
 * the shard score, shows the amount as rising text, plays a sound and dies.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Centroid
{
    class Shard : Item
    {
        Texture2D           t2dShard;
        AnimatedSprite      asShard;        

        public Shard(ContentManager content, Vector2 position, Level level)
        {
            t2dShard = content.Load<Texture2D>("Items//shard");
            asShard = new AnimatedSprite(t2dShard, 0, 0, 24, 24, 4);
            asShard.IsAnimating = true;
            asShard.FrameLength = .25f;
            Alive = true;

            LoadContent(asShard, position, 50, level);
        }

        public override void Update(GameTime gameTime, Level level, Player player)
        {
            if (Alive)
            {
                base.Update(gameTime, level, player);
                Pulsate(gameTime);

                base.Update(false, true, gameTime);

                // The 100-unit distance test runs before the rectangle test.
                if (Vector2.Distance(player.Position, v2Position) <= 100)
                {
                    if (BoundingBox.Intersects(player.BoundingRectangle))
                    {
                        // The cast truncates: an Amount of 50 gives 25 on Easy and 75 on Hard, and
                        // an Amount of 5 on Easy gives 2.
                        int amount = (int)(Amount * Campaign.DifficultyMultiplier);
                        player.Level.shardtextemitter.AddTextParticles(1, amount.ToString());
                        player.Level.shardtextemitter.EmitUp(gameTime, v2Position, .1f , TimeSpan.FromMilliseconds(500));
                        Kill();

                        Level.Score += amount;
                        Level.ShardScore += amount;

                        CentroidGame.sfxAudio.PlaySound("shard");
                    }
                }
            }
        }

        void Pulsate(GameTime gameTime)
        {
            // The phase depends on X, so shards side by side bob out of step. Each frame adds 0.1
            // times the sine to Y, so the total movement grows with frame rate.
            double time = gameTime.TotalGameTime.TotalSeconds * 2 + (v2Position.X * -0.75f);

            v2Position.Y += (float)Math.Sin(time) * 0.1f;
        }

    }
}
