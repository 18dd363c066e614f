/*
 * Shows a single menu entry that steps through the unlocked levels with left and right, shows the
 * saved score for the current choice, and starts that level on select. levelIndex and
 * maxLevelIndex are read from Campaign.data. The label shows levelIndex + 2, so index -1 reads as
 * Level 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class LevelSelectScreen : MenuScreen
    {
        private int levelIndex;
        private int maxLevelIndex;
        MenuEntry levelIndexEntry = new MenuEntry("");

        public LevelSelectScreen()
            : base("Level Select")
        {
        }

        public override void LoadContent()
        {
            // Both values are clamped to -1..28, which the label shows as levels 1 to 30.
            levelIndex = MathHelper.Clamp(Campaign.data._levelIndex,-1, 28);
            maxLevelIndex = MathHelper.Clamp(Campaign.data._maxlevelIndex, -1, 28);

            
            levelIndexEntry.Selected += levelIndexEntrySelected;
            MenuEntries.Add(levelIndexEntry);

            SetText();
            base.LoadContent();
        }

        void SetText()
        {
            // The arrows mark which ways HandleInput will move. With maxLevelIndex 3: index 1
            // shows "< Level 3 >", index -1 shows "Level 1 >" and index 3 shows "< Level 5". When
            // maxLevelIndex is -1, no arrows are shown.
            if (maxLevelIndex == -1)
                levelIndexEntry.Text = "Level " + (levelIndex + 2);
            else
            {
                if (levelIndex > -1 && levelIndex < maxLevelIndex)
                    levelIndexEntry.Text = "< Level " + (levelIndex + 2) + " >";
                else
                {
                    if (levelIndex == -1)
                        levelIndexEntry.Text = "Level " + (levelIndex + 2) + " >";
                    else
                        levelIndexEntry.Text = "< Level " + (levelIndex + 2);
                }
            }
        }

        void levelIndexEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            CentroidGame.musicAudio.StopSound();
            // The gameplay and banner screens go through the loading screen first; LoadLevel is
            // then given the chosen levelIndex.
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GamePlayScreen(false), new LevelBannerScreen());
            LoadingScreen.LoadLevel(ScreenManager, e.PlayerIndex, levelIndex);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuLeft(ControllingPlayer))
            {
                // Moving left stops at -1, the first level. Moving right stops at maxLevelIndex.
                if (levelIndex >= 0)
                {
                    levelIndex--;
                    SetText();
                    CentroidGame.sfxAudio.PlaySound("menudown");
                }
            }
            if (input.IsMenuRight(ControllingPlayer))
            {
                if (levelIndex < maxLevelIndex)
                {
                    levelIndex++;
                    SetText();
                    CentroidGame.sfxAudio.PlaySound("menuup");
                }
            }

            // Select takes priority: cancel is only checked in a frame where select was not
            // pressed.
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

        public override void Draw(GameTime gameTime)
        {
            
            base.Draw(gameTime);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // The score text is for the level currently shown. It is drawn after the base menu,
            // 140 pixels left of the screen center at half the screen height.
            string text = Campaign.levelScores.ShowScore(levelIndex);
            Vector2 position = new Vector2(viewport.Width / 2 - 140, viewport.Height / 2);

            spriteBatch.Begin();
            spriteBatch.DrawString(ScreenManager.Font, text, position, Color.White);
            spriteBatch.End();
        }
    }
}
