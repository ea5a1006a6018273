using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage's tank stand: shows one tank of TankParamsList at a time (the current one first) with its
/// price or its level requirement; a tank whose requirement is met is bought for its price, a bought one
/// is picked as the player's tank. Both are saved.
/// </summary>
public class TankShopWindow : MonoBehaviour
{
    public Text TankName;
    public Image TankIcon;
    public Text PriceText;
    public Text RequirementText;
    public GameObject BuyButton;
    public GameObject SelectButton;
    public GameObject SelectedMark;

    private int _index;

    public void ShowCurrentTank()
    {
        Show(StaticData.PlayerParams.TankID);
    }

    public void Next()
    {
        Show((_index + 1) % TankParamsList.Instant.TankParams.Length);
    }

    private void Show(int index)
    {
        _index = index;
        TankParams tank = TankParamsList.GetTank(index);
        bool bought = StaticData.BoughtTanks.Contains(tank.ID);
        bool current = StaticData.PlayerParams.TankID == tank.ID;

        TankName.text = Localizator.s(tank.Name);
        TankIcon.sprite = tank.Icon;
        PriceText.text = bought ? string.Empty : ((int)tank.Price.Value).ToString();
        RequirementText.text = bought || tank.Requirements.Avaible ? string.Empty : Localizator.s("Lv") + ". " + tank.Requirements.Value;
        BuyButton.SetActive(!bought && tank.Requirements.Avaible);
        SelectButton.SetActive(bought && !current);
        SelectedMark.SetActive(current);
    }

    public void Buy()
    {
        TankParams tank = TankParamsList.GetTank(_index);
        if (StaticData.BoughtTanks.Contains(tank.ID) || !tank.Requirements.Avaible)
            return;

        if (!PlayerInfo.Check(tank.Price))
        {
            if (tank.Price.Type == PlayerInfo.Param.Money)
            {
                // The missing coins can be paid with crystals.
                var missing = new Price { Type = PlayerInfo.Param.Money, Value = tank.Price.Value - PlayerInfo.Get(PlayerInfo.Param.Money) };
                MoneyExchangeWindow.Show(missing, () => { PlayerInfo.Add(missing); Buy(); });
                return;
            }
            string key = tank.Price.Type == PlayerInfo.Param.PremiumMoney ? "no_gold" : "no_money";
            PopupWindow.Show(Localizator.s(key), Localizator.s(key + "_message"), 1);
            return;
        }

        PlayerInfo.Add(-tank.Price);
        StaticData.BoughtTanks.Add(tank.ID);
        StaticData.Save();
        Dordevel.SoundManager.Play("tank_buy");
        Show(_index);
    }

    public void Select()
    {
        TankParams tank = TankParamsList.GetTank(_index);
        if (!StaticData.BoughtTanks.Contains(tank.ID))
            return;

        StaticData.PlayerParams.TankID = tank.ID;
        StaticData.Save();
        Show(_index);
    }
}
