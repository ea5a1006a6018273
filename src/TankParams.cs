using System;
using UnityEngine;

[Serializable]
public class TankParams
{
    public int ID;
    public string Name;
    public Sprite Icon;
    // Index into TankParamsList.TankClasses and Technology.TankClass.
    public int Class;
    public RequirementType Requirements;
    public Price Price;
    // The tank's base value of each TankStat.StatType, before technologies.
    public TankStat[] Stats;
}
