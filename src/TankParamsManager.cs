using System;
using UnityEngine;

public class TankParamsManager
{
    public TankParamsManager(int tankId, int[] technologies) { }
    public float GetValue(TankStat.StatType type) { return 0; }
    public float GetBonus(TankStat.StatType type) { return 1; }
}
