/// <summary>
/// Holds the weapon type and weapon place enums; WeaponType starts with None, which has the value
/// 0.
/// </summary>
public class Weapon
{
    public enum WeaponType { None, Maingun, Machinegun, Special, Ram }
    public enum WeaponPlace { Machinegun, SpecialGun }
}
