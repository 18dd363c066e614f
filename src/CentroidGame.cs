/*
 * Sets up the game at 1280x720 with a screen manager, gamer services, a storage device manager and
 * separate music and sound-effect audio engines, the last three reachable through static fields,
 * and then opens on the title screen. Each frame it updates both audio engines and drives a
 * background flicker from the title screen's transition timer. Draw then clears to sky blue or
 * orange by that flag before the screens draw on top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Centroid
{
    public class CentroidGame : Microsoft.Xna.Framework.Game
    {
        public static GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        float fTimer;

        public static Audio sfxAudio;
        public static Audio musicAudio;
        public static StorageDeviceManager deviceManager;

        /// <summary>
        /// True clears the screen to sky blue, false to orange.
        /// </summary>
        public static bool bFlicker = true;

        static readonly string[] preloadAssets =
        {
            "gradient",
        };

        public CentroidGame()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);

            deviceManager = new StorageDeviceManager(this);

            screenManager = new ScreenManager(this);

            musicAudio = new Audio(this, "Centroid.xgs","Music.xwb","MusicBank.xsb");
            sfxAudio = new Audio(this, "Centroid.xgs", "SFX.xwb","SFXBank.xsb");
            

            const int screenWidth = 1280;
            const int screenHeight = 720;

            graphics.PreferredBackBufferWidth = screenWidth;
            graphics.PreferredBackBufferHeight = screenHeight;

            Components.Add(screenManager);
            Components.Add(new GamerServicesComponent(this));

            // Activate the first screens.
            screenManager.AddScreen(new TitleScreen(), null);
        }

        protected override void Update(GameTime gameTime)
        {
            sfxAudio.Update();
            musicAudio.Update();

            // Between 1.5 and 2 seconds into the title transition, the flag cycles on accumulated
            // milliseconds: orange after each reset, sky blue from 50, then orange again when the
            // timer resets at 100. After 2 seconds the check below holds it at sky blue.
            if (TitleScreen.transitionTimer > TimeSpan.FromSeconds(1.5))
            {
                // Before 1.5 seconds this timer does not advance.
                fTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (fTimer >= 50.0f)
                { 
                    bFlicker = true; 
                }
                if (fTimer >= 100.0f)
                {
                    bFlicker = false;
                    fTimer = 0; 
                }
            }
            if (TitleScreen.transitionTimer > TimeSpan.FromSeconds(2))
            {
                bFlicker = true;
            }


            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            Color screenClearColor = bFlicker ? Color.SkyBlue : Color.Orange;
            graphics.GraphicsDevice.Clear(screenClearColor);
            // Draw all screens on top of each other
            base.Draw(gameTime);

            
        }

    }
}
