using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Centroid
{
    class MenuEntry
    {
        #region Fields

        string text;
        float selectionFade;
        Vector2 position;

        #endregion

        #region Properties

        /// <summary>
        /// The menu entry text string.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// The menu entry position on screen.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// An event for when a menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;


        /// <summary>
        /// A function to raise the selected event
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Update a menu entry based on whether it is selected.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected,
                                                      GameTime gameTime)
        {
            // The fade rate of 4 per second takes a full highlight from 0 to 1 in a quarter
            // second; at 60 frames per second each frame moves it about 0.067.
            float fadeAmt = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // selectionFade is clamped to the range 0 to 1 in both directions, so holding or
            // releasing selection never overshoots.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeAmt, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeAmt, 0);
        }

        /// <summary>
        /// Default drawing routing for when a menu entry is selected
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected,
                                                    GameTime gameTime)
        {
            Color color = isSelected ? Color.LimeGreen : Color.White;
            // Sine plus one keeps pulsate in 0 to 2, so the scale never drops below 1.
            float pulsate = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 6) + 1;
            // Scale peaks at 1.1 when fully selected and stays exactly 1 when selectionFade is 0,
            // so unselected text never pulses.
            float scale = 1 + pulsate * 0.05f * selectionFade;
            
            // Modify the alpha to fade text out during transitions.
            color *= screen.TransitionAlpha;

            // Draw text, centered on the middle of line.
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch     = screenManager.SpriteBatch;
            SpriteFont  font            = screenManager.Font;
            // The origin is half a line down and zero across, so Position marks the left edge and
            // vertical middle of the text.
            Vector2     origin          = new Vector2(0, font.LineSpacing / 2);

            // Scaling happens about the origin, so the pulse grows rightwards and evenly above and
            // below the line.
            spriteBatch.DrawString(font, text, position, color, 0, origin,
                                   scale, SpriteEffects.None, 0);
        }


        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // Height is one font line regardless of the text, so multi-line text would overlap the
            // next entry.
            return screen.ScreenManager.Font.LineSpacing;
        }

        /// <summary>
        /// Queries how wide the entry is, used for centering on the screen.
        /// </summary>
        public virtual int GetWidth(MenuScreen screen)
        {
            // Width is measured unscaled, so the pulse can draw slightly wider than this value.
            return (int)screen.ScreenManager.Font.MeasureString(Text).X;
        }

        #endregion
    }
}
