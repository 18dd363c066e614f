/*
 * Shows a controller picture with a Back label led by the BButton character, sliding and fading it
 * in and out over half a second each way, and leaves when the controlling player presses menu
 * cancel.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Centroid
{
    class ControlScreen : GameScreen
    {
        Texture2D controllerTexture;
        SpriteFont font;

        public ControlScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            controllerTexture = content.Load<Texture2D>("Backgrounds//ControllerBackground");
            font = content.Load<SpriteFont>("HUD//buttontext");

            base.LoadContent();
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            string backText = Tutorial.BButton + " Back";

            sb.Begin();
            // X centers the texture, while Y is the centered value times TransitionAlpha, so the
            // picture slides down from the top as it fades in; e.g. a 720-high viewport and a
            // 600-high texture give Y = 60 × TransitionAlpha.
            sb.Draw(controllerTexture, new Vector2(viewport.Width / 2 - controllerTexture.Width / 2, (viewport.Height / 2 - controllerTexture.Height / 2) * TransitionAlpha),
                new Rectangle(0, 0, controllerTexture.Width, controllerTexture.Height), Color.White * TransitionAlpha);
            // The label sits 25 and 20 pixels inside the texture corner and slides with it, but
            // its colour is not faded.
            sb.DrawString(font, backText, new Vector2(viewport.Width / 2 - controllerTexture.Width / 2 + 25, (viewport.Height / 2 - controllerTexture.Height / 2 + 20) * TransitionAlpha), Color.White);
            sb.End();

            base.Draw(gameTime);
        }
    }

}
