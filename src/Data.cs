/*
 * Declares shared game types: a callback signature taking an XNA GameTime, and enums naming weapon
 * kinds, wall edge pieces, wall variants, style colour slots and texture identifiers. No member
 * has an explicit value, so each one's integer is its zero-based position, and inserting or
 * reordering members changes the numbers of every later member.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace MustEatBrains
{
    public delegate void TimerHandler(GameTime gameTime);

    public enum WeaponType
    {
        /// <summary>
        /// ZombieMelee is 0, so it is what an unassigned WeaponType field holds.
        /// </summary>
        ZombieMelee,
        LivingMelee,
        Pistol,
        FastPistol,
        Shotgun,
        Rifle,
        AssaultRifle,
        Unarmed
    }

    public enum WallPiece
    {
        /// <summary>
        /// Eight members name a rectangle's four corners and four edges, with no interior piece.
        /// </summary>
        TopLeft,
        Top,
        TopRight,
        Left,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    public enum WallType
    {
        Solid,
        Window,
        Door
    }

    public enum StyleId
    {
        BackgroundColor,
        SkyColor,
        GroundCoverColor,
        SceneryColor,
        ObstacleColor,

        EntityColor,
        PlayerEntityColor,

        HeartColor,
        BrainColor,
        AmmoColor,
        MedkitColor,
        WeaponColor,
        BloodColor,
        
        HUDGradientColor,
        HUDText,
        HUDTextSelected,
        HUDTextDisabled,
        HUDHealthColor,

        UIGradientColor,
        UIBackgroundColor,
        UIColor,
        UIEntityColor,
        UITextShadow,
        UITextDisabled,
        UIHighlightText,
        UIHighlightFill
    }

    public enum TextureId
    {
        /// <summary>
        /// Null is 0 and therefore equals default(TextureId).
        /// </summary>
        Null,
        Empty,
        Shadows,
        Medkit,
        Supplies,
        BloodSplatters,
        Bones,
        Brains,
        Bullet1,
        Bullet2,
        FootprintLeft,
        FootprintRight,
        Ping,
        Grass,
        WoodFloor,
        SmallPlants,
        MediumPlants,
        LargePlants,
        Trees,
        Wall,
        WallWithDoor,
        WallWithWindow,
        Roof,
        Tombstones,
        Holes,
        Bullets,
        HeartCartoon,
        Numbers,
        Background,
        OverlayGradient,
        QuarterGradient,
        AssaultRifle,
        UIAssaultRifle,
        Revolver,
        UIRevolver,
        Shotgun,
        UIShotgun,
        RocketLauncher,
        UIRocketLauncher,
        Rifle,
        UIRifle,
        NoHealth,
        AddHealth,
        NoBullets,
        AddBullets,
        NoScore,
        Circle,
        Line,
        Horizon,
        HorizonBase
    }
}
