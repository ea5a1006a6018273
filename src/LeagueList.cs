/*
 * Loads the LeagueList asset on first use and indexes its leagues by ID and its reward sets by
 * league ID. Every accessor calls Init, which returns early once the asset is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/LeagueList", menuName = "GameConfigs/Base/LeagueList", order = 1)]
public class LeagueList : ScriptableObject
{
    private static LeagueList _instance;

    public LeagueInfo[] Leagues;
    public LeagueReward[] LeaguesRewards;

    private static Dictionary<int, LeagueInfo> leaguesDictionary;
    private static Dictionary<int, LeagueReward> rewardsDictionary;

    /// <summary>
    /// Both indexes are filled with Dictionary.Add, so league IDs and reward league IDs must each
    /// be unique.
    /// </summary>
    public static void Init()
    {
        if (_instance != null) return;
        _instance = Resources.Load<LeagueList>("LeagueList");

        leaguesDictionary = new Dictionary<int, LeagueInfo>();
        for (int i = 0; i < _instance.Leagues.Length; i++)
        {
            leaguesDictionary.Add(_instance.Leagues[i].ID, _instance.Leagues[i]);
        }

        rewardsDictionary = new Dictionary<int, LeagueReward>();

        for (int i = 0; i < _instance.LeaguesRewards.Length; i++)
        {
            rewardsDictionary.Add(_instance.LeaguesRewards[i].LeagueID, _instance.LeaguesRewards[i]);
        }
    }

    public static int GetLeagueCount()
    {
        Init();
        return leaguesDictionary.Count;
    }

    public static LeagueInfo GetLeague(int id)
    {
        Init();
        return leaguesDictionary[id];
    }

    /// <summary>
    /// Two-level lookup: the reward set for the league, then entry rewardId within it. An unknown
    /// league throws KeyNotFoundException, and an out-of-range rewardId throws an index exception.
    /// </summary>
    public static Price[] GetRewards(int league, int rewardId)
    {
        Init();

        return rewardsDictionary[league].Rewards[rewardId].Rewards;
    }
}

[System.Serializable]
public class LeagueInfo
{
	public string Name;
	public int ID;
	public Sprite Icon;
}

[System.Serializable]
public class LeagueReward
{
    public int LeagueID;
    public Reward[] Rewards;

    [System.Serializable]
    public class Reward
    {
        public Price[] Rewards;
    }
}
