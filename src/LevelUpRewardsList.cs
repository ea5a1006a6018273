/*
 * Level-up reward data; GetReward computes rewards from the level alone, without reading the
 * loaded asset's items.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelUpReward
{
    public int Money = 0;
    public int Crystals = 0;
    public bool Fuel = true;
}

[CreateAssetMenu(fileName = "Assets/Resources/LevelUpRewardsList", menuName = "GameConfigs/Base/LevelUpRewardsList", order = 1)]
public class LevelUpRewardsList : ScriptableObject
{
    private static LevelUpRewardsList _current;

    public List<LevelUpReward> items;

    public static void Init()
    {
        if (_current != null) return;

        _current = Resources.Load<LevelUpRewardsList>("LevelUpRewardsList");
    }

    /// <summary>
    /// Every fifth level gives 5 crystals per five levels, and other levels give money. Level 10
    /// gives 10 crystals; level 7 gives 250 + 100*5 = 750 money. Fuel stays at its default of true.
    /// </summary>
    public static LevelUpReward GetReward(int level)
    {
        LevelUpReward reward = new LevelUpReward();

        if (level % 5 == 0)
        {
            reward.Crystals = 5 * (level / 5);
        }
        else
        {
            reward.Money = 250 + 100 * (level - 2); 
        }

        return reward;
    }
}
