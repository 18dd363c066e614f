/*
 * Options menu that adjusts sound effect volume, music volume and player color with left and
 * right, and offers how-to-play, a friend message, deleting save data and back. The volume and
 * color settings live in static fields, so they outlast this screen and any other code can read
 * them. Each Update re-derives the entry labels from those statics, and HandleInput changes them
 * only for the first three entries. Deleting save data asks for confirmation first, then clears
 * the files and reloads the title screen.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Centroid
{
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Stepped through by enum arithmetic, so Blue must stay the lowest and Turquoise the
        /// highest value for the wraparound checks to work.
        /// </summary>
        public static PlayerColor thePlayerColor = PlayerColor.Blue;

        /// <summary>
        /// Volume levels from 0 to 100, changed in steps of 10.
        /// </summary>
        public static float soundlevel = 100f, musiclevel = 100f;

        Texture2D optionsBackground;
        Rectangle backgroundRect;

        MenuEntry SFXVolumeEntry;
        MenuEntry MusicVolumeEntry;
        MenuEntry PlayerColorEntry;
        MenuEntry HowtoPlayEntry;
        MenuEntry TellaFriendEntry;
        MenuEntry DeleteSaveDataEntry;

        MessageBoxScreen messagebox;
        MessageBoxScreen deletebox;

        public static Color playerColor;

        Effect fade;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen() : base("Options")
        {
            
            SFXVolumeEntry = new MenuEntry(string.Empty);
            MusicVolumeEntry = new MenuEntry(string.Empty);
            PlayerColorEntry = new MenuEntry(string.Empty);
            HowtoPlayEntry = new MenuEntry("How to Play");
            TellaFriendEntry = new MenuEntry("Tell a Friend");
            DeleteSaveDataEntry = new MenuEntry("Delete Save Data");

            // Fills the empty labels from the current static values before the entries are first
            // shown.
            SetMenuEntryText();

            MenuEntry back = new MenuEntry("Back");

            SFXVolumeEntry.Selected += SFXVolumeEntrySelected;
            MusicVolumeEntry.Selected += MusicVolumeEntrySelected;
            PlayerColorEntry.Selected += PlayerColorEntrySelected;
            HowtoPlayEntry.Selected += HowtoPlayEntrySelected;
            TellaFriendEntry.Selected += TellaFriendEntrySelected;
            DeleteSaveDataEntry.Selected += DeleteSaveDataEntrySelected;
            back.Selected += OnCancel;

            MenuEntries.Add(SFXVolumeEntry);
            MenuEntries.Add(MusicVolumeEntry);
            MenuEntries.Add(PlayerColorEntry);
            MenuEntries.Add(HowtoPlayEntry);
            MenuEntries.Add(TellaFriendEntry);
            // The delete entry is only listed when a save file exists. The first three entries
            // keep indices 0–2 either way, which the switch in HandleInput relies on.
            if (Campaign.FileExists(CentroidGame.deviceManager.Device))
                MenuEntries.Add(DeleteSaveDataEntry);
            MenuEntries.Add(back);
        }

        protected override void UpdateMenuEntryLocations()
        {
            // make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // start at Y = 330, each X value is generated per entry

            Vector2 position = new Vector2(0f, 330);

            // update each menu entry's location in turn
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                // each entry is to be centered horizontally
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2;

                // The squared offset slides entries in from up to 256 px left and out up to 512 px
                // right. For example, a transition position of 0.5 gives 0.25, a 64 px shift while
                // on.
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

            optionsBackground = ScreenManager.Game.Content.Load<Texture2D>(@"HUD//ScoreBackground");
            fade = ScreenManager.Game.Content.Load<Effect>(@"Effects//HUDfade");
            base.LoadContent();
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Rebuilt every frame: a 300×250 panel centered horizontally, whose top scales with
            // TransitionAlpha so it drops into place. For example, a 720-high viewport at alpha
            // 0.5 gives (360 - 80) × 0.5 = 140.
            backgroundRect = new Rectangle(ScreenManager.Game.GraphicsDevice.Viewport.Width / 2 - 150,
                (int)((ScreenManager.Game.GraphicsDevice.Viewport.Height / 2 - 80) * TransitionAlpha), 300, 250);

            // Refreshed every frame so the labels follow changes made in HandleInput or the
            // Selected handlers.
            SetMenuEntryText();

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        private void SetMenuEntryText()
        {
            // The arrows show which way the value can still move: only "<" at 100, only ">" at 0
            // or below, and both in between.
            if (soundlevel == 100)
                SFXVolumeEntry.Text = "SFX Volume: < " + soundlevel;
            else if (soundlevel < 100 && soundlevel > 0)
                SFXVolumeEntry.Text = "SFX Volume: < " + soundlevel + " >";
            else
                SFXVolumeEntry.Text = "SFX Volume: " + soundlevel + " >";

            if (musiclevel == 100)
                MusicVolumeEntry.Text = "Music Volume: < " + musiclevel;
            else if (musiclevel < 100 && musiclevel > 0)
                MusicVolumeEntry.Text = "Music Volume: < " + musiclevel + " >";
            else
                MusicVolumeEntry.Text = "Music Volume: " + musiclevel + " >";

            PlayerColorEntry.Text = "Player Color: < " + thePlayerColor + " >";
        }


        public override void HandleInput(InputState input)
        {
            // Left and right only do something while one of the first three entries is
            // highlighted.
            switch (selectedEntry)
            {
                //SFX Volume
                case 0:
                    if (input.IsMenuLeft(ControllingPlayer))
                    {
                        if (soundlevel > 0)
                        {
                            soundlevel -= 10f;
                            //Play the Menu Select Sound
                            CentroidGame.sfxAudio.PlaySound("menudown");
                        }
                    }
                    if (input.IsMenuRight(ControllingPlayer))
                    {
                        if (soundlevel < 100)
                        {
                            soundlevel += 10f;
                            //Play the Menu Select Sound
                            CentroidGame.sfxAudio.PlaySound("menuup");
                        }
                    }
                    
                    // The clamp and volume call run on every input pass while this entry is
                    // highlighted, not only after a change.
                    soundlevel = MathHelper.Clamp(soundlevel, 0, 100);
                    CentroidGame.sfxAudio.SetSoundLevel("SFX", soundlevel);
                    
                    
                    break;
                //Music Volume
                case 1:
                    if (input.IsMenuLeft(ControllingPlayer))
                    {
                        if (musiclevel > 0)
                        {
                            //Play the Menu Select Sound
                            CentroidGame.sfxAudio.PlaySound("menudown");
                            musiclevel -= 10f;
                            
                        }
                    }
                    if (input.IsMenuRight(ControllingPlayer))
                    {
                        if (musiclevel < 100)
                        {
                            musiclevel += 10f;
                            //Play the Menu Select Sound
                            CentroidGame.sfxAudio.PlaySound("menuup");
                        }
                    }
                    
                    musiclevel = MathHelper.Clamp(musiclevel, 0, 100);
                    CentroidGame.musicAudio.SetSoundLevel("Music", musiclevel);

                    
                    break;
                //Player Color
                case 2:
                    if (input.IsMenuLeft(ControllingPlayer))
                    {
                        //Play the Menu Select Sound
                        CentroidGame.sfxAudio.PlaySound("menudown");
                        thePlayerColor -= 1;

                    }
                    if (input.IsMenuRight(ControllingPlayer))
                    {
                        //Play the Menu Select Sound
                        CentroidGame.sfxAudio.PlaySound("menuup");
                        thePlayerColor += 1;
                    }
                    // Wraps both ways so the color choice cycles instead of leaving the enum's
                    // range.
                    if (thePlayerColor > PlayerColor.Turquoise)
                        thePlayerColor = PlayerColor.Blue;
                    if (thePlayerColor < PlayerColor.Blue)
                        thePlayerColor = PlayerColor.Turquoise;
                    
                    break;
            }
            // Runs last so the base menu still handles up, down, select and cancel.
            base.HandleInput(input);
        }

        #endregion

        #region Handle Input

        void SFXVolumeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Selecting a volume entry only lowers it, stopping at 0 instead of wrapping.
            soundlevel -= 10f;

            if (soundlevel <= 0)
                soundlevel = 0;

            CentroidGame.sfxAudio.SetSoundLevel("SFX", soundlevel);
        }

        void MusicVolumeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            musiclevel -= 10f;

            if (musiclevel <= 0)
                musiclevel = 0;

            CentroidGame.musicAudio.SetSoundLevel("Music", musiclevel);
        }

        void PlayerColorEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Selecting the color entry only steps forward, wrapping from Turquoise back to Blue.
            thePlayerColor += 1;
            if (thePlayerColor > PlayerColor.Turquoise)
                thePlayerColor = PlayerColor.Blue;
        }

        void HowtoPlayEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ControlScreen(), ControllingPlayer);
        }

        void TellaFriendEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            string messageToSend = "Check out this new game called Centroid. It's an epic 2D side-scrolling platformer/shooter and you chunk onslaughts of alien worms! It's available under the 'indie' section in the games marketplace and its only 80 Microsoft Points!";

            // Sends the message for the first signed-in gamer that matches the selecting player
            // and whose communication is not blocked. If the last gamer is reached without a
            // match, the sign-in prompt is shown instead.
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                // Which player would access this message?
                if (gamer.PlayerIndex == e.PlayerIndex &&
                    gamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
                {
                    Guide.ShowComposeMessage(e.PlayerIndex, messageToSend, gamer.GetFriends());
                    break;
                }

                // The sign-in prompt is shown when the last gamer is reached without a match, or
                // below when no gamers are signed in at all.
                if (gamer == SignedInGamer.SignedInGamers.Last())
                {
                    GamerNotSignedIn();
                }

            }
            // With nobody signed in the loop never runs, so the prompt is raised here.
            if (SignedInGamer.SignedInGamers.Count == 0)
                GamerNotSignedIn();

        }

        void DeleteSaveDataEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            deletebox = new MessageBoxScreen("Are you sure you want to delete all save game data?");

            deletebox.Accepted += DeleteDataAccepted;

            ScreenManager.AddScreen(deletebox, ControllingPlayer);

        }

        void DeleteDataAccepted(object sender, PlayerIndexEventArgs e)
        {
            StorageDevice device = CentroidGame.deviceManager.Device;

            // Blocks on the wait handle so the container is open before any file checks run.
            IAsyncResult result = device.BeginOpenContainer("Centroid", null, null);
            result.AsyncWaitHandle.WaitOne();

            string filename = "CampaignGameSave.sav";
            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();

            if (container.FileExists(filename))
                container.DeleteFile(filename);

            filename = "LevelScores.sav";
            if (container.FileExists(filename))
            {
                // The in-memory level scores are reset only when their file existed.
                Campaign.levelScores = new LevelScoreList();
                container.DeleteFile(filename);
            }

            filename = "HighScores.sav";
            if (container.FileExists(filename))
                container.DeleteFile(filename);

            container.Dispose();

            CentroidGame.musicAudio.StopSound();
            CentroidGame.sfxAudio.StopSound();

            // The title screen is loaded with no controlling player.
            LoadingScreen.Load(ScreenManager, true, null,
                                               new TitleScreen());
        }

        void GamerNotSignedIn()
        {
            // Kept in a field so the accept handler can close this same box.
            messagebox = new MessageBoxScreen("Player must be signed into an Xbox Live profile to send messages\nWould you like to sign into an Xbox Live profile?");
            messagebox.Accepted += SignInLiveProfileAccepted;

            ScreenManager.AddScreen(messagebox, ControllingPlayer);
        }

        void SignInLiveProfileAccepted(object sender, PlayerIndexEventArgs e)
        {
            messagebox.ExitScreen();
            // Opens the sign-in guide with one pane, not limited to online profiles.
            Guide.ShowSignIn(1, false);
        }
        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            fade.Parameters["titlescreen"].SetValue(true);
            fade.CurrentTechnique.Passes[0].Apply();
            // The black tint is scaled by TransitionAlpha, so the panel fades in and out with the
            // screen.
            ScreenManager.SpriteBatch.Draw(optionsBackground, backgroundRect, Color.Black * TransitionAlpha);

            ScreenManager.SpriteBatch.End();
            base.Draw(gameTime);
        }

        #endregion
    }
}
