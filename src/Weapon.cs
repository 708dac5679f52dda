/*
 * Builds a fixed set of shared weapon stat records once, in the static constructor, and looks them
 * up by WeaponType. GetWeapon returns the matching static instance, or null for Unarmed and for
 * any type without a case. IsRanged sorts weapons by their Type, and treats null as not ranged.
 * Callers of GetWeapon all get the same instance for a given type, so changing a public field on
 * it changes that weapon for every holder.
 */
using System;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public class Weapon
    {
        public float Range;
        public int Damage;
        public int ProjectilesPerShot;
        /// <summary>
        /// Stored in radians. The Shotgun's 30 degrees becomes about 0.524 through
        /// MathHelper.ToRadians.
        /// </summary>
        public float Spread;
        public float Cooldown;
        public float Recoil;
        public bool Melee;
        public bool Automatic;
        public TextureId WorldTexture;
        public TextureId UITexture;
        /// <summary>
        /// Left at 0 for every weapon except Shotgun (3) and Rifle (2).
        /// </summary>
        public int PunchThrough;

        public static Weapon ZombieMelee;
        public static Weapon LivingMelee;
        public static Weapon Pistol;
        public static Weapon FastPistol;
        public static Weapon Shotgun;
        public static Weapon Rifle;
        public static Weapon AssaultRifle;

        /// <summary>
        /// Private, so instances can only be created inside this class, and the static constructor
        /// creates seven.
        /// </summary>
        private Weapon(WeaponType type)
        {
            Type = type;
        }

        /// <summary>
        /// Assigned only by the constructor, so a weapon's type cannot change after it is built.
        /// </summary>
        public WeaponType Type { get; private set; }

        static Weapon()
        {
            // Any field a block leaves unassigned keeps its default of 0, false or the default
            // TextureId. For example, the melee weapons get no Recoil, Spread or textures.
            ZombieMelee = new Weapon(WeaponType.ZombieMelee);
            ZombieMelee.Range = 50f;
            ZombieMelee.Damage = 1;
            ZombieMelee.ProjectilesPerShot = 1;
            ZombieMelee.Cooldown = 1.0f;
            ZombieMelee.Melee = true;

            LivingMelee = new Weapon(WeaponType.LivingMelee);
            LivingMelee.Range = 50f;
            LivingMelee.Damage = 1;
            LivingMelee.ProjectilesPerShot = 1;
            LivingMelee.Cooldown = 0.8f;
            LivingMelee.Melee = true;

            Pistol = new Weapon(WeaponType.Pistol);
            Pistol.Range = 300f;
            Pistol.Damage = 1;
            Pistol.ProjectilesPerShot = 1;
            Pistol.Cooldown = 2.0f;
            Pistol.Recoil = 0.2f;
            Pistol.WorldTexture = TextureId.Revolver;
            Pistol.UITexture = TextureId.UIRevolver;

            FastPistol = new Weapon(WeaponType.FastPistol);
            FastPistol.Range = 300f;
            FastPistol.Damage = 1;
            FastPistol.ProjectilesPerShot = 1;
            FastPistol.Cooldown = 1.0f;
            FastPistol.Recoil = 0.25f;
            FastPistol.WorldTexture = TextureId.Revolver;
            FastPistol.UITexture = TextureId.UIRevolver;

            Shotgun = new Weapon(WeaponType.Shotgun);
            Shotgun.Range = 300f;
            Shotgun.Damage = 1;
            Shotgun.ProjectilesPerShot = 3;
            Shotgun.Spread = MathHelper.ToRadians(30);
            Shotgun.Cooldown = 1.5f;
            Shotgun.Recoil = 0.52f;
            Shotgun.WorldTexture = TextureId.Shotgun;
            Shotgun.UITexture = TextureId.UIShotgun;
            Shotgun.PunchThrough = 3;

            Rifle = new Weapon(WeaponType.Rifle);
            Rifle.Range = 600f;
            Rifle.Damage = 2;
            Rifle.ProjectilesPerShot = 1;
            Rifle.Cooldown = 2.0f;
            Rifle.Recoil = 0.25f;
            Rifle.WorldTexture = TextureId.Rifle;
            Rifle.UITexture = TextureId.UIRifle;
            Rifle.PunchThrough = 2;

            AssaultRifle = new Weapon(WeaponType.AssaultRifle);
            AssaultRifle.Range = 300f;
            AssaultRifle.Damage = 1;
            AssaultRifle.ProjectilesPerShot = 1;
            AssaultRifle.Spread = MathHelper.ToRadians(15);
            AssaultRifle.Cooldown = 0.5f;
            AssaultRifle.Recoil = 0.25f;
            AssaultRifle.WorldTexture = TextureId.AssaultRifle;
            AssaultRifle.UITexture = TextureId.UIAssaultRifle;
            AssaultRifle.Automatic = true;
        }

        /// <summary>
        /// Maps a type to its shared instance by a switch, not by building a new Weapon. A null
        /// result means "no weapon" and must be checked before any field is read.
        /// </summary>
        public static Weapon GetWeapon(WeaponType type)
        {
            switch (type)
            {
                case WeaponType.Unarmed:
                    return null;
                case WeaponType.ZombieMelee:
                    return ZombieMelee;
                case WeaponType.LivingMelee:
                    return LivingMelee;
                case WeaponType.Pistol:
                    return Pistol;
                case WeaponType.FastPistol:
                    return FastPistol;
                case WeaponType.Shotgun:
                    return Shotgun;
                case WeaponType.Rifle:
                    return Rifle;
                case WeaponType.AssaultRifle:
                    return AssaultRifle;
            }

            return null;
        }

        /// <summary>
        /// Decides by Type alone, so the Melee and Range fields play no part. A Pistol returns true
        /// and ZombieMelee returns false.
        /// </summary>
        public static bool IsRanged(Weapon weapon)
        {
            if (weapon == null)
                return false;

            switch (weapon.Type)
            {
                case WeaponType.ZombieMelee:
                case WeaponType.LivingMelee:
                case WeaponType.Unarmed:
                    return false;
            }

            // Any type not listed above counts as ranged, including types added to WeaponType
            // later.
            return true;
        }
    }
}
