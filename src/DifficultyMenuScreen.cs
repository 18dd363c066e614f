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
    /// Menu that picks the campaign difficulty; each choice builds the tutorial and campaign, then
    /// loads gameplay.
    /// </summary>
    class DifficultyMenuScreen : MenuScreen
    {
        #region Fields


        MenuEntry EasyDifficulty;
        MenuEntry NormalDifficulty;
        MenuEntry HardDifficulty;
        MenuEntry Back;

        Texture2D difficultyBackground;

        Effect effect;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public DifficultyMenuScreen() : base("Select Difficulty")
        {
            
            EasyDifficulty = new MenuEntry("Easy");
            NormalDifficulty = new MenuEntry("Normal");
            HardDifficulty = new MenuEntry("Hard");
            Back = new MenuEntry("Back");
 
            EasyDifficulty.Selected += EasyGameEntrySelected;
            NormalDifficulty.Selected += NormalGameEntrySelected;
            HardDifficulty.Selected += HardGameEntrySelected;
            Back.Selected += BackEntrySelected;
 
            // Entry order sets the on-screen order and the selection index, with Back last.
            MenuEntries.Add(EasyDifficulty);
            MenuEntries.Add(NormalDifficulty);
            MenuEntries.Add(HardDifficulty);
            MenuEntries.Add(Back);
            
        }


        /// <summary>
        /// Load graphics content for the menu, this is a special menu for its own screen
        /// </summary>
        public override void LoadContent()
        {
            // Load content belonging to the screen manager
            ContentManager content = ScreenManager.Game.Content;

            difficultyBackground = content.Load<Texture2D>(@"Backgrounds//DingloidBackground");
            // The effect reads a "transitionalpha" parameter in Draw, so it must load before the
            // first Draw.
            effect = content.Load<Effect>(@"Effects//campaignscreeneffect");

            base.LoadContent();
        }


        /// <summary>
        /// Updates the locations of the menu entries. This can be overidden
        /// to customize the placement of menu entries on screen
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            // start at Y = 350; each X value is generated per entry
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            // Entries stack downward from Y = 350; each one moves the next down by its own height.
            Vector2 position = new Vector2(0f, 350f);

            // update each menu entry's location in turn
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                // each entry is to be centered horizontally
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2 - 15;

                // Entries slide in from the left on TransitionOn and out to the right otherwise;
                // squaring the position eases the motion, e.g. 0.5 gives 0.25 * 256 = 64 pixels
                // left.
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


        /// <summary>
        /// Shared tail of the three difficulty handlers; it must run after Campaign.Create so the
        /// new campaign is the one initialised.
        /// </summary>
        private void NewCampaignStarted()
        {
            // Title music is stopped before the loading screen takes over, so it does not play
            // over gameplay.
            CentroidGame.musicAudio.StopSound();

            Campaign.InitializeGame(CentroidGame.deviceManager.Device);

            // The screens are passed to the loading screen in this order: gameplay first, then the
            // level banner, then the intro.
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer,
                                   new GamePlayScreen(true), new LevelBannerScreen(), new IntroScreen());
        }


        /// <summary>
        /// Event handler for when the Easy game difficulty is selected.
        /// </summary>
        void EasyGameEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The tutorial is rebuilt on every new campaign, before the campaign itself is
            // created.
            Tutorial.Create(ScreenManager.Game.Content);

            Campaign.Create("Easy");

            NewCampaignStarted();
        }


        /// <summary>
        /// Event handler for when the Normal game difficulty is selected.
        /// </summary>
        void NormalGameEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Tutorial.Create(ScreenManager.Game.Content);
            
            Campaign.Create("Normal");

            NewCampaignStarted();
        }


        /// <summary>
        /// Event handler for when the Hard game difficulty is selected.
        /// </summary>
        void HardGameEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Tutorial.Create(ScreenManager.Game.Content);

            Campaign.Create("Hard");

            NewCampaignStarted();
        }

        /// <summary>
        /// Event handler for when the Back is selected.
        /// </summary>
        void BackEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            
            ExitScreen();
        }


        #endregion


        #region Draw


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.Game.GraphicsDevice.Viewport;
 
            // Immediate sort mode is needed so the effect pass applied below is still active when
            // the background is drawn.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            
            // Fades the background with the screen's transition.
            effect.Parameters["transitionalpha"].SetValue(TransitionAlpha);
            effect.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Draw(difficultyBackground, viewport.Bounds, Color.White);

            spriteBatch.End();
            
            // Entries are drawn after the background so they appear on top.
            base.Draw(gameTime);
        }


        #endregion
    }
}
