namespace MustEatBrains
{
    public class AI : LivingEntity
    {
        public AI(ZombieGame game, AIProfileType profile)
            : base(game)
        {
            MaxHealth = 2;
            Health = MaxHealth;
            switch (profile)
            {
                case AIProfileType.Zombie:
                case AIProfileType.FatZombie:
                    Faction = Faction.Undead;
                    PrimaryWeapon = WeaponType.ZombieMelee;
                    Painter = new FlipbookEntityPainter(profile == AIProfileType.Zombie ? AnimationId.Zombie : AnimationId.FatZombie, StyleId.EntityColor);
                    break;
                case AIProfileType.UnarmedHuman:
                    Faction = Faction.Living;
                    PrimaryWeapon = WeaponType.Unarmed;
                    Painter = new FlipbookEntityPainter(AnimationId.OldMan, StyleId.EntityColor);
                    break;
                case AIProfileType.BrawlerHuman:
                    Faction = Faction.Living;
                    PrimaryWeapon = WeaponType.LivingMelee;
                    Painter = new FlipbookEntityPainter(AnimationId.ToughGirl, StyleId.EntityColor);
                    break;
                default:
                    Faction = Faction.Living;
                    PrimaryWeapon = WeaponType.Pistol;
                    Painter = new FlipbookEntityPainter(AnimationId.HatMan, StyleId.EntityColor);
                    break;
            }
        }

        public AI(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        { }

        public class AISerializableState : AdditionalSerializableEntityState
        {
        }
    }
}
