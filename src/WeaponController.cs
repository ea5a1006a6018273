using System.Collections.Generic;
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    public class WeaponSlot
    {
        public WeaponObject WeaponObject;
    }
    public class WeaponObject
    {
        public Transform FirePoint;
    }
    public Dictionary<Weapon.WeaponPlace, WeaponSlot> CurrentWeapons = new Dictionary<Weapon.WeaponPlace, WeaponSlot>();
    public bool SniperState;
    public float ShotDelay(Weapon.WeaponPlace place) { return 0; }
    public void ShotMachinegun(float scatter) { }
    public bool ShotSpecial(float scatter) { return false; }
}
