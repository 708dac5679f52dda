/*
 * A trigger that keeps no logic of its own: each touch it receives goes to the game's rules,
 * passing itself and the touching entity.
 */
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
	public class GameRulesObjective : Trigger
	{
		public GameRulesObjective( ZombieGame game )
			: base( game )
		{
		}

		public GameRulesObjective( ZombieGame game, SerializedEntity serialized )
			: base( game, serialized )
		{
		}

		protected override void Touch( GameTime gameTime, LivingEntity entity )
		{
			Game.Rules.OnGameRulesObjectiveTouched( gameTime, this, entity );
		}
	}
}
