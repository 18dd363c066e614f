/*
 * Runs one level, either the tutorial or the campaign according to bTutorial, as a screen in the
 * screen manager. Each Update copies the colour chosen in the options to the level's player. While
 * the screen is active, it also updates the level and the HUD, then checks for death, for reaching
 * the level's right edge, and for a defeated trapezoid boss, and on the first of these it pushes a
 * DeathScreen or EndLevel screen. HandleInput either opens the pause menu, with a one-second
 * guard, or forwards input to the level. Draw clears to a background colour, draws the level and
 * the HUD, and darkens the view during transitions or while the screen is covered. The static
 * fields input, hud, bTutorial and isActive expose this screen's state to other classes.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion




namespace Centroid
{
    #region gameplayscreen
    class GamePlayScreen : GameScreen
    {
        /// <summary>
        /// Darkening amount from 0 to 1. It moves by 1/32 per update, so about 32 updates take it
        /// from clear to full.
        /// </summary>
        private float pauseAlpha;
        /// <summary>
        /// Milliseconds since the screen started or since the last pause; a pause request is only
        /// accepted once this reaches 1000.
        /// </summary>
        private float fPauseTimer = 0;
        /// <summary>
        /// Milliseconds added up after the trapezoid boss is defeated; nothing in this class resets
        /// it.
        /// </summary>
        private float fWaitTimer = 0;

        /// <summary>
        /// Taken from ScreenManager.input in LoadContent, so it is null until then.
        /// </summary>
        static public InputState input;
        private SpriteBatch spriteBatch;

        static public HUD hud;

        /// <summary>
        /// Static, so each new GamePlayScreen overwrites it, and every reader sees the mode of the
        /// screen constructed most recently.
        /// </summary>
        public static bool bTutorial;
        /// <summary>
        /// Latch that lets each screen instance add only one DeathScreen or EndLevel. This holds
        /// even when several end conditions are true in the same update or stay true over later
        /// updates. Nothing here clears it.
        /// </summary>
        private bool bAddedScreen = false;

        /// <summary>
        /// Static copy of the base IsActive, refreshed on every Update.
        /// </summary>
        public static bool isActive;

        #region initalization and content loading+unloading
        public GamePlayScreen(bool tutorial)
        {
            bTutorial = tutorial;
            // Half a second to fade in and half a second to fade out; Draw turns TransitionAlpha
            // into the black fade.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The batch must exist before the tutorial level loads and before the first Draw,
            // which passes it to the level.
            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
            input = ScreenManager.input;
            
            hud = new HUD(ScreenManager.Game.Content, ScreenManager.GraphicsDevice);

            // Only tutorial mode loads its level here.
            if(bTutorial)
                Tutorial.instance.LoadTutorialLevel(ScreenManager.Game.Services);

            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            // Only the batch this screen made is disposed; the HUD is drawn with
            // ScreenManager.SpriteBatch, which this screen does not own.
            spriteBatch.Dispose();
            base.UnloadContent();
        }
        #endregion

       

        #region update and rendering

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            
            // TimeSpan.Milliseconds is the whole-millisecond part, so a 16.67 ms frame adds 16. At
            // 60 updates a second, the pause guard opens after about 63 updates.
            fPauseTimer += (float)gameTime.ElapsedGameTime.Milliseconds;
            
            // The screen keeps updating while covered, and pauseAlpha rises toward 1 so that Draw
            // can dim the view behind the covering screen.
            if(coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            // This runs on every update, even while the screen is covered, so a colour picked in
            // the options takes effect right away. Pink maps to HotPink, the Fushia value maps to
            // Color.Fuchsia, and any value not listed falls back to Blue.
            if (bTutorial)
            {
                // The level can be null, so the colour is only applied once a level exists.
                if (Tutorial.Level != null)
                {
                    switch (OptionsMenuScreen.thePlayerColor)
                    {
                        case PlayerColor.Blue:
                            OptionsMenuScreen.playerColor = Color.Blue;
                            Tutorial.Level.Player.SetColor(Color.Blue);
                            break;
                        case PlayerColor.Green:
                            OptionsMenuScreen.playerColor = Color.Green;
                            Tutorial.Level.Player.SetColor(Color.Green);
                            break;
                        case PlayerColor.Orange:
                            OptionsMenuScreen.playerColor = Color.Orange;
                            Tutorial.Level.Player.SetColor(Color.Orange);
                            break;
                        case PlayerColor.Purple:
                            OptionsMenuScreen.playerColor = Color.Purple;
                            Tutorial.Level.Player.SetColor(Color.Purple);
                            break;
                        case PlayerColor.Red:
                            OptionsMenuScreen.playerColor = Color.Red;
                            Tutorial.Level.Player.SetColor(Color.Red);
                            break;
                        case PlayerColor.Yellow:
                            OptionsMenuScreen.playerColor = Color.Yellow;
                            Tutorial.Level.Player.SetColor(Color.Yellow);
                            break;
                        case PlayerColor.Cyan:
                            OptionsMenuScreen.playerColor = Color.Cyan;
                            Tutorial.Level.Player.SetColor(Color.Cyan);
                            break;
                        case PlayerColor.Fushia:
                            OptionsMenuScreen.playerColor = Color.Fuchsia;
                            Tutorial.Level.Player.SetColor(Color.Fuchsia);
                            break;
                        case PlayerColor.Pink:
                            OptionsMenuScreen.playerColor = Color.HotPink;
                            Tutorial.Level.Player.SetColor(Color.HotPink);
                            break;
                        case PlayerColor.Silver:
                            OptionsMenuScreen.playerColor = Color.Silver;
                            Tutorial.Level.Player.SetColor(Color.Silver);
                            break;
                        case PlayerColor.Turquoise:
                            OptionsMenuScreen.playerColor = Color.Turquoise;
                            Tutorial.Level.Player.SetColor(Color.Turquoise);
                            break;
                        default:
                            OptionsMenuScreen.playerColor = Color.Blue;
                            Tutorial.Level.Player.SetColor(Color.Blue);
                            break;
                    }
                }
                
            }
            else
            {
                // Same mapping as the tutorial branch, applied to the campaign level's player.
                if (Campaign.Level != null)
                {
                    switch (OptionsMenuScreen.thePlayerColor)
                    {
                        case PlayerColor.Blue:
                            OptionsMenuScreen.playerColor = Color.Blue;
                            Campaign.Level.Player.SetColor(Color.Blue);
                            break;
                        case PlayerColor.Green:
                            OptionsMenuScreen.playerColor = Color.Green;
                            Campaign.Level.Player.SetColor(Color.Green);
                            break;
                        case PlayerColor.Orange:
                            OptionsMenuScreen.playerColor = Color.Orange;
                            Campaign.Level.Player.SetColor(Color.Orange);
                            break;
                        case PlayerColor.Purple:
                            OptionsMenuScreen.playerColor = Color.Purple;
                            Campaign.Level.Player.SetColor(Color.Purple);
                            break;
                        case PlayerColor.Red:
                            OptionsMenuScreen.playerColor = Color.Red;
                            Campaign.Level.Player.SetColor(Color.Red);
                            break;
                        case PlayerColor.Yellow:
                            OptionsMenuScreen.playerColor = Color.Yellow;
                            Campaign.Level.Player.SetColor(Color.Yellow);
                            break;
                        case PlayerColor.Cyan:
                            OptionsMenuScreen.playerColor = Color.Cyan;
                            Campaign.Level.Player.SetColor(Color.Cyan);
                            break;
                        case PlayerColor.Fushia:
                            OptionsMenuScreen.playerColor = Color.Fuchsia;
                            Campaign.Level.Player.SetColor(Color.Fuchsia);
                            break;
                        case PlayerColor.Pink:
                            OptionsMenuScreen.playerColor = Color.HotPink;
                            Campaign.Level.Player.SetColor(Color.HotPink);
                            break;
                        case PlayerColor.Silver:
                            OptionsMenuScreen.playerColor = Color.Silver;
                            Campaign.Level.Player.SetColor(Color.Silver);
                            break;
                        case PlayerColor.Turquoise:
                            OptionsMenuScreen.playerColor = Color.Turquoise;
                            Campaign.Level.Player.SetColor(Color.Turquoise);
                            break;
                        default:
                            OptionsMenuScreen.playerColor = Color.Blue;
                            Campaign.Level.Player.SetColor(Color.Blue);
                            break;
                    }
                }
            }

            // Level updates and end checks run only while this screen is active; a covering pause
            // or death screen freezes the level.
            if (IsActive)
            {
                hud.bActive = true;
                isActive = true;
               
                if (bTutorial)
                {
                    Tutorial.instance.Update(gameTime, ScreenManager.Game.Services);
                    hud.Update(gameTime, Tutorial.Level, Tutorial.Level.Player);

                    // A player at zero health only triggers the death screen once grounded, so the
                    // fall finishes before the screen appears.
                    if ((Tutorial.Level.Player.Health == 0) && (Tutorial.Level.Player.Grounded))
                    {
                        if (!bAddedScreen)
                        {
                            bAddedScreen = true;
                            CentroidGame.musicAudio.StopSound();
                            ScreenManager.AddScreen(new DeathScreen(),
                                                    ControllingPlayer);
                        }
                    }

                    // Falling below the level bottom counts as death. The level height is
                    // counted in tiles, so the bottom is Tile.Height × Height.
                    if (Tutorial.Level.Player.Position.Y > Tutorial.Level.Height * Tile.Height)
                    {
                        // The death sound is played here only when health is still above zero. A
                        // player who has already died is left alone, while one who is alive but
                        // has fallen out gets the sound.
                        if (!bAddedScreen)
                        {
                            bAddedScreen = true;
                            if (Tutorial.Level.Player.Health > 0)
                                CentroidGame.sfxAudio.PlaySound("playerdeath");
                            CentroidGame.musicAudio.StopSound();
                            ScreenManager.AddScreen(new DeathScreen(),
                                                    ControllingPlayer);
                        }
                    }

                    // Precedence makes this (Width × Tile.Width) − 32. For example, with 100 tiles
                    // of 40 pixels, the level ends once X passes 3968. The player must also still
                    // be alive.
                    if ((Tutorial.Level.Player.Position.X > Tutorial.Level.Width * Tile.Width-32) && (Tutorial.Level.Player.Alive))
                    {
                        if (!bAddedScreen)
                        {
                            bAddedScreen = true;
                            CentroidGame.musicAudio.StopSound();
                            CentroidGame.sfxAudio.StopSound();
                            ScreenManager.AddScreen(new EndLevel(),
                                                    ControllingPlayer);
                        }
                    }
                }
                else
                {
                    // Unlike the tutorial branch, the campaign branch also updates both audio
                    // managers on each update.
                    Campaign.instance.Update(gameTime, ScreenManager.Game.Services);
                    hud.Update(gameTime, Campaign.Level, Campaign.Level.Player);
                    CentroidGame.musicAudio.Update();
                    CentroidGame.sfxAudio.Update();
                    

                    if ((Campaign.Level.Player.Health == 0) && (Campaign.Level.Player.Grounded))
                    {
                        if (!bAddedScreen)
                        {
                            bAddedScreen = true;
                            CentroidGame.musicAudio.StopSound();
                            // Dying resets the campaign's weapon index to 0.
                            Campaign.data._weaponIndex = 0;
                            ScreenManager.AddScreen(new DeathScreen(),
                                                    ControllingPlayer);
                        }
                    }

                    if (Campaign.Level.Player.Position.Y > Campaign.Level.Height * Tile.Height)
                    {
                        if (!bAddedScreen)
                        {
                            bAddedScreen = true;
                            if (Campaign.Level.Player.Health > 0)
                                CentroidGame.sfxAudio.PlaySound("playerdeath");
                            CentroidGame.musicAudio.StopSound();
                            // Falling out of the level also resets the weapon index, just as death
                            // by health does.
                            Campaign.data._weaponIndex = 0;
                            ScreenManager.AddScreen(new DeathScreen(),
                                                    ControllingPlayer);
                        }
                    }

                    if ((Campaign.Level.Player.Position.X > Campaign.Level.Width * Tile.Width-32) && (Campaign.Level.Player.Alive))
                    {
                        if (!bAddedScreen)
                        {
                            bAddedScreen = true;
                            CentroidGame.musicAudio.StopSound();
                            CentroidGame.sfxAudio.StopSound();
                            ScreenManager.AddScreen(new EndLevel(),
                                                    ControllingPlayer);
                        }
                    }

                    // A level with a trapezoid boss also ends after the boss is defeated.
                    if (Campaign.Level.trapezoid != null)
                    {
                        if (Campaign.Level.trapezoid.Defeated())
                        {
                            fWaitTimer += (float)gameTime.ElapsedGameTime.Milliseconds;

                            // About two seconds after the defeat, EndLevel is pushed; at roughly
                            // 16 ms per update that is about 125 updates.
                            if (fWaitTimer >= 2000)
                            {
                                if (!bAddedScreen)
                                {
                                    bAddedScreen = true;
                                    CentroidGame.musicAudio.StopSound();
                                    CentroidGame.sfxAudio.StopSound();
                                    ScreenManager.AddScreen(new EndLevel(),
                                                            ControllingPlayer);
                                }
                            }
                            
                        }
                    }
                }
            }
            else
            {
                // While inactive, the HUD and the static isActive flag are told so, and the level
                // is not updated.
                hud.bActive = false;
                isActive = false;
            }

            // False is passed as coveredByOtherScreen, so the base transition logic treats this
            // screen as uncovered. The dimming while covered comes from pauseAlpha in Draw.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;

            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[playerIndex];

            // While fPauseTimer is below 1000, a pause request does nothing. Because of the else,
            // gameplay input is not forwarded on that update either.
            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                if(fPauseTimer >= 1000)
                {
                    fPauseTimer = 0;
                    // Music is paused rather than stopped, so it can carry on from the same place.
                    CentroidGame.musicAudio.PauseSound();
                    ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                }
            }

            else
            {
                // Input goes to whichever level is running, along with that level's player and the
                // controlling player.
                if (bTutorial)
                    Tutorial.instance.HandleInput(input, Tutorial.Level.Player, ControllingPlayer);
                else
                    Campaign.instance.HandleInput(input, Campaign.Level.Player, ControllingPlayer);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Color color = Color.SkyBlue;

            // The darker background depends on Campaign.LevelCount even in tutorial mode.
            if (Campaign.LevelCount >= 10)
                color = Color.SteelBlue;

            ScreenManager.GraphicsDevice.Clear(color);

            if(bTutorial)
                Tutorial.instance.Draw(gameTime, spriteBatch);
            else
                Campaign.instance.Draw(gameTime,spriteBatch);

            // The HUD is left out while the screen is inactive, for example under the pause menu.
            if(IsActive)
                hud.Draw(gameTime, ScreenManager.SpriteBatch);

            
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // For example, fully transitioned on (TransitionAlpha 1) with pauseAlpha 1 gives
                // Lerp(0, 1, 0.5) = 0.5, half dark. With pauseAlpha 0 during a fade, the alpha is
                // simply 1 − TransitionAlpha.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }
        #endregion
       
        
    }
    #endregion
}
