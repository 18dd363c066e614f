using System;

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
    /// <summary>
    /// Exits every screen, waits until it is the only screen left, then adds the requested screens
    /// and removes itself.
    /// </summary>
    class LoadingScreen : GameScreen
    {

        #region Fields

        bool loadingIsSlow;
        bool otherScreensAreGone;

        GameScreen[] screensToLoad;

        #endregion

        #region Initialization

        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow  = loadingIsSlow;
            this.screensToLoad  = screensToLoad;

            // Only the transition-on time is set; transition-off keeps the base default.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // Exit any screen that is current visible
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and actiavte the loading screen
            LoadingScreen loadingScreen = new LoadingScreen(screenManager, 
                                                loadingIsSlow, screensToLoad);

            // The loading screen is added after every other screen is told to exit, so it ends up
            // as the only screen once they finish.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        public static void LoadNextLevel(ScreenManager screenManager,
                                PlayerIndex? controllingPlayer)
        {
            // Exit any screen that is current visible
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Add a new game screen that is not tutorial mode
            screenManager.AddScreen(new GamePlayScreen(false), controllingPlayer);
            // The banner is added after the gameplay screen so it sits on top of it; it is given
            // no controlling player.
            screenManager.AddScreen(new LevelBannerScreen(), null);

            // Save the game
            Campaign.SaveGame(CentroidGame.deviceManager.Device);
            // The game is saved before the next level loads, so the save holds the state from
            // before the advance.
            Campaign.instance.LoadNextLevel(screenManager.Game.Services);
        }

        public static void LoadLevel(ScreenManager screenManager,
                                PlayerIndex? controllingPlayer,
                                int levelIndex)
        {
            // Exit any screen that is current visible
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Add a new game screen that is not tutorial mode
            screenManager.AddScreen(new GamePlayScreen(false), controllingPlayer);
            screenManager.AddScreen(new LevelBannerScreen(), null);

            // Load the saved game
            Campaign.LoadGame(CentroidGame.deviceManager.Device);
            // The saved game is loaded first so the level index is applied to the restored
            // campaign state.
            Campaign.instance.LoadLevel(screenManager.Game.Services, levelIndex);
        }
        /// <summary>
        /// Loads the current level again
        /// </summary>
        public static void ReloadLevel(ScreenManager screenManager,
                                PlayerIndex? controllingPlayer)
        {
            // Exit any screen that is current visible
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Add a new game screen that is not tutorial mode
            screenManager.AddScreen(new GamePlayScreen(false), controllingPlayer);
            // Unlike the other loaders, this neither saves nor loads the game; only the current
            // level is rebuilt.
            screenManager.AddScreen(new LevelBannerScreen(), null);

            // Reload the current level
            Campaign.instance.ReloadCurrentLevel(screenManager.Game.Services);
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime,
                                    bool otherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {
            // The base update runs first so transition state is current before the swap is
            // checked.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // This flag is set during Draw, so the swap happens on the update after the last other
            // screen is gone.
            if (otherScreensAreGone)
            {
                ScreenManager.RemoveScreen(this);

                // Null entries are skipped, so callers may pass null in screensToLoad.
                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }
                // Tell the game the draw was slow, or else it will
                // try to catch up with all the time that elapsed whilst
                // the level was loading, which will completely mess up
                // the timing.
                ScreenManager.Game.ResetElapsedTime();
            }
        }


        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Only when fully transitioned on and alone in the manager are the old screens known
            // to be gone.
            if (ScreenState == ScreenState.Active &&
                ScreenManager.GetScreens().Length == 1)
            {
                otherScreensAreGone = true;
            }

            // Only display the loading screen if we are taking a long time
            if (loadingIsSlow)
            {
                ScreenManager.GraphicsDevice.Clear(Color.Black);

                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                string message = "Loading Like a Boss";
                Vector2 textSize = font.MeasureString(message);
                // Centres the message: on an 800 by 600 viewport a 200 by 30 string lands at (300,
                // 285).
                Vector2 textPosition = (viewportSize - textSize) / 2;

                Color color = Color.White * TransitionAlpha;

                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, textPosition, color);
                spriteBatch.End();
            }
        }

        #endregion
    }
}
