/*
 * Names the selectable AI profiles: two zombie kinds and three human kinds.
 */
namespace MustEatBrains
{
    public enum AIProfileType
    {
        Zombie,
        FatZombie,
        UnarmedHuman,
        BrawlerHuman,
        PistolHuman
    }
}
