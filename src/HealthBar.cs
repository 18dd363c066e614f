/*
 * Draws a health bar from two textures: a border over the full rectangle and a coloured fill over
 * it whose width is the health fraction. Update clamps the health and picks the colour, so it must
 * run before Draw for the fill to get a colour other than cColor's default.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class HealthBar
    {
        #region Member Variables
        Texture2D t2dColor = null;
        Texture2D t2dBorder = null;
        public Color cColor;
        
        Rectangle rHealthRect;

        public int iHealth;
        public int iMaxHealth;
        #endregion

        #region Constructor
        public HealthBar(Microsoft.Xna.Framework.Content.ContentManager Content,
            Rectangle healthrect, int maxHealth)
        {
            t2dColor = Content.Load<Texture2D>("HUD//healthbar");
            t2dBorder = Content.Load<Texture2D>("HUD//healthbarborder");

            rHealthRect = healthrect;

            iMaxHealth = maxHealth;
            iHealth = iMaxHealth;
        }
        #endregion

        #region Update
        public void Update(GameTime gametime, int healthvalue)
        {
            iHealth = healthvalue;

            // Colour bands use integer halves and quarters. With max 100, 51 and up is green, 26
            // to 50 yellow, and 25 and below red. Negative values are clamped to zero only after
            // the colour is picked, so they show red.
            if (iHealth > iMaxHealth)
                iHealth = iMaxHealth;

            if (iHealth > iMaxHealth / 2)
                cColor = Color.Green;

            if (iHealth <= iMaxHealth / 2)
                cColor = Color.Yellow;

            if (iHealth <= iMaxHealth / 4)
                cColor = Color.Red;

            if (iHealth < 1)
                iHealth = 0;
        }

        /// <summary>
        /// Same clamping and colours, but this overload also moves the bar's rectangle to the given
        /// position, truncated to whole pixels.
        /// </summary>
        public void Update(GameTime gametime, int healthvalue, Vector2 position)
        {
            iHealth = healthvalue;
            rHealthRect.X = (int)position.X;
            rHealthRect.Y = (int)position.Y;

            if (iHealth > iMaxHealth)
                iHealth = iMaxHealth;

            if (iHealth > iMaxHealth / 2)
                cColor = Color.Green;

            if (iHealth <= iMaxHealth / 2)
                cColor = Color.Yellow;

            if (iHealth <= iMaxHealth / 4)
                cColor = Color.Red;

            if (iHealth < 1)
                iHealth = 0;
        }
        #endregion

        #region Draw
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(t2dBorder, rHealthRect, Color.White);
            // The fill is inset one pixel at the left and top and is two pixels shorter. Its width
            // is the full width times the fraction: 100 wide at 30 of 100 health gives 30 pixels.
            spriteBatch.Draw(t2dColor,
                new Rectangle(rHealthRect.Left + 1, rHealthRect.Top + 1,
                    (int)(rHealthRect.Width * ((float)iHealth / (float)iMaxHealth)),
                    rHealthRect.Height - 2),
                cColor);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            // Here rHealthRect is a source rectangle cut from the textures, drawn at the given
            // position, with the fill one pixel lower.
            spriteBatch.Draw(t2dBorder, position, rHealthRect, Color.White);
            spriteBatch.Draw(t2dColor, new Vector2(position.X, position.Y + 1),
                    new Rectangle(rHealthRect.Left + 1, rHealthRect.Top + 1,
                    (int)(rHealthRect.Width * ((float)iHealth / (float)iMaxHealth)),
                    rHealthRect.Height - 2),
                cColor);
        }
        #endregion
    }
}
