/*
 * Shows the level-intro banner. LevelBannerScreen creates a LevelBanner and loads it with the top
 * 1280 by 100 region of the banner texture. Each frame it updates the banner's position so the
 * banner slides down as the screen fades in, then draws it. The banner shows "Tutorial" or "Level
 * N" plus a title chosen from Campaign.LevelCount, tinted with the player's chosen color. The
 * screen leaves after 3000 ms of uncovered time, or on select once 1500 ms have passed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Centroid
{
    /// <summary>
    /// LoadContent must run before Draw, because Draw uses the texture and font that LoadContent
    /// loads.
    /// </summary>
    class LevelBanner
    {
        private Rectangle rBannerRect;
        private Texture2D t2dBanner;
        private Vector2 v2BannerPos;

        private String bannerText;
        private int levelNumber;

        private SpriteFont font;

        public LevelBanner()
        {

        }

        /// <summary>
        /// rect is the source region cut from the banner texture in Draw, not a position on screen.
        /// </summary>
        public void LoadContent(ContentManager content, Rectangle rect)
        {
            t2dBanner = content.Load<Texture2D>("Backgrounds//levelBanner");
            rBannerRect = rect;

            // A single space gives Draw a string to show even before the first Update picks a
            // title.
            bannerText = " ";

            font = content.Load<SpriteFont>("HUD//Health");

            // Level 0 is reserved for the tutorial and selects "Learn How to Play" in Update.
            if (GamePlayScreen.bTutorial)
                levelNumber = 0;

            else
                levelNumber = Campaign.LevelCount;
        }

        public void Update(GameTime gt, Vector2 position)
        {
            // This is re-read every frame, so the title follows Campaign.LevelCount; the tutorial
            // keeps its level 0. Titles exist for 0 to 30; any other value shows a blank.
            if (!GamePlayScreen.bTutorial)
                levelNumber = Campaign.LevelCount;
            switch (levelNumber)
            {
                case 0:
                    bannerText = "Learn How to Play";
                    break;
                case 1:
                    bannerText = "The Journey Begins!";
                    break;
                case 2:
                    bannerText = "Climb to the top!";
                    break;
                case 3:
                    bannerText = "Beware the Dingloids!";
                    break;
                case 4:
                    bannerText = "Across The Bridge!";
                    break;
                case 5:
                    bannerText = "Through the Plains!";
                    break;
                case 6:
                    bannerText = "Break the Bricks!";
                    break;
                case 7:
                    bannerText = "Down the Pit!";
                    break;
                case 8:
                    bannerText = "Jumping Jacks!";
                    break;
                case 9:
                    bannerText = "Boxed In!";
                    break;



                case 10:
                    bannerText = "City's not Pretty.";
                    break;
                case 11:
                    bannerText = "More Firepower? More Megatroids!";
                    break;
                case 12:
                    bannerText = "Chain Reaction!";
                    break;
                case 13:
                    bannerText = "Nuclear Waste is your Friend!";
                    break;
                case 14:
                    bannerText = "High Octane!";
                    break;
                case 15:
                    bannerText = "Beware! Acid spitting Stingoids!";
                    break;
                case 16:
                    bannerText = "Breaking Everything!";
                    break;
                case 17:
                    bannerText = "The High Road Less Traveled.";
                    break;
                case 18:
                    bannerText = "Look Before You Leap!";
                    break;
                case 19:
                    bannerText = "Pave the Way!";
                    break;
                case 20:
                    bannerText = "Getting to the Source of Things!";
                    break;
                case 21:
                    bannerText = "Need a Boost?";
                    break;
                case 22:
                    bannerText = "Jump a Little Harder!";
                    break;
                case 23:
                    bannerText = "Watch Out! Flingoids are Fast!";
                    break;
                case 24:
                    bannerText = "From the Ground Up!";
                    break;
                case 25:
                    bannerText = "Still Creepin' through the Crater!";
                    break;
                case 26:
                    bannerText = "Grab some Grenades!";
                    break;
                case 27:
                    bannerText = "Watch out for the Bomboids!";
                    break;
                case 28:
                    bannerText = "Trying to Break Free!";
                    break;
                case 29:
                    bannerText = "Huntin' for Gold!";
                    break;
                case 30:
                    bannerText = "Defeat the Trapezoid!";
                    break;
                default:
                    bannerText = " ";
                    break;
            }
            // Draw places the texture and both text lines relative to this stored position.
            v2BannerPos = position;
        }

        public void Draw(SpriteBatch sb, float transitionAlpha)
        {
            Color color;
            // These light player colors get black text, and every other color gets white text, so
            // the text stays readable on the tinted banner.
            if ((OptionsMenuScreen.playerColor == Color.Silver) || (OptionsMenuScreen.playerColor == Color.Yellow) ||
                (OptionsMenuScreen.playerColor == Color.Cyan) || (OptionsMenuScreen.playerColor == Color.Orange) || (OptionsMenuScreen.playerColor == Color.Turquoise))
                color = Color.Black;

            else
                color = Color.White;

            sb.Begin();
            // The banner is tinted with the player color and faded by transitionAlpha times 0.8,
            // so it never becomes fully opaque. transitionAlpha is also the scale, so the banner
            // grows from nothing to full size as it fades in.
            sb.Draw(t2dBanner, v2BannerPos, rBannerRect, OptionsMenuScreen.playerColor * transitionAlpha * .8f, 0,
                     Vector2.Zero, transitionAlpha, SpriteEffects.None, 0);

            if (GamePlayScreen.bTutorial)
            {
                // Text offsets are fixed pixels from the banner's corner: the label sits at +160
                // and the title at +400, both 40 down. The offsets are not scaled, although the
                // glyphs are.
                sb.DrawString(font, "Tutorial", new Vector2(v2BannerPos.X + 160,
                    v2BannerPos.Y + 40), color * transitionAlpha, 0, Vector2.Zero, transitionAlpha, SpriteEffects.None, 0);
            }

            else
            {
                sb.DrawString(font, "Level " + levelNumber, new Vector2(v2BannerPos.X + 160,
                    v2BannerPos.Y + 40), color * transitionAlpha, 0, Vector2.Zero, transitionAlpha, SpriteEffects.None, 0);
            }

            sb.DrawString(font, bannerText, new Vector2(v2BannerPos.X + 400,
                v2BannerPos.Y + 40), color * transitionAlpha, 0, Vector2.Zero, transitionAlpha, SpriteEffects.None, 0);

            sb.End();
        }
    }

    class LevelBannerScreen : GameScreen
    {
        private SpriteBatch sb;
        private LevelBanner banner;

        private float timer;

        public LevelBannerScreen()
        {
            // The banner eases in over 1.5 s and leaves over 0.5 s.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
        }

        public override void LoadContent()
        {
            banner = new LevelBanner();
            ContentManager content = ScreenManager.Game.Content;
            sb = this.ScreenManager.SpriteBatch;

            banner.LoadContent(content, new Rectangle(0, 0, 1280, 100));
            // The timer restarts each time the screen loads, so every banner gets its full display
            // time.
            timer = 0;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The division happens before the multiply. With a 720-high viewport, 720 / 6 is 120,
            // and at TransitionAlpha 0.5 the banner sits at y 60, moving toward one sixth of the
            // screen height.
            banner.Update(gameTime, new Vector2(0, ScreenManager.Game.GraphicsDevice.Viewport.Height / 6 * TransitionAlpha));

            // The timer counts milliseconds while no screen (the intro) covers the banner; at 3000
            // the screen starts its exit transition.
            if (!coveredByOtherScreen)
                timer += gameTime.ElapsedGameTime.Milliseconds;
            // The 3000 ms count uses integer milliseconds per frame, so it measures uncovered time
            // only.
            if (timer >= 3000)
                ExitScreen();
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Select can dismiss the banner only after half of the 3000 ms display time has
            // passed.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) && timer >= 1500)
                ExitScreen();

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            // LevelBanner.Draw opens and closes its own SpriteBatch pass, so no Begin or End is
            // needed here.
            banner.Draw(this.ScreenManager.SpriteBatch, TransitionAlpha);
        }

    }
}
