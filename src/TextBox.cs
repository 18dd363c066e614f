/*
 * A dialogue box that wraps a word-wrapped, non-scrolling TextBlock with a background texture and
 * a "!" indicator. The owner sets transitionAlpha, calls Update and Draw each frame, clears a
 * pause with SetWait(false) and checks canExit after calling Exit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Centroid
{
    class TextBox
    {
        TextBlock textBlock;
        Color textColor;
        Texture2D textBackground;
        Rectangle textRectangle;
        SpriteFont buttonFont;

        private int marginWidth = 5;
        private int marginHeight = 20;
        public float transitionAlpha = 0;
        public bool waitonPlayer = false;
        public bool canExit = false;

        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        public Rectangle TextRectangle
        {
            get { return textRectangle; }
            set { textRectangle = value; }
        }

        public TextBox(ContentManager content, SpriteFont font, Rectangle textRect, string theText)
        {
            textRectangle = textRect;
            textBackground = content.Load<Texture2D>("HUD//textBox");
            buttonFont = content.Load<SpriteFont>("HUD//buttontext");
            textBlock = new TextBlock(textRectangle, font, theText, true, false);
        }

        public void Update(GameTime gt)
        {
            // Speed moves only scrolling rows, so the 1 has no effect on this block; the alpha is
            // passed on after the update so Draw uses this frame's value.
            textBlock.Update(gt, 1);
            textBlock.transitionAlpha = transitionAlpha;
        }

        public void SetWait(bool waitOnPlayer)
        {
            textBlock.waitOnPlayer = waitOnPlayer;
        }

        // can exit after the last paragraph ends
        public void Exit()
        {
            // canExit becomes true only once the block has shown its last row, and nothing here
            // clears it again.
            if (textBlock.canExit)
                canExit = true;
        }

        public void Draw(SpriteBatch sb)
        {
            // The background extends marginWidth to the left of the text area and marginHeight
            // below it.
            Rectangle textBackgroundRectangle = new Rectangle(textRectangle.X - marginWidth, textRectangle.Y, 
                                                textRectangle.Width + marginWidth, textRectangle.Height + marginHeight);
            
            sb.Draw(textBackground, textBackgroundRectangle, Color.White * transitionAlpha);
            // The "!" is centred one line above the bottom and turns green while the block waits
            // for the player or has finished.
            sb.DrawString(buttonFont, "!", new Vector2(textRectangle.X + textRectangle.Width / 2 - 
                buttonFont.MeasureString("!").X / 2, textRectangle.Bottom - buttonFont.LineSpacing),
                ((textBlock.waitOnPlayer || textBlock.canExit) ? Color.Green : Color.White) * transitionAlpha);
            textBlock.Draw(sb, textColor);
        }
    }
}
