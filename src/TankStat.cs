public class TankStat
{
    public enum StatType { Health, Damage, ShootSpeed, Speed, Mobility }
}
