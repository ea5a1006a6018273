using System;
using UnityEngine;

public static class RankList
{
    public static RankInfo GetRankInfo(int rank) { return null; }
    public static RankInfo GetRankInfoOnLevel(int level) { return null; }
}
