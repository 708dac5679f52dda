/*
 * Groups one animation description per character action, from Spawn through Death; any slot not
 * assigned stays null.
 */
namespace MustEatBrains
{
    public class AnimationDescriptionSet
    {
        public AnimationDescriptionSet()
        {
        }
        public AnimationDescription Spawn;
        public AnimationDescription Idle;
        public AnimationDescription Walk;
        public AnimationDescription Attack;
        public AnimationDescription AttackRanged;
        public AnimationDescription TakeDamage;
        public AnimationDescription Death;
    }
}
