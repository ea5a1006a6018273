/*
 * Fills the detail panel for the technology selected in TechnoWindow and carries out its purchase
 * actions. Show reads the player's saved level for the current tank and the delivery data in
 * StaticData. It then puts the panel into one of five states: equip a delivered upgrade, wait for
 * delivery with a crystal price to arrive now, buy, locked by a requirement, or max level. Show
 * also stores the technology, level and tank class. Buy, ArriveNow and Equip depend on those
 * fields, so Show must have run for the same technology first. Each action changes StaticData,
 * saves it, logs an analytics event and calls TechnoWindow.Refresh, which calls Show again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class TechnoInfo : MonoBehaviour
{
    /// <summary>
    /// This is the premium-currency cost per remaining delivery second. It is used both for the
    /// displayed arrive-now price and for the amount charged in ArriveNow.
    /// </summary>
    const float arriveNowKoef = 0.002777777778f;

    /// <summary>
    /// TechnoWindow.Show assigns this shared reference. Buy, ArriveNow and Equip rely on it being
    /// set.
    /// </summary>
    public static TechnoWindow TechnoWindow;
    public Text Name;
    public Text Description;
    public Text DeliveryTimer;
    public Text ActionText;
    public Image LevelIcon;
    public Image Icon;

    public GameObject DeliveryButton;
    public GameObject BuyButton;
    public GameObject EquipButton;

    public Text DeliveryPrice;
    public Text BuyPrice;

    public Color ActionBuyColor;
    public Color ActionDeliveryColor;
    public Color ActionEquipColor;
    public Color ActionDefaultColor;

    public Text RequestText;
    public Text RequestText2;

    public Image LockIcon;

    private Technology technology;
    private int level;
    private int tankClass;

    public void Show(Technology technology, int tankClass)
    {
        this.technology = technology;
        this.tankClass = tankClass;
        // The stored level is clamped to the range 0 to Levels.Length. A value equal to
        // Levels.Length means the maximum level has been reached.
        level = StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID];
        if (level < 0)
            level = 0;
        if (level > technology.TankClass[tankClass].Levels.Length)
            level = technology.TankClass[tankClass].Levels.Length;
        // At max level the icon index is capped at the last level index. For example, with 3
        // levels a stored level of 3 uses icon 2.
        LevelIcon.sprite = TechnologiesList.Instance.LevelIcons[(level >= technology.TankClass[tankClass].Levels.Length ? technology.TankClass[tankClass].Levels.Length - 1 : level)];
        Name.text = Localizator.s(technology.Name);
        Description.text = Localizator.s(technology.Description);
        Icon.sprite = technology.SmallIcon;
        RequestText.gameObject.SetActive(false);
        RequestText2.gameObject.SetActive(false);
        LockIcon.gameObject.SetActive(false);

        // A delivered but not yet equipped entry for this technology on the current tank takes
        // priority over every other state, and Show returns right after setting the Equip state.
        for (int i = 0; i < StaticData.TechnologiesDelivered.Count; i++)
        {
            if (StaticData.TechnologiesDelivered[i].Key == technology.ID && StaticData.TechnologiesDelivered[i].Value == StaticData.PlayerParams.TankID)
            {
                ActionText.text = Localizator.s("Equip").ToUpper();
                ActionText.color = ActionEquipColor;
                DeliveryTimer.gameObject.SetActive(false);
                DeliveryButton.SetActive(false);
                BuyButton.SetActive(false);
                EquipButton.gameObject.SetActive(true);
                return;
            }
        }
        // Levels[level] is the next level to acquire. That is why the level must be below
        // Levels.Length before it can be indexed.
        if (level < technology.TankClass[tankClass].Levels.Length)
        {
            if (technology.TankClass[tankClass].Levels[level].Requirement.Avaible)
            {
                // Only one pending delivery exists at a time. Its Key is the technology ID, Value
                // is the start time in ticks, and SecondValue is the tank ID. It counts as this
                // panel's delivery only when both the technology and the tank match.
                if (StaticData.TechnologyDelivery != null && StaticData.TechnologyDelivery.Key == technology.ID && StaticData.TechnologyDelivery.SecondValue == StaticData.PlayerParams.TankID)
                {
                    TimeSpan timeSpan = new TimeSpan(SynchronizedTime.Time.Ticks - StaticData.TechnologyDelivery.Value);
                    // The remaining seconds are the level's DeliverySeconds minus the seconds
                    // elapsed since the delivery started, measured on SynchronizedTime.
                    int timer = technology.TankClass[tankClass].Levels[level].DeliverySeconds - (int)timeSpan.TotalSeconds;
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(Localizator.s("Arrival"));
                    stringBuilder.Append(": ");
                    // The timer is printed as hours, then minutes and seconds padded to two
                    // digits. For example, 3725 seconds left gives 1, then 3725 % 3600 = 125 gives
                    // 02, then 125 % 60 = 5 gives 05, which reads "1:02:05".
                    stringBuilder.Append((timer / 3600).ToString("#0"));
                    stringBuilder.Append(":");
                    timer %= 3600;
                    stringBuilder.Append((timer / 60).ToString("00"));
                    stringBuilder.Append(":");
                    timer %= 60;
                    stringBuilder.Append(timer.ToString("00"));
                    DeliveryTimer.text = stringBuilder.ToString();
                    ActionText.text = Localizator.s("ArrivalNow").ToUpper();
                    ActionText.color = ActionDeliveryColor;

                    DeliveryButton.SetActive(true);
                    DeliveryTimer.gameObject.SetActive(true);
                    BuyButton.SetActive(false);
                    // The price is the remaining seconds times arriveNowKoef plus one, with any
                    // fraction cut off by the int cast. For example, 1000 seconds left gives 2.78
                    // + 1 = 3.78, which becomes 3.
                    DeliveryPrice.text = ((int)((technology.TankClass[tankClass].Levels[level].DeliverySeconds - (int)timeSpan.TotalSeconds) * arriveNowKoef + 1)).ToString();
                    EquipButton.gameObject.SetActive(false);
                }
                else
                {
                    DeliveryTimer.gameObject.SetActive(false);
                    DeliveryButton.SetActive(false);
                    ActionText.text = Localizator.s("buy").ToUpper();
                    ActionText.color = ActionBuyColor;
                    BuyPrice.text = technology.TankClass[tankClass].Levels[level].Price.ToString();
                    EquipButton.gameObject.SetActive(false);
                    BuyButton.SetActive(true);
                }
            }
            else
            {
                ActionText.text = Localizator.s("NotAvaible").ToUpper();
                ActionText.color = ActionDefaultColor;
                DeliveryTimer.gameObject.SetActive(false);
                DeliveryButton.SetActive(false);
                BuyButton.SetActive(false);
                RequestText.text = Localizator.s("Request") + ":";
                // When the next level's requirement is not available, its ToString text is shown
                // next to the lock icon, and no action button is shown.
                RequestText2.text = technology.TankClass[tankClass].Levels[level].Requirement.ToString();
                RequestText.gameObject.SetActive(true);
                RequestText2.gameObject.SetActive(true);
                LockIcon.gameObject.SetActive(true);
                EquipButton.gameObject.SetActive(false);
            }
        }
        else
        {
            ActionText.text = Localizator.s("MaxLevel").ToUpper();
            ActionText.color = ActionDefaultColor;
            DeliveryTimer.gameObject.SetActive(false);
            DeliveryButton.SetActive(false);
            BuyButton.SetActive(false);
            EquipButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Any pending delivery, even one for another technology or tank, blocks a new purchase. In
    /// that case only a message popup is shown.
    /// </summary>
    public void Buy()
    {
        if (StaticData.TechnologyDelivery != null)
        {
            PopupWindow.Show(Localizator.s("TechnoDelivery"), Localizator.s("TechnoDelivery_message"), 1);
        }
        else
        {
            if (PlayerInfo.Check(PlayerInfo.Param.Money, technology.TankClass[tankClass].Levels[level].Price))
            {
                PlayerInfo.Add(PlayerInfo.Param.Money, -technology.TankClass[tankClass].Levels[level].Price);
                // Buying never raises the level directly. It only starts a delivery stamped with
                // the current synchronized time. CheckDelivery later moves the delivery to
                // TechnologiesDelivered, and Equip raises the level from there.
                StaticData.TechnologyDelivery = new ValueTriple<int, long, int>(technology.ID, SynchronizedTime.Time.Ticks, StaticData.PlayerParams.TankID);
                StaticData.Save();
                Dordevel.SoundManager.Play("UpgradeBuy", false);
                Amplitude.Instance.logEvent("tech_buy", new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"type", technology.TechnoType.ToString()},
                    {"tech_level", level},
                    {"battle_count", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart)},
                    {"level", StaticData.PlayerParams.Level},
                    {"tank_name", TankParamsList.Instant.TankParams[StaticData.PlayerParams.TankID].Name}
                });
                TechnoWindow.Refresh(technology);
            }
            else
            {
                PopupWindow.Show(Localizator.s("no_money"), Localizator.s("no_money_message"), 1);
            }
        }
    }

    /// <summary>
    /// The pending delivery's technology must match this panel's technology. The crystal cost is
    /// recomputed from the current time using the same formula as the displayed price.
    /// </summary>
    public void ArriveNow()
    {
        if (StaticData.TechnologyDelivery != null && StaticData.TechnologyDelivery.Key == technology.ID)
        {
            TimeSpan timeSpan = new TimeSpan(SynchronizedTime.Time.Ticks - StaticData.TechnologyDelivery.Value);
            int goldCost = (int)((technology.TankClass[tankClass].Levels[level].DeliverySeconds - (int)timeSpan.TotalSeconds) * arriveNowKoef + 1);
            if (PlayerInfo.Check(PlayerInfo.Param.PremiumMoney, goldCost))
            {
                PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, -goldCost);
                // Arriving now raises the level immediately and clears the pending delivery. It
                // skips the TechnologiesDelivered list entirely, so Equip is never needed in this
                // path.
                StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]++;
                StaticData.TechnologyDelivery = null;
                StaticData.Save();
                Dordevel.SoundManager.Play("UpgradeDelivered", false);
                Amplitude.Instance.logEvent("tech_install_crystall", new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"type", technology.TechnoType.ToString()},
                    {"tech_level", StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]},
                    {"battle_count", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart)},
                    {"level", StaticData.PlayerParams.Level},
                    {"tank_name", TankParamsList.Instant.TankParams[StaticData.PlayerParams.TankID].Name}
                });
                TechnoWindow.Refresh(technology);
                // EquipedPopup receives the level after the increment. This is what lets it
                // rebuild the previous value by subtracting one.
                TechnoWindow.EquipedPopup.Show(technology, StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]);
                AchivmentsManager.UpgradesChanged();
            }
            else
            {
                PopupWindow.Show(Localizator.s("no_gold"), Localizator.s("no_gold_message"), 1);
            }
        }
    }

    /// <summary>
    /// Equip uses the first delivered entry matching this technology and the current tank. It
    /// raises the level by one, removes that entry and returns, so each call consumes only one
    /// entry.
    /// </summary>
    public void Equip()
    {
        for (int i = 0; i < StaticData.TechnologiesDelivered.Count; i++)
        {
            if (StaticData.TechnologiesDelivered[i].Key == technology.ID && StaticData.TechnologiesDelivered[i].Value == StaticData.PlayerParams.TankID)
            {
                StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]++;
                StaticData.TechnologiesDelivered.RemoveAt(i);
                StaticData.Save();
                Dordevel.SoundManager.Play("UpgradeDelivered", false);
                Amplitude.Instance.logEvent("tech_install_time", new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"type", technology.TechnoType.ToString()},
                    {"tech_level", StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]},
                    {"battle_count", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart)},
                    {"level", StaticData.PlayerParams.Level},
                    {"tank_name", TankParamsList.Instant.TankParams[StaticData.PlayerParams.TankID].Name}
                });
                TechnoWindow.Refresh(technology);
                TechnoWindow.EquipedPopup.Show(technology, StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]);
                AchivmentsManager.UpgradesChanged();
                return;
            }
        }
    }
}
