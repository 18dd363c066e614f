/*
 * Keeps the screens in a list whose last entry is the top, along with one InputState that all
 * screens share and that is refreshed at the start of each Update. Content loading depends on
 * timing: screens added before initialization are loaded by LoadContent, and later ones are loaded
 * by AddScreen. RemoveScreen unloads a screen only after initialization. A screen may call
 * RemoveScreen during its own Update, when its exit transition ends. SpriteBatch, Font and
 * FadeBackBufferToBlack are drawing helpers shared by the screens.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    /// <summary>
    /// Owns the screen stack: updates the screens top down, gives input to the topmost one that
    /// is coming on or shown, and draws them bottom up.
    /// </summary>
    class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// List order is draw order: index 0 is the bottom and the last entry is the top.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Reused every frame; RemoveScreen also takes screens out of it, so a screen removed
        /// mid-update is not updated later in that frame.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        public InputState input = new InputState();
        Texture2D blankTexture;
        /// <summary>
        /// Set after base.Initialize, which in XNA calls LoadContent, so it gates loading in
        /// AddScreen and RemoveScreen.
        /// </summary>
        bool isInitialized;

        public SpriteBatch SpriteBatch { get; private set; }
        public SpriteFont Font { get; private set; }

        public ScreenManager(Game game) : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("menufont");
            // A 1x1 white pixel that FadeBackBufferToBlack stretches over the viewport and tints.
            blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            blankTexture.SetData(new[] { Color.White });
            // Screens added before the device existed load now.
            foreach (GameScreen screen in screens)
                screen.LoadContent();
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
                screen.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();

            // A copy, so screens may add or remove screens while being updated.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);
            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                // Taking from the end visits the top screen first.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Example: with [game, pause popup], the popup takes the input and sets
                // otherScreenHasFocus. Because it is a popup, covered stays false, so the game
                // screen stays shown but gets no input.
                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            for (int i = 0; i < screens.Count; i++)
                if (screens[i].ScreenState != ScreenState.Hidden)
                    screens[i].Draw(gameTime);
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Cleared so that a screen re-added after exiting is not removed again straight away.
            screen.IsExiting = false;
            if (isInitialized)
                screen.LoadContent();
            screens.Add(screen);
        }

        /// <summary>
        /// Removes at once, without a transition; ExitScreen is the gradual way.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
                screen.UnloadContent();
            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Darkens everything drawn so far; alpha 0 leaves it, 1 makes it black.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;
            SpriteBatch.Begin();
            // Color.Black * alpha scales all channels, so alpha 0.5 draws half-transparent black.
            SpriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.Black * alpha);
            SpriteBatch.End();
        }
    }
}
