using System;
using Dordevel;

/// <summary>
/// The player's lifetime battle stats, kept in the save under "PlayerStats_" + type. Every change is told
/// through OnStatChange with the new total.
/// </summary>
public static class PlayerStatsCounter
{
    public enum StatType { BulletHit, BulletShot, Death, DeathMatchKill, DeathMatchStart, DeathMatchWon, DoubleKill, MoneyGain, PremiumMoneyGain, RamKill, Rampage, Revenge, SniperKill, TripleKill }
    public enum EnemyType { Tank }
    public class StatEvent : UnityEngine.Events.UnityEvent<StatType, float> { }
    public static StatEvent OnStatChange = new StatEvent();

    static float[] _stats;

    public static void Init()
    {
        _stats = new float[Enum.GetValues(typeof(StatType)).Length];
        for (int i = 0; i < _stats.Length; i++)
            _stats[i] = SavePrefs.GetFloat(Key((StatType)i), 0f);
    }

    public static void Save()
    {
        for (int i = 0; i < Stats.Length; i++)
            SavePrefs.SetFloat(Key((StatType)i), _stats[i]);
    }

    public static float GetStat(StatType type)
    {
        return Stats[(int)type];
    }

    public static void AddStat(StatType type, float value)
    {
        Stats[(int)type] += value;
        SavePrefs.SetFloat(Key(type), _stats[(int)type]);
        OnStatChange.Invoke(type, _stats[(int)type]);
    }

    /// <summary>
    /// Called by GameController.ObjectDestroyed for every destruction in a match. Counts the player's
    /// deaths; kills are counted there, and the kill medals (ram, sniper, double...) by FightMedals.
    /// </summary>
    public static void DestroyObject(DestroybleObject target, DestroybleObject sender, Weapon.WeaponType weaponType)
    {
        if (target != null && target.Type == DestroybleObject.ObjectType.CurrentPlayer)
            AddStat(StatType.Death, 1);
    }

    static float[] Stats
    {
        get
        {
            if (_stats == null)
                Init();
            return _stats;
        }
    }

    static string Key(StatType type)
    {
        return "PlayerStats_" + type;
    }
}
