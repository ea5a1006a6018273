/*
 * Loads the asset on first access and caches it in a static field; all lookups then read its
 * arrays. GetTank indexes TankParams directly, so an id outside the array throws. GetTankStat
 * returns the first stat of the given type, or the default value when none matches.
 */
using System;
using UnityEngine;

/// <summary>
/// The tanks (ID = index), their classes and the stat references, from the Resources/TankParamsList asset.
/// </summary>
public class TankParamsList : ScriptableObject
{
    [Serializable]
    public class TankClass
    {
        public Sprite Icon;
    }

    static TankParamsList _instant;

    public static TankParamsList Instant
    {
        get
        {
            if (_instant == null)
                _instant = Resources.Load<TankParamsList>("TankParamsList");
            return _instant;
        }
    }

    public TankParams[] TankParams;
    public TankClass[] TankClasses;
    public TankStatWithIcon[] TankStats;

    public static TankParams GetTank(int id) { return Instant.TankParams[id]; }

    public static TankStatWithIcon GetTankStat(TankStat.StatType type)
    {
        return Array.Find(Instant.TankStats, x => x.Type == type);
    }
}
