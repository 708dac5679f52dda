/*
 * Keys for animations: character and heart animations first, then effect animations such as Ping
 * and Speech.
 */
namespace MustEatBrains
{
    public enum AnimationId
    {
        // Human beings
        Zombie,
        FatZombie,
        HatMan,
        OldMan,
        DressWoman,
        ToughGirl,
        Heart,
        HeartCartoon,

        // Misc
        Sparks,
        Ping,
        Triangle,
        Speech
    }
}
