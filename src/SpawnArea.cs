using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// An area where the rules bring in its faction. At each think it asks the rules to spawn,
    /// and the delay they give is the time to its next think.
    /// </summary>
    public class SpawnArea : Entity
    {
        public SpawnArea(ZombieGame game, Faction faction)
            : base(game)
        {
            Incorporeal = true;
            Faction = faction;
        }

        public SpawnArea(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        {
        }

        protected override void Think(GameTime gameTime)
        {
            double delay;
            Game.Rules.Spawn(gameTime, this, Faction, Name, out delay);
            ThinkRate = delay;
        }
    }
}
