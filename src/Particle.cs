/*
 * A texture or text particle that, once alive, moves by its velocity and fades over its duration;
 * the Draw overload matching the constructor renders it with opacity and scale taken from the
 * remaining fade.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    public class Particle
    {
        public Texture2D texture;
        public Color color;
        public Vector2 v2Position;
        public Vector2 v2Velocity;
        public Vector2 v2Acceleration;
        public float rotation;
        public TimeSpan duration;

        public bool Alive;

        public string text = " ";

        public float scale = 1f;

        /// <summary>
        /// Remaining life, from 1 when new down to 0 when fully faded; Update lowers it, and both
        /// Draw overloads and ChangeColor read it.
        /// </summary>
        float alphaPosition = 1f;

        public Particle(Texture2D Texture)
        {
            Alive = false;
            color = Color.White;
            texture = Texture;
        }

        /// <summary>
        /// The texture stays null here, so only the text Draw overload suits this particle.
        /// </summary>
        public Particle(string Text)
        {
            Alive = false;
            color = Color.Black;
            text = Text;
        }
        /// <summary>
        /// Blends red, green and blue toward color2 by 1 − alphaPosition^0.9, so a fresh particle
        /// keeps its colour and a faded one takes color2; at alphaPosition 0.5 the factor is about
        /// 0.46. Alpha is left as is.
        /// </summary>
        public void ChangeColor(Color color2)
        {
            //calculate the new color
            color.R = (byte)MathHelper.Lerp(color.R, color2.R,
                  1.0f - (float)Math.Pow(alphaPosition, 0.9));
            color.B = (byte)MathHelper.Lerp(color.B, color2.B,
                1.0f - (float)Math.Pow(alphaPosition, 0.9));
            color.G = (byte)MathHelper.Lerp(color.G, color2.G,
                1.0f - (float)Math.Pow(alphaPosition, 0.9));
        }


        public void Update(GameTime gt)
        {
            if (Alive)
            {
                float fadeAmount;

                // A zero duration means no fade and avoids dividing by zero; otherwise each frame
                // removes elapsed/duration, e.g. 16 ms of a 1000 ms life removes 0.016.
                if (duration == TimeSpan.Zero)
                     fadeAmount = 0f;
                 else
                     fadeAmount =(float)(gt.ElapsedGameTime.TotalMilliseconds / duration.TotalMilliseconds);
                
                alphaPosition -= fadeAmount;
                alphaPosition = MathHelper.Clamp(alphaPosition, 0f, 1f);

                // Motion is per call, not per second: position gains velocity, then velocity gains
                // acceleration.
                v2Position += v2Velocity;
                v2Velocity += v2Acceleration;
            }
        }

        public void Draw(SpriteBatch sb, Vector2 position)
        {
            // Opacity equals the remaining fade, and scale grows from 0.9 when fresh to 1.5 when
            // faded, around the texture's center.
            if(Alive)
            sb.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), color * MathHelper.Lerp(0f, 1f, alphaPosition), rotation, new Vector2(texture.Width / 2, texture.Height / 2), MathHelper.Lerp(1.5f, 0.9f, alphaPosition), SpriteEffects.None, 0f);
        }

        public void Draw(SpriteBatch sb, SpriteFont sf, Vector2 position, Color theColor)
        {
            // The string is centered on position using its measured size, and scales from 1 up to
            // 1.5 as it fades.
            if (Alive)
                sb.DrawString(sf, text, position, theColor * MathHelper.Lerp(0f,1f, alphaPosition), 0f, new Vector2(sf.MeasureString(text).X / 2, sf.MeasureString(text).Y / 2), MathHelper.Lerp(1.5f, 1f, alphaPosition), SpriteEffects.None, 0f);
        }
    }
}
