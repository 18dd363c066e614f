/*
 * Draws one frame at a time from a horizontal strip of equal-sized frames cut from a single
 * texture, and steps through that strip on a timer. Update adds up game time and moves the current
 * frame forward. GetSourceRect turns the current frame into a rectangle within the texture, and
 * each Draw overload passes that rectangle, with tint, rotation, origin and flip effects, to a
 * SpriteBatch. Owners such as enemies and items set the position, origin, rotation and frame
 * length through properties between calls.
 */
#region Using Statements
using System;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Centroid
{
    /// <summary>
    /// The responsibility of this class is to manage sprite animations
    /// by drawing the portion of texture passed scrolling along at a certain
    /// amount of frames per second.
    /// </summary>
    public class AnimatedSprite
    {
        #region Fields

        Texture2D t2dTexture;
        Vector2 v2Position;
        /// <summary>
        /// Pivot for rotation, in pixels from the top-left of the current frame; it stays
        /// Vector2.Zero when the six-argument constructor is used.
        /// </summary>
        Vector2 v2Origin;

        SpriteEffects effects;
        /// <summary>
        /// Seconds each frame stays on screen; 0.25 gives four frames per second.
        /// </summary>
        private float fFrameLength = 0.25f;
        /// <summary>
        /// Seconds added up since the last frame change; Update resets it to zero on each advance.
        /// </summary>
        private float fElapsed = 0.0f;

        /// <summary>
        /// Pixel position of the first frame in the texture; later frames follow to its right at
        /// steps of iFrameWidth.
        /// </summary>
        private int iFrameOffsetX = 0;
        private int iFrameOffsetY = 0;
        private int iFrameWidth = 32;
        private int iFrameHeight = 32;
        private float fRotation = 0.0f;

        /// <summary>
        /// Only the two-argument Draw checks this flag; the other overloads draw whatever its
        /// value.
        /// </summary>
        private bool bAlive = true;

        private int iFrameCount = 1;
        private int iCurrentFrame = 0;

        private int iScreenX = 0;
        private int iScreenY = 0;

        /// <summary>
        /// Tint multiplied into the texture colours; White leaves them unchanged.
        /// </summary>
        private Color color = Color.White;

        /// <summary>
        /// When false, Update does nothing and the sprite holds its current frame.
        /// </summary>
        private bool bAnimating = true;


        public Texture2D Texture 
        {
            get 
            { return t2dTexture; }
        }

        public int X
        {
            get
            { return iScreenX; }
            set
            { iScreenX = value; }
        }

        public int Y
        {
            get
            { return iScreenY; }
            set
            {iScreenY = value; }
        }

        public int FrameX
        {
            get
            { return iFrameOffsetX; }
            set
            { iFrameOffsetX = value; }
        }

        public int FrameY
        {
            get
            { return iFrameOffsetY; }
            set
            { iFrameOffsetY = value; }
        }

        public int FrameWidth
        {
            get
            { return iFrameWidth; }
            set
            { iFrameWidth = value; }
        }

        public int FrameHeight
        {
            get
            { return iFrameHeight; }
            set
            { iFrameHeight = value; }
        }

        public int Frame
        {
            get
            { return iCurrentFrame; }

            // The clamp keeps the value within the strip, from the first frame to the last.
            set { iCurrentFrame = MathHelper.Clamp(value, 0, iFrameCount - 1); }
        }

        public int FrameCount
        {
            get
            { return iFrameCount; }
        }

        public float FrameLength
        {
            get
            { return fFrameLength; }

            // A negative length is stored as 0, which makes Update advance on every call that has
            // any elapsed time.
            set { fFrameLength = Math.Max(value, 0f); }
            
        }

        public bool IsAnimating
        {
            get
            { return bAnimating; }
            set
            { bAnimating = value; }
        }

        public bool Alive
        {
            get
            { return bAlive; }
            set
            { bAlive = value; }
        }
        public Color Color
        {
            get 
            { return color; }
            set 
            { color = value; }
        }
      
        #endregion

        #region Methods


        /// <summary>
        /// The origin is left at zero here, so any rotation turns the frame about its top-left
        /// corner.
        /// </summary>
        public AnimatedSprite(Texture2D texture, int FrameOffsetX, int FrameOffsetY, int FrameWidth, int FrameHeight, int FrameCount)
        {
            t2dTexture = texture;
            iFrameOffsetX = FrameOffsetX;
            iFrameOffsetY = FrameOffsetY;
            iFrameWidth = FrameWidth;
            iFrameHeight = FrameHeight;
            iFrameCount = FrameCount;
            fRotation = 0;
        }

        public AnimatedSprite(Texture2D texture, int FrameOffsetX, int FrameOffsetY, int FrameWidth, int FrameHeight, int FrameCount,Vector2 origin)
        {
            t2dTexture = texture;
            iFrameOffsetX = FrameOffsetX;
            iFrameOffsetY = FrameOffsetY;
            iFrameWidth = FrameWidth;
            iFrameHeight = FrameHeight;
            iFrameCount = FrameCount;
            v2Origin = origin;
            fRotation = 0;
        }

        // Gets the right frame of animation from the specified texture.
        public Rectangle GetSourceRect()
        {
            // Frames sit side by side in one row. For example, with offset (0, 30), a width of
            // 128, a height of 64 and frame 3, the source is X = 0 + 128 × 3 = 384, Y = 30, 128 by
            // 64.
            return new Rectangle(iFrameOffsetX + (iFrameWidth * iCurrentFrame),
                iFrameOffsetY, iFrameWidth, iFrameHeight);
        }

        public Vector2 Position
        {
            get { return v2Position; }
            set { v2Position = value; }
        }

        public Vector2 Origin
        {
            get { return v2Origin; }
            set { v2Origin = value; }
        }

        public float Rotation
        {
            get { return fRotation; }
            set { fRotation = value; }
        }

        public SpriteEffects Effects
        {
            get { return effects; }
            set { effects = value; }
        }

        // Updates the animation
        public void Update(GameTime gametime)
        {
            if (bAnimating)
            {
                fElapsed += (float)gametime.ElapsedGameTime.TotalSeconds;
                // The test is strictly greater, and the remainder is thrown away on reset. With
                // 0.125 s frames at about 0.0167 s per update, the sum reaches 0.133 on the eighth
                // update and the frame moves on.
                if (fElapsed > fFrameLength)
                {
                    // The modulo wraps the last frame back to frame 0, so the strip loops forever.
                    iCurrentFrame = (iCurrentFrame + 1) % iFrameCount;
                    fElapsed = 0.0f;
                }
            }
        }

        // Draws the current frame using a specified spriteBatch
        public virtual void Draw(SpriteBatch spriteBatch, Vector2 position, bool NeedBeginEnd)
        {
            // When NeedBeginEnd is false, the caller must already be inside its own Begin/End
            // pair, because SpriteBatch.Draw is only valid between them.
            if(NeedBeginEnd)
                spriteBatch.Begin();
            
			// Scale is fixed at 1 and layer depth at 1 for every call.
			spriteBatch.Draw(t2dTexture, position, GetSourceRect(), color, fRotation, v2Origin, 1f, effects, 1);
            
            if(NeedBeginEnd)
                spriteBatch.End();
        }

        /// <summary>
        /// The color argument hides the field for this call only; the stored Color property is not
        /// changed.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch, Vector2 position, bool NeedBeginEnd, Color color)
        {
            if(NeedBeginEnd)
                spriteBatch.Begin();

            spriteBatch.Draw(t2dTexture, position, GetSourceRect(), color, fRotation, v2Origin, 1f, effects, 1);
            
            if(NeedBeginEnd)
                spriteBatch.End();
        }
        public void Draw(SpriteBatch spriteBatch,Vector2 position)
        {
            if(bAlive)
                Draw(spriteBatch, position, false);
        }

        /// <summary>
        /// Unlike the two-argument overload, this one draws even when Alive is false.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 position, Color color)
        {
            Draw(spriteBatch, position,false, color);
        }
        #endregion
    }
}
