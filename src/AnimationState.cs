/*
 * Names the phases an animation can be in, from Spawn through Death.
 */
namespace MustEatBrains
{
    public enum AnimationState
    {
        Spawn,
        Idle,
        Walk,
        Attack,
        AttackRanged,
        TakeDamage,
        Death
    }
}
