using System;
using UnityEngine;

/// <summary>
/// A tank's stats with its technologies installed: each technology raises one stat by the Bonus of its
/// installed level (level n uses Levels[n - 1]; levels out of range are clamped).
/// </summary>
public class TankParamsManager
{
    readonly TankParams tank;
    readonly int[] technologies;

    public TankParamsManager(int tankId, int[] technologies)
    {
        tank = TankParamsList.GetTank(tankId);
        this.technologies = technologies ?? new int[0];
    }

    static TankStat.StatType StatOf(Technology.Type type)
    {
        switch (type)
        {
            case Technology.Type.Engine: return TankStat.StatType.Speed;
            case Technology.Type.Gun: return TankStat.StatType.Damage;
            case Technology.Type.Tower: return TankStat.StatType.ShootSpeed;
            case Technology.Type.Track: return TankStat.StatType.Mobility;
            default: return TankStat.StatType.Health;
        }
    }

    /// <summary>The tank's base value of the stat times its bonus.</summary>
    public float GetValue(TankStat.StatType type)
    {
        TankStat stat = Array.Find(tank.Stats, x => x.Type == type);
        return (stat == null ? 0 : stat.Value) * GetBonus(type);
    }

    /// <summary>The product of the installed levels' bonuses of the technologies that raise this stat; 1 without any.</summary>
    public float GetBonus(TankStat.StatType type)
    {
        float bonus = 1;
        Technology[] list = TechnologiesList.Instance.Technologies;
        for (int i = 0; i < technologies.Length && i < list.Length; i++)
        {
            if (StatOf(list[i].TechnoType) != type)
                continue;
            Technology.Level[] levels = list[i].TankClass[tank.Class].Levels;
            int level = Mathf.Min(technologies[i], levels.Length);
            if (level > 0)
                bonus *= levels[level - 1].Bonus;
        }
        return bonus;
    }
}
