using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tank's guns: the machinegun and the main gun, each with its damage and reload from the tank, WeaponList
/// and the tank's technologies. A shot leaves the fire point through BulletController toward Target when one is
/// held, else along the tank's aim; in sniper state the main gun hits harder and counts as a sniper shot.
/// </summary>
public class WeaponController : MonoBehaviour
{
    public class WeaponSlot
    {
        public Weapon.WeaponType Type;
        public WeaponObject WeaponObject;
        public float Damage;
        public float Reload;
        public float NextShot;
    }
    [Serializable]
    public class WeaponObject
    {
        public Transform FirePoint;
    }
    [NonSerialized]
    public Dictionary<Weapon.WeaponPlace, WeaponSlot> CurrentWeapons = new Dictionary<Weapon.WeaponPlace, WeaponSlot>();
    public bool SniperState;
    public WeaponObject Machinegun;
    public WeaponObject Gun;
    [HideInInspector]
    public MapActiveObject Target;

    TankController _tank;

    public void Init(TankController tank, TankParamsManager stats)
    {
        _tank = tank;
        SniperState = false;
        Target = null;
        CurrentWeapons.Clear();
        AddSlot(Weapon.WeaponPlace.Machinegun, Weapon.WeaponType.Machinegun, Machinegun, stats);
        AddSlot(Weapon.WeaponPlace.SpecialGun, Weapon.WeaponType.Maingun, Gun, stats);
    }

    void AddSlot(Weapon.WeaponPlace place, Weapon.WeaponType type, WeaponObject weaponObject, TankParamsManager stats)
    {
        var info = WeaponList.Items[type];
        var slot = new WeaponSlot { Type = type, WeaponObject = weaponObject };
        // The main gun is the tank's own (its Damage and ShootSpeed stats); the machinegun is the same on
        // every tank, raised by the same technologies.
        if (type == Weapon.WeaponType.Maingun)
        {
            slot.Damage = stats.GetValue(TankStat.StatType.Damage);
            slot.Reload = stats.GetValue(TankStat.StatType.ShootSpeed);
        }
        else
        {
            slot.Damage = info.BaseDamage * stats.GetBonus(TankStat.StatType.Damage);
            slot.Reload = info.ReloadSpeed * stats.GetBonus(TankStat.StatType.ShootSpeed);
        }
        CurrentWeapons[place] = slot;
    }

    /// <summary>
    /// Seconds between two shots of the weapon in that place.
    /// </summary>
    public float ShotDelay(Weapon.WeaponPlace place)
    {
        return CurrentWeapons[place].Reload;
    }

    public void ShotMachinegun(float damageKoef)
    {
        Shot(Weapon.WeaponPlace.Machinegun, damageKoef);
    }

    /// <summary>
    /// False while the main gun reloads.
    /// </summary>
    public bool ShotSpecial(float damageKoef)
    {
        return Shot(Weapon.WeaponPlace.SpecialGun, damageKoef);
    }

    bool Shot(Weapon.WeaponPlace place, float damageKoef)
    {
        var slot = CurrentWeapons[place];
        if (!_tank.isActive || _tank.PowerOff || Time.time < slot.NextShot)
            return false;
        slot.NextShot = Time.time + slot.Reload;
        var info = WeaponList.Items[slot.Type];
        bool sniper = SniperState && place == Weapon.WeaponPlace.SpecialGun;
        Vector3 from = slot.WeaponObject.FirePoint.position;
        Vector3 to = Target != null && Target.isActive ? Target.center : from + _tank.TargettingTransform.forward * Constants.RAYCAST_MAX_DISTANCE;
        float damage = slot.Damage * damageKoef * (sniper ? Constants.SNIPER_DAMAGE_BONUS : 1f);
        BulletController.Launch(info.BulletsType, from, to, damage, _tank.faction, info.ExplosionRange, info.ExplosionForce, 300f, _tank, slot.Type, sniper);
        return true;
    }
}
