namespace MustEatBrains
{
    public class Player : LivingEntity
    {
        public Player(ZombieGame game)
            : base(game)
        {
            MaxHealth = 5;
            Health = MaxHealth;
            Faction = Faction.Living;
            PrimaryWeapon = WeaponType.LivingMelee;
            Painter = new FlipbookEntityPainter(AnimationId.HatMan, StyleId.PlayerEntityColor);
        }

        public Player(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        { }

        public class PlayerSerializableState : AdditionalSerializableEntityState
        {
        }
    }
}
