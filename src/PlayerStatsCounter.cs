using System;
using UnityEngine;

public static class PlayerStatsCounter
{
    public enum StatType { BulletHit, BulletShot, Death, DeathMatchKill, DeathMatchStart, DeathMatchWon, DoubleKill, MoneyGain, PremiumMoneyGain, RamKill, Rampage, Revenge, SniperKill, TripleKill }
    public enum EnemyType { Tank }
    public class StatEvent : UnityEngine.Events.UnityEvent<StatType, float> { }
    public static StatEvent OnStatChange = new StatEvent();
    public static void Init() { }
    public static void Save() { }
    public static float GetStat(StatType type) { return 0; }
    public static void AddStat(StatType type, float value) { }
    public static void DestroyObject(DestroybleObject target, DestroybleObject sender, Weapon.WeaponType weaponType) { }
}
