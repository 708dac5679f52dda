using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// An incorporeal area that is touched by every living entity inside it, once each update.
    /// </summary>
    public class Trigger : Entity
    {
        public Trigger(ZombieGame game)
            : base(game)
        {
            Incorporeal = true;
        }

        public Trigger(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        {
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // A copy of the list, since a touch may add or remove entities.
            foreach (var entity in Game.Entities.ToArray())
            {
                var livingEntity = entity as LivingEntity;
                if (livingEntity != null && livingEntity.Health > 0 && BoundingBox.Intersects(livingEntity.BoundingBox))
                {
                    Touch(gameTime, livingEntity);
                }
            }
        }

        protected virtual void Touch(GameTime gameTime, LivingEntity entity)
        {
        }
    }
}
