using System;

[Serializable]
public class TankStat
{
    public enum StatType { Health, Damage, ShootSpeed, Speed, Mobility }
    public StatType Type;
    // ShootSpeed is a reload time in seconds: lower is faster.
    public float Value;
}
