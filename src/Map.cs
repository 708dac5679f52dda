/*
 * Map data: world size, horizon size and the list of entity descriptions.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public struct Map
    {
        public Point GameSize;
        public int HorizonSize;
        public List<EntityDescription> Entities;
    }
}
