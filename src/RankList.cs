using System;
using UnityEngine;

/// <summary>
/// The ranks by level, from the Resources/RankList asset (ordered by Level, the first from level 1).
/// </summary>
public class RankList : ScriptableObject
{
    public RankInfo[] Ranks;

    static RankList _instance;

    static RankInfo[] All
    {
        get
        {
            if (_instance == null)
                _instance = Resources.Load<RankList>("RankList");
            return _instance.Ranks;
        }
    }

    /// <summary>The rank a player of this level holds.</summary>
    public static RankInfo GetRankInfo(int level)
    {
        var ranks = All;
        var rank = ranks[0];
        for (int i = 1; i < ranks.Length && ranks[i].Level <= level; i++)
            rank = ranks[i];
        return rank;
    }

    /// <summary>The rank that this level brings, or null.</summary>
    public static RankInfo GetRankInfoOnLevel(int level)
    {
        return Array.Find(All, x => x.Level == level);
    }
}
