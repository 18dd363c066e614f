/*
 * End-of-trial screen that shows trial text over a tinted background and offers to buy the game or
 * leave. LoadContent loads the font, shader and texture and builds the strings that Draw uses.
 * Each Update closes the screen once Guide.IsTrialMode turns false. Select opens the marketplace,
 * and any failure there shows a sign-in prompt; accepting it opens the sign-in guide and stops
 * select from doing anything more. Cancel returns to the title screen.
 */
using System;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Centroid
{
    class TrialModeScreen : GameScreen
    {
        SpriteFont buttonfont;
        Texture2D background;
        ContentManager content;
        Effect fade;
        string text;
        string descriptivetext;
        string buttontext;
        /// <summary>
        /// Set once the player accepts the sign-in prompt and never cleared, after which select
        /// presses are ignored for the life of this screen.
        /// </summary>
        bool isSignInDone;
        /// <summary>
        /// Kept so the accept handler can close the prompt it belongs to.
        /// </summary>
        MessageBoxScreen messagebox;
        public TrialModeScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1);
            TransitionOffTime = TimeSpan.FromSeconds(1);
        }

        public override void LoadContent()
        {
            content = ScreenManager.Game.Content;
            buttonfont = content.Load<SpriteFont>("HUD//buttontext");
            fade = ScreenManager.Game.Content.Load<Effect>("Effects//HUDfade");
            background = content.Load<Texture2D>("HUD//healthbar");
            text = "      End of Trial Mode.\nThank you for Playing Centroid!";
            descriptivetext = "Full Game Includes:\n\n" +
                "-30 Unique and Destructible Levels!\n" +
                "-6 Weapons including Rocket Launchers and Grenades!\n" +
                "-Hidden Golden Weapons with Extra Damage!\n" +
                "-7 Different Enemies and A Brutal Boss!\n" +
                "-3 Different Zones:\n     -Woods        \n     -City         \n     -Crater       \n";
            buttontext = Tutorial.AButton + " Unlock Full Game           " + Tutorial.BButton + " Return to Main Menu";

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!Guide.IsTrialMode)
            {
                this.ExitScreen();
            }
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            PlayerIndex playerIndex;
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) && !isSignInDone)
            {
                // The bare catch turns any exception, including the cast failing when
                // ControllingPlayer is null, into the sign-in prompt.
                try
                {
                    //Purchase the game
                    Guide.ShowMarketplace((PlayerIndex)ControllingPlayer);
                }
                catch
                {
                    //Launch the sign in message box if the Guide is not available
                    GamerNotSignedIn();
                }
            }
            // Checked independently of select, so both can act in the same update.
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                LoadingScreen.Load(this.ScreenManager, false, null, new TitleScreen());
            }

        }
        void GamerNotSignedIn()
        {
            messagebox = new MessageBoxScreen("Player must be signed into an Xbox Live profile to purchase game\n" +
                "Would you like to sign into an Xbox Live profile?",true);

            messagebox.Accepted += new EventHandler<PlayerIndexEventArgs>(SignInLiveProfileAccepted);
            ScreenManager.AddScreen(messagebox, ControllingPlayer);
        }
        void SignInLiveProfileAccepted(object sender, PlayerIndexEventArgs e)
        {
            messagebox.ExitScreen();
            // Opens the sign-in guide with one pane and without requiring online profiles.
            Guide.ShowSignIn(1,false);
            isSignInDone = true;
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Immediate mode draws each sprite at once with the state current at that moment, so
            // the effect pass applied next shades the background. The second Begin drops the
            // effect for the text.
            sb.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            fade.Parameters["titlescreen"].SetValue(true);
            fade.CurrentTechnique.Passes[0].Apply();
            sb.Draw(background,  viewport.Bounds, Color.LawnGreen);
            sb.End();
            sb.Begin();
            // Centred by subtracting half the width measured with buttonfont from the midpoint: a
            // 1280-wide viewport and a 400-pixel string give x = 440. Multiplying by
            // TransitionAlpha fades the text with the one-second transitions.
            sb.DrawString(font,text,
                new Vector2(viewport.Width / 2 - buttonfont.MeasureString(text).X / 2, viewport.Height/2 - 300),
                Color.White * TransitionAlpha);

            sb.DrawString(font, descriptivetext,
                new Vector2(300,200),
                Color.White * TransitionAlpha);

            sb.DrawString(buttonfont, buttontext,
                new Vector2(viewport.Width / 2 - buttonfont.MeasureString(buttontext).X / 2, viewport.Height - 150),
                Color.White * TransitionAlpha);
            sb.End();
            base.Draw(gameTime);
        }
    }
}
