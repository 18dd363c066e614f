/*
 * Draws the in-game heads-up display: a health panel at the top left, a centred score-and-clock
 * panel and a weapon panel at the top right. Update copies score, health and weapon state from the
 * level and player, advances the clock while bActive is set, and keeps the bullet icon list at
 * least as long as the clip. Draw then renders the panels through the fade effect and overlays the
 * health bar, numbers and one icon per round. Draw indexes the icon list up to the clip count, so
 * it relies on Update having run since the clip last grew. AddHUDBullets fills the icon list for a
 * weapon.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Centroid
{
    class HUD
    {
        #region Variables
        Effect fade;

        Texture2D t2dHealthBackGround;
        Texture2D t2dWeaponBackGround;
        Texture2D t2dScoreBackGround;

        /// <summary>
        /// Play time shown as mm:ss; it only advances in Update while bActive is true.
        /// </summary>
        public TimeSpan time;

        /// <summary>
        /// Icons for the rounds in the clip; Draw reads entries 0 to iBulletsInClip - 1, so Update
        /// keeps the list at least that long.
        /// </summary>
        List<AnimatedSprite> lBulletsInClip;
        HealthBar healthBar;
        SpriteFont font;

        int iHealth;
        int iScore;
        int iBulletsInClip;
        int iTotalBullets;


        Vector2 weaponBarPosition;
        Vector2 healthBarPosition;
        Vector2 scoreBarPosition;
        Viewport viewport;
        bool bWeaponBar;
        public bool bActive;

        /// <summary>
        /// Horizontal gap between bullet icons and the drop to the second row; Update sets it to 20
        /// for icons wider than 5 pixels, otherwise 15.
        /// </summary>
        float fSpacing = 15f;

        /// <summary>
        /// Fraction of the viewport kept clear at the edges; on a 1280 by 720 viewport the health
        /// panel sits at (38.4, 21.6).
        /// </summary>
        public float visibleViewMargin = 0.03f;
        string weaponName;
        #endregion

        #region Initialize Level HUD
        public HUD(ContentManager content, GraphicsDevice graphics)
        {
            viewport = graphics.Viewport;
            healthBar = new HealthBar(content, new Rectangle(0, 0, 202, 18), 100);

            iBulletsInClip = 0;
            iTotalBullets = 0;

            lBulletsInClip = new List<AnimatedSprite>();
            fade = content.Load<Effect>("Effects//HUDfade");
            font = content.Load<SpriteFont>("HUD//Health");
            t2dHealthBackGround = content.Load<Texture2D>("HUD//HealthBackground");
            t2dWeaponBackGround = content.Load<Texture2D>("HUD//WeaponBackground");
            t2dScoreBackGround = content.Load<Texture2D>("HUD//ScoreBackground");

            weaponName = "";

            // The score panel is centred horizontally and the weapon panel is right-aligned inside
            // the margin; Update recomputes all three positions each frame with the same formulas.
            scoreBarPosition = new Vector2(
                    viewport.Width / 2 - t2dScoreBackGround.Width/2,
                    viewport.Height * visibleViewMargin);
            
            weaponBarPosition = new Vector2(
                viewport.Width * (1f - visibleViewMargin) - t2dWeaponBackGround.Width,
                viewport.Height * visibleViewMargin);
            healthBarPosition = new Vector2(
                viewport.Width * visibleViewMargin,
                viewport.Height * visibleViewMargin);

            bActive = true;
        }
        #endregion

        #region Update and Draw
        public void Update(GameTime gameTime, Level level, Player player)
        {
            if (bActive) time += gameTime.ElapsedGameTime;

            scoreBarPosition = new Vector2(
                    viewport.Width / 2 - t2dScoreBackGround.Width/2,
                    viewport.Height * visibleViewMargin);
            weaponBarPosition = new Vector2(
                viewport.Width * (1f - visibleViewMargin) - t2dWeaponBackGround.Width,
                viewport.Height * visibleViewMargin);
            healthBarPosition = new Vector2(
                viewport.Width * visibleViewMargin,
                viewport.Height * visibleViewMargin);

            iScore = level.Score;
            iHealth = player.Health;

            healthBar.Update(gameTime, player.Health);

            // Update bullets in clip
            if (player.CurWeapon != null)
            {
                bWeaponBar = player.ActiveWeapon;
                iBulletsInClip = player.CurWeapon.iBulletsInClip;
                iTotalBullets = player.CurWeapon.iTotalBullets;

                // Remove HUD bullets if the clip reloads
                if (lBulletsInClip.Count > iBulletsInClip)
                    lBulletsInClip.RemoveAt(iBulletsInClip);
                // Icons are appended only up to one per round in the clip, which Draw reads.
                for (int i = lBulletsInClip.Count; i < iBulletsInClip; ++i)
                    lBulletsInClip.Add(player.CurWeapon.HUDBullet);
                weaponName = player.CurWeapon.Name;
                if (player.CurWeapon.HUDBullet.FrameWidth > 5) fSpacing = 20f;
                else fSpacing = 15f;
            }
            else
                bWeaponBar = false;
        }

        public void Draw(GameTime gameTime, SpriteBatch sb)
        {
            Color c = OptionsMenuScreen.playerColor;
            // Panels use the player's colour at alpha 220; f picks black text over the light
            // colours listed and white text otherwise.
            c.A = 220;
            Color f;
            // Check if default and icons have a black back
            if (OptionsMenuScreen.playerColor == Color.Silver ||
                OptionsMenuScreen.playerColor == Color.Yellow ||
                OptionsMenuScreen.playerColor == Color.Cyan ||
                OptionsMenuScreen.playerColor == Color.Orange ||
                OptionsMenuScreen.playerColor == Color.Turquoise)
                f = Color.Black;
            else
                f = Color.White;
            sb.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // The effect pass must be applied after Begin, in an immediate batch, so it affects
            // this batch of panels.
            fade.Parameters["titlescreen"].SetValue(false);
            fade.CurrentTechnique.Passes[0].Apply();

            sb.Draw(t2dHealthBackGround,
                new Rectangle(
                    (int)healthBarPosition.X,
                    (int)healthBarPosition.Y,
                    t2dHealthBackGround.Width,
                    t2dHealthBackGround.Height),
                c);

            sb.Draw(t2dScoreBackGround,
                new Rectangle(
                    (int)scoreBarPosition.X,
                    (int)scoreBarPosition.Y,
                    t2dScoreBackGround.Width,
                    t2dScoreBackGround.Height),
                c);

            sb.Draw(t2dWeaponBackGround,
                new Rectangle(
                    (int)weaponBarPosition.X,
                    (int)weaponBarPosition.Y,
                    t2dWeaponBackGround.Width,
                    t2dWeaponBackGround.Height),
                c);
            sb.End();
            // A second batch, begun without an effect, draws the health bar and text over the
            // panels.
            sb.Begin();

            healthBar.cColor.A = 200;
            healthBar.Draw(sb, new Vector2(healthBarPosition.X + 58, healthBarPosition.Y + 52));

            // {0, -3} left-aligns the health in three characters, so 5 and 100 start at the same
            // x.
            sb.DrawString(font, string.Format("{0, -3}", iHealth.ToString()),
                new Vector2(healthBarPosition.X + 10, healthBarPosition.Y + 46), f);

            sb.DrawString(font, iScore.ToString(),
                new Vector2(scoreBarPosition.X + 166, scoreBarPosition.Y + 40), f);

            // Only the Minutes and Seconds components are shown, so hours drop out: 1 hour 2
            // minutes reads 02:00.
            sb.DrawString(font, time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00"),
                new Vector2(scoreBarPosition.X + 80, scoreBarPosition.Y + 40), f);

            if (bWeaponBar)
            {
                // {0, -6}{1, 13} left-aligns "clip|total" in six characters and right-aligns the
                // weapon name in thirteen.
                sb.DrawString(font, string.Format("{0, -6}{1, 13}", iBulletsInClip + "|" + iTotalBullets, weaponName),
                    new Vector2(weaponBarPosition.X + 24, weaponBarPosition.Y + 32), f);
                
                // Rounds 0 to 15 go on the top row and round 16 onward on a second row fSpacing
                // lower; with spacing 15, round 20 sits 24 + 60 pixels across and 64 + 15 pixels
                // down.
                for (int i = 0; i < iBulletsInClip; ++i)
                {
                    if (lBulletsInClip[i].Alive)
                    {
                        // Draw up to 16 bullets on the top row
                        if (i < 16)
                            lBulletsInClip[i].Draw(sb,
                                new Vector2(weaponBarPosition.X + 24 + i * fSpacing, weaponBarPosition.Y + 64));
                        // Draw the rest on the bottom row
                        if (i >= 16)
                            lBulletsInClip[i].Draw(sb,
                                new Vector2(weaponBarPosition.X + 24 + (i - 16) * fSpacing, weaponBarPosition.Y + 64 + fSpacing));
                    }
                }
            }
            else
                sb.DrawString(font, "No Weapon", new Vector2(weaponBarPosition.X + 94, weaponBarPosition.Y + 32), f);

            sb.End();
        }

        /// <summary>
        /// Puts iMaxBulletsInClip icons at the front of the list and trims anything past 32 from
        /// the end; a list of 10 given a 30-round weapon grows to 40 and drops its last 8.
        /// </summary>
        public void AddHUDBullets(Weapon weapon, Player player)
        {
            // Add that many bullets
            for (int i = 0; i < weapon.iMaxBulletsInClip; ++i)
                lBulletsInClip.Insert(0, weapon.HUDBullet);

            // Texture2D will have 32 bullets max
            if (lBulletsInClip.Count > 32)
                lBulletsInClip.RemoveRange(32, lBulletsInClip.Count - 32);
                
        }
        #endregion

    }
}
