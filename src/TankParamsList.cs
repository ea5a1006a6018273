using System;
using UnityEngine;

public class TankParamsList : ScriptableObject
{
    [Serializable]
    public class TankClass
    {
        public Sprite Icon;
    }
    public static TankParamsList Instant;
    public TankParams[] TankParams;
    public TankClass[] TankClasses;
    public static TankParams GetTank(int id) { return Instant.TankParams[id]; }
    public static TankStatWithIcon GetTankStat(TankStat.StatType type) { return null; }
}
