using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Centroid;

namespace Centroid
{
    /// <summary>
    /// The pause menu comes up over the top of the game, giving the player
    /// options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Fields
        private LevelBanner banner = new LevelBanner();
        private SpriteFont font;
        private Texture2D pauseBackground;
        private Rectangle backgroundRect;
        private Effect fade;
        private HUD hud;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("Paused")
        {
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry restartLevelMenuEntry = new MenuEntry("Restart Level");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            restartLevelMenuEntry.Selected += RestartLevelMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(restartLevelMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }
        protected override void UpdateMenuEntryLocations()
        {
            // TransitionPosition is squared so entries ease in slowly and speed up at the edge;
            // e.g. 0.5 gives 0.25, so an entry slides 64 px left while transitioning on.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            Vector2 position = new Vector2(0f, 350f);
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // each entry is to be centered horizontally
                MenuEntry menuEntry = MenuEntries[i];

                // Centers each entry on the viewport using its own width, so entries of different
                // lengths still line up on the middle.
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2;
                // Entries slide in from the left but leave to the right, and twice as far, so the
                // exit reads as a sweep off screen.
                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;

                // set the entry's position
                menuEntry.Position = position;

                // move down for the next entry the size of this entry
                position.Y += menuEntry.GetHeight(this);
            }
        }

        public override void LoadContent()
        {
            // Takes the gameplay screen's HUD so the pause menu redraws the same score and ammo
            // rather than a fresh copy.
            hud = GamePlayScreen.hud;

            font = ScreenManager.Game.Content.Load<SpriteFont>("menufont");
            
            banner.LoadContent(ScreenManager.Game.Content, new Rectangle(0, 0, 1280, 100));
            pauseBackground = ScreenManager.Game.Content.Load<Texture2D>("HUD//scorebackground");

            // Plays on load, so the sound fires once each time the menu is opened.
            CentroidGame.sfxAudio.PlaySound("pause");

            fade = ScreenManager.Game.Content.Load<Effect>("Effects//HUDfade");

            base.LoadContent();
        }

        #endregion
        #region Update and Draw
        /// <summary>
        /// Update the GameMenuScreen and also Update the Banner level
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // Widens the HUD margin as the menu fades in, up to 0.15 of the view when
            // TransitionAlpha reaches 1.
            hud.visibleViewMargin = 0.15f * TransitionAlpha;
            // The HUD must read from whichever level is running; the tutorial and the campaign
            // keep separate Level objects.
            if (!GamePlayScreen.bTutorial)
                hud.Update(gameTime, Campaign.Level, Campaign.Level.Player);
            else
                hud.Update(gameTime, Tutorial.Level, Tutorial.Level.Player);

            // At full alpha the banner sits 200 px below the middle; at zero alpha the factor is
            // 2, which pushes it twice as far down, off the bottom of a typical screen.
            banner.Update(gameTime,
                new Vector2(0, ((ScreenManager.GraphicsDevice.Viewport.Height / 2) + 200) * (1 + (1-TransitionAlpha))));
            // The 300x200 panel drops from the top edge to just above the middle as
            // TransitionAlpha goes from 0 to 1.
            backgroundRect = new Rectangle(ScreenManager.Game.GraphicsDevice.Viewport.Width / 2 - 150,
                (int)((ScreenManager.Game.GraphicsDevice.Viewport.Height / 2 - 80) *TransitionAlpha), 300, 200);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        /// <summary>
        /// Draws the Pause Menu and also draws over the POST_PROCESSING. 
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Immediate mode is needed so the effect pass applied below is still bound when the
            // background is drawn.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            fade.Parameters["titlescreen"].SetValue(true);
            fade.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Draw(pauseBackground, backgroundRect, OptionsMenuScreen.playerColor * TransitionAlpha);
            spriteBatch.End();
            // HUD and banner are drawn only while this screen has focus, so they disappear when a
            // message box or the options screen opens on top.
            if (this.IsActive)
            {
                hud.Draw(gameTime, spriteBatch);
                banner.Draw(ScreenManager.SpriteBatch, TransitionAlpha);
            }
            base.Draw( gameTime);
        }
        #endregion
        #region Events & Handling under the hood

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Return to the main menu?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }


        void RestartLevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure you want to restart the level?";

            MessageBoxScreen confirmRestartMessageBox = new MessageBoxScreen(message);

            confirmRestartMessageBox.Accepted += ConfirmRestartMessageBoxAccepted;

            ScreenManager.AddScreen(confirmRestartMessageBox, ControllingPlayer);
        }


        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Loads the title screen together with the main menu, so quitting returns through the
            // title screen rather than straight to the menu.
            LoadingScreen.Load(ScreenManager, false, null, new MainMenuScreen(), new TitleScreen());


        }

        void ConfirmRestartMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The tutorial is rebuilt as a new GamePlayScreen; the campaign reloads its current
            // level instead.
            if (GamePlayScreen.bTutorial)
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GamePlayScreen(true), new LevelBannerScreen());
            else
                LoadingScreen.ReloadLevel(ScreenManager, ControllingPlayer);
        }


        /// <summary>
        /// When the user cancels the pause menu, resume the music and close the menu
        /// once it has fully transitioned on.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Ignores cancel until the menu has fully faded in, so a quick double press of pause
            // cannot close it halfway through its transition.
            if (this.TransitionAlpha == 1.0f)
            {
                // Music is resumed here because resuming by cancel is the only way back to play
                // that leaves this menu without loading a new screen.
                CentroidGame.musicAudio.ResumeSound();
                base.OnCancel(playerIndex);
            }
        }
        #endregion
    }
}
