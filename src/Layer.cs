using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;


namespace Centroid
{
    /// <summary>
    /// Tiles one texture sequence horizontally and scrolls it at a fraction of the camera speed for
    /// parallax.
    /// </summary>
    internal class Layer
    {
        // Array of textures to use
        public Texture2D[] Textures { get; private set; }
        // Amount of movement from background
        public float ScrollRate { get; private set; }


        // Create a new layer, loading textures with content, ans setting scroll rate
        public Layer(ContentManager content, int numTextures, string basePath, float scrollRate)
        {
            // numTextures must be at least 1; Draw reads Textures[0].
            Textures = new Texture2D[numTextures];
            for (int i = 0; i < numTextures; i++)
                Textures[i] = content.Load<Texture2D>(basePath);
            ScrollRate = scrollRate;
        }

        // Draw the texture according to the position of camera
        public void Draw(SpriteBatch spriteBatch, float cameraPosition)
        {
            // Assume each texture is the same width
            int textureWidth = Textures[0].Width;
            
            // Assume that the textures cover at least half the screen
            float x = cameraPosition * ScrollRate;
            
            // Work out which texture will be in the middle of the screen
            int currentTextureW = (int)Math.Floor(x / textureWidth);
            // Only two tiles are drawn, so each must be at least half the screen width to leave no
            // gap.
            int currentTextureE = currentTextureW + 1;

            // Work out at which point that on-screen texture starts to draw itself
            x = ((x / textureWidth) - currentTextureW) * -textureWidth;

            spriteBatch.Draw(Textures[currentTextureW % Textures.Length],
                new Vector2(x, 0), Color.White);

            spriteBatch.Draw(Textures[currentTextureE % Textures.Length],
                new Vector2(x + (textureWidth), 0), Color.White);
            
        }
    }
}
