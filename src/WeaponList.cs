using System;
using UnityEngine;

public static class WeaponList
{
    [Serializable]
    public class WeaponInfo
    {
        public BulletController.BulletsType BulletsType;
        public float ExplosionRange;
        public float ExplosionForce;
        public float BaseDamage;
        public float ReloadSpeed;
    }
    public static System.Collections.Generic.Dictionary<Weapon.WeaponType, WeaponInfo> Items;
    public static void Init() { }
}
