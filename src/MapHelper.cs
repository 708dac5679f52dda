using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public static class MapHelper
    {
        public static void ProcessLevelDescription(ZombieGame game, GameTime gameTime, List<EntityDescription> entities)
        {
            foreach (var description in entities)
            {
                ProcessEntityDescription(game, gameTime, description);
            }
        }

        public static void ProcessEntityDescription(ZombieGame game, GameTime gameTime, EntityDescription description)
        {
        }
    }
}
