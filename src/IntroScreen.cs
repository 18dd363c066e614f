/*
 * Intro screen that shows the story text in a TextBox centred on the screen, loading it when
 * content loads from introtext.txt under Content/Text. Each frame the screen passes its transition
 * alpha to the text box so the text fades with the screen, and it leaves once the text box reports
 * it may exit. Pressing select or cancel asks the text box to finish, and cancel also leaves the
 * screen at once.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class IntroScreen : GameScreen
    {
        private TextBox introText;
        private const int YtextOffset = -100;
        private const int textWidth = 600;
        private const int textHeight = 250;
        private SpriteFont font;
        private Viewport viewPort;
        private string textPath;

        public IntroScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        public override void LoadContent()
        {

            viewPort = ScreenManager.GraphicsDevice.Viewport;
            ContentManager content = ScreenManager.Game.Content;
            font = content.Load<SpriteFont>("HUD//scorefont");
            textPath = "introtext.txt";

            textPath = Path.Combine("Text", textPath);
            textPath = Path.Combine("Content/", textPath);
            
            // The box is centred and then raised by 100 px. On a 1280 by 720 viewport it sits at
            // (340, 135) with a size of 600 by 250.
            introText = new TextBox(content, font,
                new Rectangle(viewPort.Width / 2 - (textWidth/2),
                                  viewPort.Height / 2 - (textHeight/2)+YtextOffset,
                                  textWidth, textHeight), 
                GetText(textPath));
            introText.TextColor = Color.DarkGreen;

            base.LoadContent();
        }
        public string GetText(string path)
        {
            string scriptText;
            // The whole file is read into one string. A missing file makes the StreamReader
            // constructor throw, and LoadContent does not catch it.
            using (StreamReader tr = new StreamReader(path))
            {
                scriptText = tr.ReadToEnd();
            }
            return scriptText;
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            introText.Update(gameTime);
            // The alpha is copied after the base update, so the text uses this frame's transition
            // value.
            introText.transitionAlpha = TransitionAlpha;

            if (introText.canExit)
                ExitScreen();

        }
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex)||
                input.IsMenuCancel(ControllingPlayer,out playerIndex))
            {
                // Either button tells the text box to finish and stop waiting. Closing the screen
                // is then left to the canExit check in Update.
                introText.Exit();
                introText.SetWait(false);
            }
                

            // Cancel also leaves immediately, without waiting for the text box to report it can
            // exit.
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                ExitScreen();

            base.HandleInput(input);
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sprite = ScreenManager.SpriteBatch;
            sprite.Begin();

            introText.Draw(sprite);

            sprite.End();

            base.Draw(gameTime);
        }


    }
}
