using System;
using UnityEngine;

[Serializable]
public class TankStatWithIcon
{
    public TankStat.StatType Type;
    public Sprite Icon;
    public float Value;
}
