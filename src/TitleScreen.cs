/****************************************************************
 * File: TitleScreen.cs
 * Version: 1.0
 * Description: Centroids jump and fall each frame.  Loads folders
 *              with textures to display the title.  Uses shader
 *              to create background effects.  Draws Centroids,
 *              animations, and backgrounds.
 *              Draws the Centroids and animation each frame.
 ***************************************************************/
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
namespace Centroid
{
    /// <summary>
    /// An intermediate screen that appears when the game starts, prompting players to connect thier controllers
    /// </summary>
    class TitleScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// Background texture drawn behind the logo
        /// </summary>
        Texture2D logoBackground;
        
        /// <summary>
        /// Centroid Logo Texture
        /// </summary>
        Texture2D centroidLogo;

        /// <summary>
        /// Animated asteroid falling down when the game starts
        /// </summary>
        AnimatedSprite asteroid;

        /// <summary>
        /// First Set Of Particles From Asteroid
        /// </summary>
        ParticleEmitter asteroidTail;

        /// <summary>
        /// Second Set Of Particles From Asteroid
        /// </summary>
        ParticleEmitter asteroidTail2;

        /// <summary>
        /// Effect used for title screen
        /// </summary>
        Effect fade;

        /// <summary>
        /// Effect used for lighting
        /// </summary>
        Effect lighting;
        
        /// <summary>
        /// Position where the asteroid is on the screen
        /// </summary>
        Vector2 asteroidPos;

        /// <summary>
        /// Position where the asteroid is trying to get to
        /// </summary>
        Vector2 asteroidTargetPos;

        /// <summary>
        /// Position on screen to draw Centroid Logo
        /// </summary>
        Vector2 logoPosition;

        /// <summary>
        /// Text to be displayed
        /// </summary>
        string logoText;

        /// <summary>
        /// Wanted text font
        /// </summary>
        SpriteFont font;
        
        /// <summary>
        /// Every frame adds elapsed time to determine 
        /// whether to activate certain game events
        /// </summary>
        public static TimeSpan transitionTimer;

        /// <summary>
        /// Random number generator
        /// </summary>
        private Random random;
        
        /// <summary>
        /// Centroids on the screen
        /// </summary>
        private Centroid[] centroids;

        /// <summary>
        /// Array of backgrounds
        /// </summary>
        Layer[] layers;

        /// <summary>
        /// Array of tiles
        /// </summary>
        Tile[, ] tiles;

        /// <summary>
        /// Number of tiles
        /// </summary>
        int numTiles;

        /// <summary>
        /// Position on screen of the ground
        /// </summary>
        float groundLevel;

        /// <summary>
        /// Scrolling speed of background
        /// </summary>
        float layerScroll;

        /// <summary>
        /// Message box used for the sign in prompts
        /// </summary>
        MessageBoxScreen messagebox;

        /// <summary>
        /// Bool to determine whether the sound for asteroid 
        /// has been played
        /// </summary>
        bool bPlayedSound = false;

