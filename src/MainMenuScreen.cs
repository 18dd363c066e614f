using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Centroid
{
    /// <summary>
    /// Title menu; the purchase entry is listed only in trial mode, so entry indices shift between
    /// trial and full builds.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        MessageBoxScreen messagebox;

        public MainMenuScreen() : base("")
        {
            // Create our menu entries.
            MenuEntry playCampaignMenuEntry = new MenuEntry("Play Campaign");
            MenuEntry purchaseGameMenuEntry = new MenuEntry("Purchase Game");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            // Hook up menu event handlers.
            playCampaignMenuEntry.Selected += PlayCampaignMenuEntrySelected;
            purchaseGameMenuEntry.Selected += PurchaseGameMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            exitMenuEntry.Selected += OnExit;

            // Add entries to the menu.
            MenuEntries.Add(playCampaignMenuEntry);
            // Entries not added here still have handlers attached but can never be selected.
            if(Guide.IsTrialMode)MenuEntries.Add(purchaseGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        protected override void UpdateMenuEntryLocations()
        {
            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // start at Y = 370; each X value is generated per entry
            Vector2 position = new Vector2(0f, 370f);

            // update each menu entry's location in turn
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                // each entry is to be centered horizontally
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2
                    - menuEntry.GetWidth(this) / 2 - 15;

                // Entering slides in from the left over 256 pixels; leaving slides out to the
                // right over 512, so exits move twice as far.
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

        void PlayCampaignMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CampaignMenuScreen(), e.PlayerIndex);
        }

        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Exit menu entry is selected.
        /// </summary>
        void OnExit(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Return to the Dashboard?");

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            // The confirmation goes to the controlling player, not the one who selected Exit.
            ScreenManager.AddScreen(confirmExitMessageBox, ControllingPlayer);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        /// <summary>
        /// Any exception from opening the marketplace is treated as the player not being signed in.
        /// </summary>
        void PurchaseGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            catch { GamerNotSignedIn(); }
        }

        void GamerNotSignedIn()
        {
            messagebox = new MessageBoxScreen("Player must be signed into an Xbox Live profile to purchase game\nWould you like to sign into an Xbox Live profile?",
                true);
            messagebox.Accepted +=
                               new EventHandler<PlayerIndexEventArgs>(SignInLiveProfileAccepted
                                   );
            ScreenManager.AddScreen(messagebox,
                                    ControllingPlayer);
        }

        void SignInLiveProfileAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The prompt is closed before the sign-in guide opens so it is not left behind the
            // guide.
            messagebox.ExitScreen();
            Guide.ShowSignIn(1, false);
        }
    }
}
