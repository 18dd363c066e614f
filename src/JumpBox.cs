/*
 * Sets up a pickup drawn from the whole jumpbox texture as a single frame. On each update while
 * alive, if it overlaps the player and the player's jump power is below 20, it raises the power to
 * 20, shows a purple "Jump Boost" text, plays the equip sound and removes itself.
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
    class JumpBox : Item
    {
        /// <summary>
        /// Value written to the player's JumpPower; the pickup is ignored by a player whose power
        /// is already 20 or more.
        /// </summary>
        const float newJumpPower=20;
        AnimatedSprite asJump;
        Texture2D t2dJump;

        public JumpBox(ContentManager content, Vector2 position, Level level)
        {
            t2dJump = content.Load<Texture2D>("Items//jumpbox");

            // The whole texture is one frame, so the sprite never changes image.
            asJump = new AnimatedSprite(t2dJump, 0, 0, t2dJump.Width, 
                t2dJump.Height,1);
            
            Alive = true;
            LoadContent(asJump, position, 50, level);
        }

        public override void Update(GameTime gameTime, Level level, Player player)
        {
            if(Alive)
            {
                base.Update(gameTime, level, player);
                base.Update(true, true, gameTime);

                if(this.BoundingBox.Intersects(level.Player.BoundingRectangle))
                {
                    // The box stays in place, still alive, while the player's jump power is
                    // already at or above the boost.
                    if (player.JumpPower < newJumpPower)
                    {
                        player.JumpPower = newJumpPower;
                        player.Level.textemitter.AddTextParticles(1, "Jump Boost");
                        player.Level.textColor = Color.Purple;
                        player.Level.textemitter.EmitUp(gameTime, v2Position, 0.1f, TimeSpan.FromMilliseconds(1000));
                        this.Kill();
                        CentroidGame.sfxAudio.PlaySound("equip");
                    }
                }
            }
        }
    }
}
