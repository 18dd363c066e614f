/*
 * Holds one row of a TextBlock: its text, its position, its typing time in milliseconds, a
 * typed-out flag and its own fade alpha, which starts fully opaque.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class TextLine
    {
        public string Text = string.Empty;
        public Vector2 Position;
        public bool typedOut = false;
        public float transitionAlpha;
        public float fTimer;

        public TextLine(Vector2 thePosition, string theText)
        {
            Position = thePosition;
            Text = theText;
            transitionAlpha = 1;
        }

        public void Update(GameTime gt)
        {
            // Accumulates the typing time that TextBlock compares with its 1000 ms row length.
            fTimer += gt.ElapsedGameTime.Milliseconds;
        }
    }
}
