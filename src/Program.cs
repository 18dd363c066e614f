/*
 * Entry point: runs the game loop until the game exits, then disposes the game.
 */
namespace Centroid
{
    static class Program
    {
        static void Main()
        {
            using (CentroidGame game = new CentroidGame())
            {
                game.Run();
            }
        }
    }
}
