using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;



namespace Centroid
{
    /// <summary>
    /// Popup that asks for confirmation and raises Accepted or Cancelled, then closes itself.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        public event EventHandler<PlayerIndexEventArgs> Accepted;

        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        string message;
        SpriteFont font;
        Texture2D gradientTexture;
        Effect fade;


        public MessageBoxScreen(string message):this(message,true)
        {}

        public MessageBoxScreen(string message, bool includeUsageText)
        {
            // These two glyphs are drawn with the button font, so they show as controller button
            // icons.
            string usageText="\n     " + Tutorial.AButton + " Ok\n     " +Tutorial.BButton+ " Cancel";

            if(includeUsageText)
                this.message=message + usageText;
            else
                this.message=message;

            // Being a popup lets screens beneath keep drawing, and they are dimmed in Draw.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            font = content.Load<SpriteFont>("HUD//buttontext");
            // Changes the line spacing of the shared font object, so other users of this content
            // see 41 too.
            font.LineSpacing = 41;
            gradientTexture = content.Load<Texture2D>("HUD//scorebackground");
            fade = content.Load<Effect>("Effects//HUDfade");
        }


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Select is checked first, so if both are pressed in one frame only Accepted fires.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // The screen closes even with no handlers attached.
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;

            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = Color.Black * TransitionAlpha;

            // Immediate mode is needed so the effect pass applied next is still active when the
            // background is drawn.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            {
                fade.Parameters["titlescreen"].SetValue(true);
                fade.CurrentTechnique.Passes[0].Apply();
                spriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            }
            spriteBatch.End();

            // Draw the message box text.
            spriteBatch.Begin();
            {
                 spriteBatch.DrawString(font, message, textPosition, Color.White * TransitionAlpha);
            }
            spriteBatch.End();
        }
    }
}
