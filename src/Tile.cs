using Microsoft.Xna.Framework;

namespace Centroid
{
    /// <summary>
    /// A struct, so callers that change Health on a copy leave the stored tile unchanged.
    /// </summary>
    public struct Tile
    {
        #region Properties
        // The dimensions of tiles in the level
        public const int Width = 64;
        public const int Height = 48;
        public static readonly Vector2 Size = new Vector2(Width, Height);
        public AnimatedSprite sprite;
        public TileCollision Collision;//Collision of tile
        public Vector2 position;
        public int Health;
        public bool Active;
        #endregion
        //Define starting values of a tile
        public Tile(AnimatedSprite theSprite, TileCollision collision)
        {
            sprite = theSprite;
            Collision = collision;
            position = Vector2.Zero;
            Active = true;
            Health = 100;
        }       
        public void Update() //Update the tile
        {
            // Health that reaches zero is clamped to 0; the break sound replays on every Update
            // until the tile is deactivated elsewhere.
            if (Health <= 0)//When the Tile has no health
            {
                CentroidGame.sfxAudio.PlaySound("brickbreak");
                Health = 0;//Set health to zero..
                Active = false;//...flag as inactive...
                Collision = TileCollision.Passable;//...and set to passable
            }            
            // Thresholds cascade: 30 health shows frame 2 and 20 shows frame 3.
            if (Health <= 75) sprite.Frame = 1;//Set frame of tile based on health
            if (Health <= 50) sprite.Frame = 2;
            if (Health <= 25) sprite.Frame = 3;
        }
    }
}
