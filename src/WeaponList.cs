/*
 * Init loads the asset once and builds a static map from weapon type to its stats. Later calls
 * return at once, so the map reflects the asset as it was at the first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Weapon stats by type, from the Resources/WeaponList asset.
/// </summary>
public class WeaponList : ScriptableObject
{
    [Serializable]
    public class WeaponInfo
    {
        public Weapon.WeaponType Type;
        public BulletController.BulletsType BulletsType;
        public float ExplosionRange;
        public float ExplosionForce;
        public float BaseDamage;
        // Seconds between two shots.
        public float ReloadSpeed;
    }

    public WeaponInfo[] Weapons;

    /// <summary>
    /// Null until Init runs, so Init must be called before anything reads it.
    /// </summary>
    public static Dictionary<Weapon.WeaponType, WeaponInfo> Items;

    public static void Init()
    {
        if (Items != null)
            return;
        // ToDictionary throws ArgumentException when two entries share a Type, and Items then
        // stays null.
        Items = Resources.Load<WeaponList>("WeaponList").Weapons.ToDictionary(x => x.Type);
    }
}