        /// <summary>
        /// Bool to determine whether background music 
        /// has been played or not
        /// </summary>
        bool bPlayedMusic = false;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public TitleScreen()
        {
            // Fixed at five creatures; the loops in LoadContent, Update and Draw use
            // centroids.Length.
            centroids = new Centroid[5];
            // The timer is static, so it is cleared every time a new title screen is built and
            // shared by every instance.
            transitionTimer = TimeSpan.Zero;

            // These 1.5 s also gate input, because HandleInput compares the timer with
            // TransitionOnTime.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(1.5);
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Load Content
        /// </summary>
        public override void LoadContent()
        {
            logoBackground = this.ScreenManager.Game.Content.Load<Texture2D>(@"HUD//ScoreBackground");

            lighting = this.ScreenManager.Game.Content.Load<Effect>(@"Effects//woodslighting");

            asteroidTail = new ParticleEmitter(Vector2.Zero, this.ScreenManager.Game.Content.Load<Texture2D>(@"Particles//explosion"));

            asteroidTail2 = new ParticleEmitter(Vector2.Zero, this.ScreenManager.Game.Content.Load<Texture2D>(@"Particles//missiletrail"));
            
            // 100 particles per trail; EmitRound revives at most one particle per call, so the
            // pool limits how long the trail can get.
            asteroidTail.AddTexturedParticles(100);
            asteroidTail2.AddTexturedParticles(100);

            fade = this.ScreenManager.Game.Content.Load<Effect>(@"Effects//HUDfade");
            layers = new Layer[3];
            // All three layers are rebuilt on each of the three passes; the result is the same as
            // one pass.
            for (int i = 0; i < 3; i++)
            {   
                // The third argument is the scroll factor; the back layer moves slowest (0.2) and
                // the front layer fastest (0.8) for parallax.
                layers[0] = new Layer(ScreenManager.Game.Content, 1,
                    @"Backgrounds/woodsbackground_2", 0.2f);

                layers[1] = new Layer(ScreenManager.Game.Content, 1,
                    @"Backgrounds/woodsbackground_1", 0.5f);
                layers[2] = new Layer(ScreenManager.Game.Content, 1,
                    @"Backgrounds/woodsbackground_0", 0.8f);
            }

            asteroid = new AnimatedSprite(this.ScreenManager.Game.Content.Load<Texture2D>(@"Backgrounds//meteorite"), 0, 0, 201, 192, 1);
            // Rotation is about the centre of the 201x192 frame, not its corner.
            asteroid.Origin = new Vector2(asteroid.FrameWidth / 2, asteroid.FrameHeight / 2);

            asteroidTargetPos = new Vector2(1000, 500);
            font = this.ScreenManager.Game.Content.Load<SpriteFont>(@"HUD//buttontext");
            logoText = "Press " + '-' + " Start";

            // Two screen widths of 64-pixel tiles, so the row still covers the screen while it
            // slides left; a 1280-wide viewport gives 40 columns.
            numTiles = (ScreenManager.Game.GraphicsDevice.Viewport.Width * 2) / Tile.Width;
            // On a 720-high viewport, 720 * 0.9 - 64 = 584.
            groundLevel = ScreenManager.Game.GraphicsDevice.Viewport.Height * .9f - 64;

            tiles = new Tile[numTiles, 2];
            for (int i = 0; i < numTiles; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    if (j == 0)
                    {
                        tiles[i, j] = new Tile(new AnimatedSprite(this.ScreenManager.Game.Content.Load<Texture2D>(@"Tiles//Woods//BlockTop"), 0, 0, Tile.Width, Tile.Height, 1), TileCollision.Passable);
                    }
                    else
                        tiles[i, j] = new Tile(new AnimatedSprite(this.ScreenManager.Game.Content.Load<Texture2D>(@"Tiles//Woods//BlockCenter"), 0, 0 , Tile.Width, Tile.Height, 1), TileCollision.Passable);

                    // Row 0 is the top block at groundLevel + 48 and row 1 the centre block at
                    // groundLevel + 96.
                    tiles[i, j].position = new Vector2(i * Tile.Width, groundLevel + (j + 1) * Tile.Height);
                }
                
            }
            random = new Random();
            for (int i = 0; i < centroids.Length; i++)
            {
                // Each creature starts 100 px past the right edge at a random height and crawls
                // left at a random speed between -0.3 and -0.1.
                centroids[i] = new Centroid(this.ScreenManager.Game.Content,
                    new Vector2(this.ScreenManager.Game.GraphicsDevice.Viewport.Width + 100,
                        ScreenManager.Game.GraphicsDevice.Viewport.Height * (float)(random.NextDouble())),
                            MathHelper.Lerp(-.3f, -.1f, (float)random.NextDouble()), false, null);
                centroids[i].CurState = Enemy.State.Crawling;
                centroids[i].TheDirection = Enemy.Direction.Left;
            }
            centroidLogo = this.ScreenManager.Game.Content.Load<Texture2D>(@"Backgrounds//SplashScreenBackGround");
            // Centres the logo horizontally and puts its middle at one third of the screen height.
            logoPosition = new Vector2((ScreenManager.Game.GraphicsDevice.Viewport.Width / 2) - centroidLogo.Width / 2, ScreenManager.Game.GraphicsDevice.Viewport.Height / 3 - centroidLogo.Height / 2);
            // Keeps the time spent loading out of the first frame's ElapsedGameTime, which drives
            // particle speed and the transition timer.
            ScreenManager.Game.ResetElapsedTime();

            base.LoadContent();
        }


