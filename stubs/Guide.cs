// Stand-in for the phone's store (Microsoft.Xna.Framework.GamerServices). The game has not been
// paid for here, so IsTrialMode always answers true and the game's trial limit stays in force.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsTrialMode
        {
            get { return true; }
        }
    }
}
