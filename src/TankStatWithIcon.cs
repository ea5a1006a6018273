using System;
using UnityEngine;

/// <summary>A stat's icon and its reference value, the full bar of the stat panels.</summary>
[Serializable]
public class TankStatWithIcon : TankStat
{
    public Sprite Icon;
}
