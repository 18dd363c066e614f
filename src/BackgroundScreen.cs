#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Centroid {
    internal class BackgroundScreen : GameScreen {
        #region Fields

        ContentManager content;
        Texture2D backgroundTexture;
        string assetName;

        #endregion

        public BackgroundScreen(string AssetName) {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            assetName = AssetName;
        }

        public override void LoadContent() {

            // This screen has its own manager, so Unload frees only this screen's texture. The
            // null check reuses it if content is loaded again.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>(assetName);
        }

        public override void UnloadContent() {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            // Passing false means this screen never treats itself as covered, so it stays on
            // screen behind others.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime) {
            // Gets our spritebatch object and graphics device variables from the screen manager.
			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			Viewport viewPort = ScreenManager.GraphicsDevice.Viewport;

            // Covering our whole screen with the background image is easy enough using a rectangle the size of the viewport.
			Rectangle fullScreen = new Rectangle(0, 0, viewPort.Width, viewPort.Height);
            // We add transition alpha for screen transitions, where neccessary.
            spriteBatch.Begin();
            // The texture is stretched to the viewport whatever its own proportions.
            spriteBatch.Draw(backgroundTexture, fullScreen, Color.White * TransitionAlpha);
            spriteBatch.End();
        }
    }
}
