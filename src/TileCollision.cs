namespace Centroid
{
    /// <summary>
    /// Controls the collision detection and response behavior of a tile.
    /// </summary>
    public enum TileCollision
    {
        /// <summary>
        /// Each tile collision value names a different way a tile responds to anything touching it.
        /// </summary>
        Passable,
        Impassable,
        Platform,
        MovingPlatform,
        Breakable,
    }
}
