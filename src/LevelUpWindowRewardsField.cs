/*
 * Rewards panel of the level-up popup. Init shows a new-rank row when the current level grants a
 * rank, and a resources block for fuel, money and crystals. It grants those resources to the
 * player at once and logs one analytics event per resource. Active is set if any row is shown and
 * cleared by Showed once the popup has displayed the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelUpWindowRewardsField : MonoBehaviour
{
    [SerializeField]
    GameObject rankObject;
    [SerializeField]
    Image rankIcon;
    [SerializeField]
    Text rankText;
    [SerializeField]
    GameObject rewardsObject;
    [SerializeField]
    GameObject moneyObject;
    [SerializeField]
    Text moneyCount;
    [SerializeField]
    GameObject crystalObject;
    [SerializeField]
    Text crystalCount;
    [SerializeField]
    GameObject fuelObject;
    [SerializeField]
    Text fuelText;

    private bool active;

    public bool Active
    {
        get
        {
            return active;
        }
    }

    public void Init()
    {
        active = false;

        // Null when the current level brings no new rank.
        RankInfo rankInfo = RankList.GetRankInfoOnLevel(StaticData.PlayerParams.Level);
        if (rankInfo != null)
        {
            rankObject.SetActive(true);
            rankIcon.sprite = rankInfo.Icon;
            rankText.text = Localizator.s("new_rank") + "  " + Localizator.s(rankInfo.Name);
            active = true;
        }
        else
            rankObject.SetActive(false);

        LevelUpReward levelUpReward = LevelUpRewardsList.GetReward(StaticData.PlayerParams.Level);
        // The resources block appears if at least one reward is present; each resource row is then
        // shown or hidden on its own.
        if (levelUpReward.Fuel || levelUpReward.Money > 0 || levelUpReward.Crystals > 0)
        {
            rewardsObject.SetActive(true);

            Dictionary<string, object> properties;

            if (levelUpReward.Fuel)
            {
                fuelObject.SetActive(true);
                fuelText.text = Localizator.s("full_tank");
                // A full tank adds the maximum fuel amount, cast to int.
                FuelController.AddFuel((int)Constants.MAX_FUEL);

                properties = new Dictionary<string, object>();
                properties.Add("type", "level");
                properties.Add("value", Constants.MAX_FUEL);
                // Read after the grant, so remain holds the balance including this reward.
                properties.Add("remain", PlayerInfo.Get(PlayerInfo.Param.Fuel));
                Amplitude.Instance.logEvent("spawn_fuel", properties);

                active = true;
            }
            else
                fuelObject.SetActive(false);
            if (levelUpReward.Money > 0)
            {
                moneyObject.SetActive(true);
                // F0 formats the amount with no decimal places.
                moneyCount.text = levelUpReward.Money.ToString("F0") + " " + Localizator.s("coins_levelup").ToLower();
                PlayerInfo.Add(PlayerInfo.Param.Money, levelUpReward.Money);

        		properties = new Dictionary<string, object>();
        		properties.Add("type", "level");
        		properties.Add("value", levelUpReward.Money);
        		properties.Add("remain", PlayerInfo.Get(PlayerInfo.Param.Money));
        		Amplitude.Instance.logEvent("spawn_money", properties);

                active = true;
            }
            else
                moneyObject.SetActive(false);
            if (levelUpReward.Crystals > 0)
            {
                crystalObject.SetActive(true);
                crystalCount.text = levelUpReward.Crystals.ToString("F0") + " " + Localizator.s("crystals_levelup").ToLower();
                PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, levelUpReward.Crystals);

                properties = new Dictionary<string, object>();
                properties.Add("type", "level");
                properties.Add("value", levelUpReward.Crystals);
                properties.Add("remain", PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
                Amplitude.Instance.logEvent("spawn_crystal", properties);

                active = true;
            }
            else
                crystalObject.SetActive(false);

        }
        else
            rewardsObject.SetActive(false);
        

    }

    /// <summary>
    /// Called by the popup once this panel has been displayed, so the next NextStep skips it.
    /// </summary>
    public void Showed()
    {
        active = false;
    }
}