        /// <summary>
        /// Updates animations, particles, and positions for
        /// textures and animated sprites.
        /// </summary>
        /// <param name="gameTime">Time passed since last frame</param>
        /// <param name="otherScreenHasFocus">Passed on to the base screen</param>
        /// <param name="coveredByOtherScreen">unused</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // IsActive is required so the sound plays once the screen is active, not while it is
            // still loading behind another screen.
            if (!bPlayedSound && IsActive)
            {
                CentroidGame.sfxAudio.PlaySound("asteriodexplosion");
                bPlayedSound = true;
            }
            asteroid.Rotation += .01f;
            // When the gap to the target is larger than 0.1 px, the correction truncates to 0, so
            // the asteroid moves 10 px right and 5 px down each frame until it reaches the target.
            if (asteroidPos != asteroidTargetPos)
            {
                asteroidPos.X += 10 + (int)(1 / (asteroidTargetPos.X - asteroidPos.X) * 0.1f);
                asteroidPos.Y += 5 + (int)(1 / (asteroidTargetPos.Y - asteroidPos.Y) * .1f);
            }
            if (!IsExiting)
                layerScroll = 1150.0f * TransitionAlpha;
            
            // Trails are updated and emitted only while the asteroid's frame rectangle lies fully
            // inside the viewport.
            if (ScreenManager.Game.GraphicsDevice.Viewport.Bounds.Contains(new Rectangle(asteroid.X, asteroid.Y, asteroid.FrameWidth, asteroid.FrameHeight)))
            {
                
                asteroidTail.Update(gameTime, false);
                asteroidTail.EmitRound(gameTime, new Vector2((asteroidPos.X + 50), (asteroidPos.Y + 50)), 1, TimeSpan.FromMilliseconds(500), .4f);

                asteroidTail2.Update(gameTime, false);
                asteroidTail2.EmitRound(gameTime, new Vector2(asteroidPos.X, asteroidPos.Y + 40), .5f, TimeSpan.FromMilliseconds(800), .4f);
            }

            transitionTimer += gameTime.ElapsedGameTime;

