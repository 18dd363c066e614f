/*
 * Health pickup that refills the player to 100 health when touched. It does nothing once dead.
 * While alive it runs both base updates each frame, and on contact it removes itself, adds the
 * missing health, shows a rising red text label and plays a sound.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class HealthBox : Item
    {
        #region Fields

        AnimatedSprite asHealth;
        Texture2D t2dHealth;

        #endregion


        #region Initialization

        /// <summary>
        /// Constructor for the health box items
        /// </summary>
        public HealthBox(ContentManager content, Vector2 position, Level level)
        {
            // Load the common content

            t2dHealth = content.Load<Texture2D>(@"Items//healthbox");
            // A one-frame sprite that covers the whole texture.
            asHealth = new AnimatedSprite(t2dHealth, 0, 0, t2dHealth.Width, t2dHealth.Height, 1);
            Alive = true;
            LoadContent( asHealth, position, 50, level);

        }
        #endregion

        #region Update

        /// <summary>
        /// Update the position of the health box and deal with collisions
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime, Level level, Player player)
        {
            if (Alive)
            {
                int addedhealth;
                base.Update(gameTime, level, player);
                base.Update(true, true, gameTime);

                // A player already at 100 health or dead leaves the box in place for later.
                if (player.Health < 100 && player.Alive)
                {
                    if (BoundingBox.Intersects(player.BoundingRectangle))
                    {
                        // The amount added is exactly what is missing, so health lands on 100. For
                        // example, 65 health gives +35 and the label "Health +35".
                        addedhealth = (100 - player.Health);
                        Kill();
                        player.Health += addedhealth;
                        player.Level.textemitter.AddTextParticles(1, "Health +" + (addedhealth));
                        player.Level.textColor = Color.Red;
                        // The label floats upward from the box's position for 1000 ms.
                        player.Level.textemitter.EmitUp(gameTime, v2Position, .1f, TimeSpan.FromMilliseconds(1000));

                        //Play the HealthBox Sound
                        CentroidGame.sfxAudio.PlaySound("equip");
                    }
                }

            }
        }
        #endregion
    }
}
