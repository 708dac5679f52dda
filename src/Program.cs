/*
 * Creates the game, runs its loop until exit, then disposes it.
 */
namespace MustEatBrains
{
    public static class Program
    {
        static void Main()
        {
            using (var game = new ZombieGame())
            {
                game.Run();
            }
        }
    }
}