            // Tiles slide 10 px per frame only during the transition, which gives the ground an
            // entry motion before it stops.
            if (TransitionAlpha != 1.0f)
            {
                for (int i = 0; i < numTiles; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        if(!IsExiting)
                        tiles[i, j].position.X -= 10;
                    }
                }
            }
            // Music starts when the 1.5 s fade-in ends, and the flag makes sure it starts only
            // once.
            if (transitionTimer >= TimeSpan.FromSeconds(1.5))
            {
                if(!bPlayedMusic)
                {
                    CentroidGame.musicAudio.PlaySound("titlemusic");
                    bPlayedMusic = true;
                }
            }
            //Centroids bounce across screen
            if (transitionTimer >= TimeSpan.FromSeconds(3))
            {
                for (int i = 0; i < centroids.Length; i++)
                {
                    // Jump is called on every frame; creatures still in the air are grounded only
                    // by the check below.
                    centroids[i].Jump(new Vector2(0, 60));
                    // Once a creature is fully off the left edge, it wraps to the right edge with
                    // a new random speed.
                    if (centroids[i].v2Position.X < -64)
                    {
                        centroids[i].Speed = MathHelper.Lerp(-.3f, -.1f, (float)random.NextDouble());
                        centroids[i].v2Position.X = this.ScreenManager.GraphicsDevice.Viewport.Width;
                    }
                    // Snaps the creature to the ground line and clears its fall speed, so it stops
                    // at the ground instead of passing through it.
                    if (centroids[i].v2Position.Y >= groundLevel)
                    {
                        centroids[i].v2Position.Y = groundLevel;
                        centroids[i].v2Velocity.Y = 0;
                        centroids[i].Grounded = true;
                    }
                    centroids[i].Update(gameTime);
                }
            }
            // coveredByOtherScreen is always passed as false, so the base update treats this
            // screen as uncovered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }
        #region Handle input
        /// <summary>
        /// Responds to user input. 
        /// Menu select opens the Main Menu and prompts for a storage device
        /// Cancel pops up an exit game message
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Look up any controller that has pressed a key or button
            PlayerIndex player;
            // Start is ignored until the fade-in time has passed on the shared timer.
            if (transitionTimer >= TransitionOnTime)
            {
                if (input.IsMenuSelect(ControllingPlayer, out player))
                {
                    // Add the main menu screen
                    this.ScreenManager.AddScreen(new MainMenuScreen(), player);
                    // A new device manager is created and added as a game component on every
                    // press, each with its own event handlers.
                    CentroidGame.deviceManager = new StorageDeviceManager(this.ScreenManager.Game, player);

                    CentroidGame.deviceManager.DeviceSelectorCanceled += new System.EventHandler<StorageDeviceEventArgs>(OnDeviceSelectorCancelled);

                    CentroidGame.deviceManager.DeviceDisconnected += new System.EventHandler<StorageDeviceEventArgs>(OnDeviceDisconnected);

                    this.ScreenManager.Game.Components.Add(CentroidGame.deviceManager);
                    CentroidGame.deviceManager.PlayerToPrompt = player;
                    // A device is requested only for a signed-in, non-guest profile on the
                    // pressing controller; otherwise a sign-in prompt is shown.
                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    {
                        if (gamer.PlayerIndex == player && !gamer.IsGuest)
                        {
                            CentroidGame.deviceManager.PromptForDevice();
                            break;
                        }
                        else if (gamer == Gamer.SignedInGamers.Last() || gamer.PlayerIndex == player)
                        {
                            GamerNotSignedIn(gamer.PlayerIndex == player ? gamer : null);
                            return;
                        }
                    }
                    if (Gamer.SignedInGamers.Count == 0)
                        GamerNotSignedIn(null);
                }
            }
            if (input.IsMenuCancel(ControllingPlayer, out player))
            {
                // Cancel is ignored for the first 3 s, matching when the prompt and the creatures
                // appear.
                if (transitionTimer > TimeSpan.FromSeconds(3))
                {
                    MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(
                        "Return to the Dashboard?");
                    confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

                    this.ScreenManager.AddScreen(confirmExitMessageBox, ControllingPlayer);
                }

            }
        }

        /// <summary>
        /// Confirmation Box to Exit Game
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Index mouse or keyboard</param>
        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        /// <summary>
        /// No Save Data box
        /// </summary>
        /// <param name="sender">Sender index</param>
        /// <param name="e">Index number of controller or mouse or keyboard</param>
        private void OnDeviceSelectorCancelled(object sender, StorageDeviceEventArgs e)
        {
            // The handler shows its own reselect box, so it sets None as the response given back
            // to the device manager.
            e.EventResponse = StorageDeviceSelectorEventResponse.None;
            MessageBoxScreen reselectBox = new MessageBoxScreen(
                "       No Storage Device Selected\n Reselect Device or Continue Without Saving?");
            reselectBox.Accepted += ConfirmReselectMessageBoxAccepted;
            ScreenManager.AddScreen(reselectBox, ControllingPlayer);
        }

        /// <summary>
        /// Disconnects device
        /// </summary>
        /// <param name="sender">Sender index</param>
        /// <param name="e">Index number of controller or mouse or keyboard</param>
        private void OnDeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            // A disconnected device gets the Force response from this handler.
            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
        }

        /// <summary>
        /// Reselect a Save Game Location or Continue Game
        /// </summary>
        /// <param name="sender">Sender index</param>
        /// <param name="e">Index number of controller or mouse or keyboard</param>
        private void ConfirmReselectMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            CentroidGame.deviceManager.PromptForDevice();
        }

        /// <summary>
        /// Gamer not signed in
        /// </summary>
        /// <param name="gamer">Gamer object</param>
        private void GamerNotSignedIn(SignedInGamer gamer)
        {
            if (gamer == null || !gamer.IsGuest)
            {
                messagebox = new MessageBoxScreen("Player must be signed in to a profile to save game\nWould you like to sign in?");
                messagebox.Accepted += new EventHandler<PlayerIndexEventArgs>(SignInProfileAccepted);
            }
            else
            {
                messagebox = new MessageBoxScreen("    Player cannot save game as a guest\nWould you like to sign in to a different profile?");
                messagebox.Accepted += new EventHandler<PlayerIndexEventArgs>(GuestSignInProfileAccepted);
            }

            ScreenManager.AddScreen(messagebox, ControllingPlayer);

        }

        /// <summary>
        /// Send to sign in screen
        /// </summary>
        /// <param name="sender">Sender index</param>
        /// <param name="e">Index number of controller or mouse or keyboard</param>
        private void SignInProfileAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Prompts for a device straight after opening the sign-in guide, without waiting for
            // sign-in to finish.
            Guide.ShowSignIn(1, false);
            CentroidGame.deviceManager.PromptForDevice();
            messagebox.ExitScreen();
        }

        /// <summary>
        /// Send to sign in screen
        /// </summary>
        /// <param name="sender">Sender index</param>
        /// <param name="e">Index number of controller or mouse or keyboard</param>
        private void GuestSignInProfileAccepted(object sender, PlayerIndexEventArgs e)
        {
            Guide.ShowSignIn(1, false);
            messagebox.ExitScreen();
        }
        #endregion

        #region Draws everything on screen
        /// <summary>
        /// Draws the Textures and Sprites on the screen
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {            
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // The trail and asteroid are drawn first, so the background layers drawn next cover
            // them wherever they are opaque.
            spriteBatch.Begin();
            
            //Draws asteroid undereath shader
            asteroidTail.Draw(spriteBatch);
            asteroidTail2.Draw(spriteBatch);
            asteroid.Draw(spriteBatch, asteroidPos);
           
            //End all sprites without shader
            spriteBatch.End();

            //Draw background with shader
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            for (int i = 0; i < layers.Length; i++)
            {
                lighting.CurrentTechnique.Passes[0].Apply();
                layers[i].Draw(spriteBatch, layerScroll);
            }
            spriteBatch.End();

            spriteBatch.Begin();

            //Draw ground tiles
            foreach (Tile t in tiles)
            {
                t.sprite.Draw(spriteBatch, t.position);
            }
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            
            //Draw Centroid logo
            fade.Parameters["titlescreen"].SetValue(true);
            fade.CurrentTechnique.Passes[0].Apply();
            // The panel and the logo slide down as TransitionAlpha rises, from y = 0 to their
            // final height; the panel also fades in, up to half-opacity black.
            spriteBatch.Draw(logoBackground, new Rectangle((int)logoPosition.X - 50, (int)(logoPosition.Y * TransitionAlpha - 20),
                centroidLogo.Width + 100, centroidLogo.Height + 150), Color.Black * (TransitionAlpha / 2));
            spriteBatch.End();

            spriteBatch.Begin();
            spriteBatch.Draw(centroidLogo, new Vector2(logoPosition.X, logoPosition.Y * TransitionAlpha), new Rectangle(0, 0, centroidLogo.Width, centroidLogo.Height), Color.White);
            // The prompt and creatures show only after 3 s, the same time that Cancel starts to
            // respond.
            if (transitionTimer >= TimeSpan.FromSeconds(3))
            {
                if (IsActive)
                {
                    //Draw Press Start text
                    spriteBatch.DrawString(font, logoText, new Vector2((ScreenManager.Game.GraphicsDevice.Viewport.Width / 2) - font.MeasureString(logoText).X / 2, logoPosition.Y + 250), Color.White);
                }
                //Draw Centroids
                for (int i = 0; i < centroids.Length; i++)
                {
                    centroids[i].Draw(spriteBatch);
                }
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }
        #endregion

        #endregion
    }
}
