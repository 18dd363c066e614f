using System;
using Microsoft.Xna.Framework;

namespace Centroid
{
    /// <summary>
    /// Farseer's Rectangle class is a four-sided polygon. Since Centroid's levels are
    /// all aligned to the tile-grid, we can use the faster XNA axis-aligned rectangle 
    /// class instead.
    /// 
    /// Adapted from:
    /// http://gamedev.tutsplus.com/tutorials/implementation/making-a-platform-game-that-knows-the-difference-between-getting-crushed-and-being-on-top-part-7/
    /// </summary>
    public static class RectangleExtensions
    {
        /// <summary>
        /// Calculates the signed depth of intersection between two rectangles.
        /// </summary>
        /// <returns>
        /// The amount of overlap between two intersecting rectangles. These
        /// depth values can be negative depending on which sides the rectangles
        /// intersect. This allows callers to determine the correct direction
        /// to push objects in order to resolve collisions.
        /// If the rectangles are not intersecting, Vector2.Zero is returned.
        /// </returns>
        public static Vector2 GetIntersectionDepth(this Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = rectA.Width / 2.0f;
            // Float halves keep odd sizes exact, e.g. width 5 gives 2.5, not 2.
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;

            // Calculate centers.
            Vector2 centerA = new Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            Vector2 centerB = new Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);
            
            // Calculate current and minimum-non-intersecting distances between centers.
            float distanceX = centerA.X - centerB.X;
            float distanceY = centerA.Y - centerB.Y;
            float minDistanceX = halfWidthA + halfWidthB;
            // Centres closer than the summed half sizes on both axes mean the rectangles overlap.
            float minDistanceY = halfHeightA + halfHeightB;

            // If we are not intersecting at all, return (0, 0).
             if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
                return Vector2.Zero;

            // Calculate and return intersection depths.
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            // The sign follows which side A's centre is on; adding the depth to A pushes it out.
            // E.g. A at x 0..10 and B at x 8..18 give distanceX -8 and depthX -2.
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;
            // Both axes are returned; a caller usually resolves along the smaller absolute depth.
            return new Vector2(depthX, depthY);

        }

        /// <summary>
        /// Calculates the signed depth of intersection between two rectangles, in the horizontal direction only.
        /// </summary>
        /// <returns>
        /// Zero, if the two rectangles do not intersect in the horizontal direction.
        /// Otherwise, positive values if rectA has penetrated to the right of rectB, and
        /// negative if rectA has penetrated to the left of rectB.
        /// 
        /// </returns>
        public static float GetHorizontalIntersectionDepth(this Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = rectA.Width / 2.0f;
            // Only widths matter here, so a rectangle apart vertically can still return a nonzero
            // depth.
            float halfWidthB = rectB.Width / 2.0f;

            // Calculate centers.
            float centerA = rectA.Left + halfWidthA;
            float centerB = rectB.Left + halfWidthB;
            
            // Calculate current and minimum-non-intersecting distances between horizontal 
            // center lines.
            float distanceX = centerA - centerB;
            float minDistanceX = halfWidthA + halfWidthB;

            // If we are not intersecting at all, return 0.
            if (Math.Abs(distanceX) >= minDistanceX)
                return 0f;

            // Return the corrective horizontal intersection depth.
            return distanceX > 0
                ? minDistanceX - distanceX
                : -minDistanceX - distanceX;
        }

        /// <summary>
        /// Calculates the signed depth of intersection between two rectangles, in the vertical direction only.
        /// </summary>
        /// <returns>
        /// Zero, if the two rectangles do not intersect in the vertical direction.
        /// Otherwise, positive values if rectA has penetrated below rectB, and
        /// negative if rectA has penetrated above rectB.
        /// 
        /// </returns>
        public static float GetVerticalIntersectionDepth(this Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfHeightA = rectA.Height / 2.0f;
            // Only heights matter here, so a rectangle apart horizontally can still return a
            // nonzero depth.
            float halfHeightB = rectB.Height / 2.0f;

            // Calculate centers.
            float centerA = rectA.Top + halfHeightA;
            float centerB = rectB.Top + halfHeightB;
            
            // Calculate current and minimum-non-intersecting distances between center lines.
            float distanceY = centerA - centerB;
            float minDistanceY = halfHeightA + halfHeightB;

            // If we are not intersecting at all, return 0.
            if (Math.Abs(distanceY) >= minDistanceY)
                return 0f;

            // Return the corrective vertical intersection depth.
            return distanceY > 0
                ? minDistanceY - distanceY
                : -minDistanceY - distanceY;
        }

        /// <summary>
        /// Returns the point located in the middle, but on the bottom, of the given rectangle.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <returns></returns>
        public static Vector2 GetBottomCenter(this Rectangle rect)
        {
            // Width / 2f keeps the half pixel of odd widths; Bottom is Y + Height, one past the
            // last row.
            return new Vector2(rect.X + rect.Width / 2f,
                            (float)rect.Bottom);
        }
        
    }
}
