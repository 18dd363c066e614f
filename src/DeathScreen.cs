#region File Description
//-----------------------------------------------------------------------------
// DeathScreen.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
#endregion

namespace Centroid
{
    /// <summary>
    /// Screen that draws a shaded blood overlay and a centered continue prompt, and reacts to input
    /// only once its fade-in has finished.
    /// </summary>
    class DeathScreen : GameScreen
    {
        SpriteFont font;
        /// <summary>
        /// Built once at load from Tutorial.AButton, so the prompt shows whatever label that holds
        /// when content loads.
        /// </summary>
        string deathpromptText;
        Texture2D bloodTexture;
        Texture2D deathpromptTexture;
        Texture2D deathpromptTextureBackground;
        /// <summary>
        /// Captured once at load; both the prompt layout and the full-screen blood rectangle use
        /// this size from then on.
        /// </summary>
        Viewport viewport;
        Effect effect;
        RenderTarget2D renderScreen;
        /// <summary>
        /// Top-left of the prompt graphic, recomputed every update so it moves with
        /// TransitionAlpha.
        /// </summary>
        Vector2 deathpromptTexturePosition;
        InputState input;

        SpriteBatch spriteBatch;

        public DeathScreen()
        {
            // Half-second fades both ways; HandleInput does nothing until the fade-in reaches full
            // alpha.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            font = ScreenManager.Game.Content.Load<SpriteFont>("HUD//buttontext");

            deathpromptText = "Press " + Tutorial.AButton + " to Continue";

            spriteBatch = ScreenManager.SpriteBatch;

            effect = ScreenManager.Game.Content.Load<Effect>("Effects//DeathScreenEffect");

            deathpromptTexture = ScreenManager.Game.Content.Load<Texture2D>("Backgrounds//DeathBackGround");
            deathpromptTextureBackground = ScreenManager.Game.Content.Load<Texture2D>("HUD//ScoreBackground");
            bloodTexture = ScreenManager.Game.Content.Load<Texture2D>("Backgrounds//bloodsplatter");

            input = ScreenManager.input;

            viewport = ScreenManager.GraphicsDevice.Viewport;

            // Viewport-sized render target that UnloadContent disposes.
            renderScreen = new RenderTarget2D(ScreenManager.GraphicsDevice, viewport.Width, viewport.Height);

            // Centered horizontally; the centered y is scaled by 2 - TransitionAlpha. For a
            // 720-high viewport and a 200-high texture the centered y is 260, so alpha 0 gives
            // 520, alpha 0.5 gives 390 and alpha 1 gives 260. Integer division drops the half
            // pixel for odd sizes.
            deathpromptTexturePosition = new Vector2((viewport.Width / 2) - (deathpromptTexture.Width / 2), ((viewport.Height / 2) - (deathpromptTexture.Height / 2)) * (1 + (1 - TransitionAlpha)));

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // Releases the render target created in LoadContent; the font, effect and textures
            // came from the game's content manager.
            renderScreen.Dispose();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Same formula as in LoadContent, re-run each frame so the prompt slides up into the
            // center as the fade-in progresses.
            deathpromptTexturePosition = new Vector2((viewport.Width / 2) - (deathpromptTexture.Width / 2), ((viewport.Height / 2) - (deathpromptTexture.Height / 2)) * (1 + (1 - TransitionAlpha)));

            // Passes false for coveredByOtherScreen, so the base update never treats this screen
            // as covered, even when a pause menu is added on top.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Exact comparison, so a press during the fade does nothing.
            if (TransitionAlpha == 1)
            {
                // ControllingPlayer must be set; reading Value on an empty nullable throws
                // InvalidOperationException.
                int playerIndex = (int)ControllingPlayer.Value;

                GamePadState gamepad = input.CurrentGamePadStates[playerIndex];

                // Look up inputs for the place menu to determine if we should return to the game.
                bool gamePadDisconnected = !gamepad.IsConnected &&
                                            input.GamePadWasConnected[playerIndex];

                PlayerIndex player;

                // Either a pause press or a pad that was connected last frame but is not now opens
                // the pause menu over this screen.
                if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                }
                else if (input.IsMenuSelect(ControllingPlayer, out player))
                {
                    // In the tutorial a fresh tutorial gameplay screen and a level banner are
                    // loaded through the loading screen; otherwise the current level is reloaded.
                    if (GamePlayScreen.bTutorial)
                        LoadingScreen.Load(ScreenManager, true,
                                       ControllingPlayer, new GamePlayScreen(true), new LevelBannerScreen());
                    else
                        LoadingScreen.ReloadLevel(ScreenManager, ControllingPlayer);
                }
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            // Gray with alpha 50, scaled by TransitionAlpha so the overlay fades in with the
            // screen.
            Color color = new Color(100, 100, 100, 50) * TransitionAlpha;

            // Immediate mode makes the effect pass applied below take effect for the following
            // draw call.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            // The shader gets the same transition alpha that scales the tint.
            effect.Parameters["transitionalpha"].SetValue(TransitionAlpha);
            effect.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Draw(bloodTexture, viewport.Bounds, color);

            spriteBatch.End();

            // The prompt appears only while this screen is active, but the blood overlay is drawn
            // either way.
            if (IsActive)
            {
                spriteBatch.Begin();

                // Dark backing panel that starts 50 px left of and 20 px above the prompt, is 100
                // px wider and taller, and is drawn at half the transition alpha.
                spriteBatch.Draw(deathpromptTextureBackground, new Rectangle((int)deathpromptTexturePosition.X - 50, (int)deathpromptTexturePosition.Y - 20, deathpromptTexture.Width + 100, deathpromptTexture.Height + 100), Color.Black * (TransitionAlpha / 2));

                spriteBatch.Draw(deathpromptTexture, deathpromptTexturePosition, deathpromptTexture.Bounds, Color.White * TransitionAlpha);
                // The text sits 100 px right and 100 px down from the prompt's corner and is drawn
                // in full white, without the fade.
                spriteBatch.DrawString(font, deathpromptText, new Vector2(deathpromptTexturePosition.X + 100, deathpromptTexturePosition.Y + 100), Color.White);

                spriteBatch.End();
            }
        }
    }
}
