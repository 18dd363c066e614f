/*
 * Base class for menu screens. It keeps the entries in display order, the index of the highlighted
 * entry, and the title. Input moves the highlight up or down with wrap-around, passes select to
 * the highlighted entry, and sends cancel to OnCancel, which exits by default. Update tells each
 * entry whether it is highlighted. Draw first recomputes entry positions through the overridable
 * UpdateMenuEntryLocations, then draws entries and title in one SpriteBatch pass.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Centroid
{
    abstract class MenuScreen : GameScreen
    {
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// This is an index into menuEntries. Up and down keep it between 0 and Count - 1 by
        /// wrapping.
        /// </summary>
        public int selectedEntry = 0;
        string menuTitle;

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #region Input Handling
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsMenuUp(ControllingPlayer))
            {
                CentroidGame.sfxAudio.PlaySound("menuup");
                // Moving up from 0 wraps to the last entry. With three entries, 0 becomes 2.
                selectedEntry--;
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }
            if (input.IsMenuDown(ControllingPlayer))
            {
                CentroidGame.sfxAudio.PlaySound("menudown");
                selectedEntry++;
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }
            // Select and cancel are exclusive within a frame, and select wins. Up and down are
            // checked separately, so pressing both in one frame leaves the index unchanged.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                CentroidGame.sfxAudio.PlaySound("select");
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                CentroidGame.sfxAudio.PlaySound("cancel");
                OnCancel(playerIndex);
            }
        }
        /// <summary>
        /// Subclasses can override this to react to an index instead of an entry's own handler.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }
        /// <summary>
        /// This overload has an event-handler signature, so an entry's Selected event can be wired
        /// straight to cancel.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }
        #endregion
        #region Update and Draw
        /// <summary>
        /// Stacks entries from y 175, each centered horizontally, advancing y by each entry's
        /// height. Squaring TransitionPosition eases the slide. During transition on, entries come
        /// in from up to 256 pixels left; otherwise they move up to 512 pixels right. At position
        /// 0.5, the offset is 0.25, which gives 64 or 128 pixels.
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            Vector2 position = new Vector2(0f, 175f);
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2;
                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;
                menuEntry.Position = position;
                position.Y += menuEntry.GetHeight(this);
            }
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only an active screen highlights an entry. When IsActive is false, every entry
                // draws as unselected.
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }
        public override void Draw(GameTime gameTime)
        {
            // Positions are rebuilt every Draw so they follow the current transition position.
            UpdateMenuEntryLocations();
            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            spriteBatch.Begin();
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntry.Draw(this, isSelected, gameTime);
            }
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            Vector2 titlePosition = new Vector2(graphics.Viewport.Width / 2, 80);
            // Half the measured size as origin centers the title on (width / 2, 80). The 1.25
            // scale then grows the title around that center, and the transition lifts it up to 100
            // pixels.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = Color.DarkGreen * TransitionAlpha;
            float titleScale = 1.25f;
            titlePosition.Y -= transitionOffset * 100;
            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                    titleOrigin, titleScale, SpriteEffects.None, 0);
            spriteBatch.End();
        }
        #endregion
    }
}
