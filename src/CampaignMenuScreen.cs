/*
 * Runs the campaign menu. It always offers New Campaign and Back, and adds Continue Campaign only
 * when a campaign save exists on the current storage device. New Campaign opens the difficulty
 * menu. Continue loads the saved campaign and sets the difficulty multiplier from the stored
 * difficulty name. It then opens level select, or starts the tutorial through the loading screen
 * if the tutorial was never completed. Drawing runs the background through a shader that fades it
 * with the screen's transition, and then the base menu draws the entries and title on top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class CampaignMenuScreen : MenuScreen
    {
        MenuEntry continueCampaignMenuEntry = new MenuEntry("Continue Campaign");
        MenuEntry newCampaignMenuEntry = new MenuEntry("New Campaign");
        MenuEntry backCampaignMenuEntry = new MenuEntry("Back");

        private Texture2D campaignBackground;
        private Effect effect;

        public CampaignMenuScreen()
            : base("Campaign")
        {
            // With a save, New comes before Continue, so New is highlighted first because
            // selection starts at index 0. The Continue handler is hooked even when Continue is
            // not listed, but only listed entries can receive a select.
            if (Campaign.FileExists(CentroidGame.deviceManager.Device))
            {
                MenuEntries.Add(newCampaignMenuEntry);
                MenuEntries.Add(continueCampaignMenuEntry);
                MenuEntries.Add(backCampaignMenuEntry);
            }

            else
            {
                MenuEntries.Add(newCampaignMenuEntry);
                MenuEntries.Add(backCampaignMenuEntry);
            }

            // Hook up menu event handlers.
            newCampaignMenuEntry.Selected += NewCampaignMenuEntrySelected;
            continueCampaignMenuEntry.Selected += ContinueCampaignMenuEntrySelected;
            // Back uses the base class's event-shaped OnCancel overload, so it behaves exactly
            // like pressing cancel and exits this screen.
            backCampaignMenuEntry.Selected += OnCancel;
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            campaignBackground = content.Load<Texture2D>("Backgrounds//CentroidBackground");
            effect = content.Load<Effect>("Effects//campaignscreeneffect");

            base.LoadContent();
        }

        void NewCampaignMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The player who pressed select becomes the controlling player of the difficulty
            // screen.
            ScreenManager.AddScreen(new DifficultyMenuScreen(), e.PlayerIndex);
        }

        void ContinueCampaignMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Campaign.Create runs before LoadGame, and the switch below reads Campaign.data only
            // after the load.
            Campaign.Create();
            Campaign.LoadGame(CentroidGame.deviceManager.Device);

            // A name that matches no case leaves DifficultyMultiplier at whatever value it already
            // had. For example, "Hard" sets 1.5.
            switch(Campaign.data._difficulty)
            {
                case "Easy":
                    Campaign.DifficultyMultiplier = .5f;
                    break;
                case "Normal":
                    Campaign.DifficultyMultiplier = 1.0f;
                    break;
                case "Hard":
                    Campaign.DifficultyMultiplier = 1.5f;
                    break;
                default:
                    break;
            }


            if (Campaign.data._tutorialCompleted)
            {
                ScreenManager.AddScreen(new LevelSelectScreen(), ControllingPlayer);
            }

            else
            {
                CentroidGame.musicAudio.StopSound();
                Tutorial.Create(ScreenManager.Game.Content);
                // The tutorial path stops the menu music first, then builds the tutorial from the
                // game's content before the gameplay screen is created in tutorial mode.
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GamePlayScreen(true));
            }
           }

        /// <summary>
        /// Replaces the base layout. Entries start lower, at y 370, and sit 15 pixels left of
        /// center. With a 1280-wide viewport and a 200-wide entry, x is 640 - 100 - 15 = 525. While
        /// transitioning on at position 0.5, the offset is 0.25 and the entry moves 64 pixels
        /// further left.
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            Vector2 position = new Vector2(0f, 370f);
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2 - 15;
                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;
                menuEntry.Position = position;
                position.Y += menuEntry.GetHeight(this);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.Game.GraphicsDevice.Viewport;
            // Immediate mode is needed so that the effect pass applied after Begin is still active
            // when the background is drawn.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            effect.Parameters["transitionalpha"].SetValue(TransitionAlpha);
            effect.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Draw(campaignBackground, viewport.Bounds, Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
