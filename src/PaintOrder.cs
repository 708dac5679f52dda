/*
 * Paint layers assigned to entities, ranging from ground decals up to roofs.
 */
namespace MustEatBrains
{
    public enum PaintOrder
    {
        Decals,
        Scenery,
        PowerUps,
        Characters,
        Walls,
        Effects,
        Roof
    }
}
