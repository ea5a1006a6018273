/*
 * Refresh reads the fuel and the time to the next fuel from PlayerInfo and FuelController. It runs
 * on Show, after every gain, and once a second in Update in unscaled time, so the countdown moves
 * while the game is paused. Both ways of getting fuel go through Gain, which adds fuel through
 * FuelController, shows the gain from the old amount through ShopWindow, and redraws.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

/// <summary>
/// Shown when fuel is short: the fuel left, the time to the next restored fuel, a full tank for
/// crystals (Constants.FUEL_BY_CRYSTAL fuel a crystal) or Constants.FUEL_BY_AD fuel for a rewarded video.
/// </summary>
public class FuelInfoWindow : Dordevel.UI.AbstractScreen
{
    public Text FuelText;
    public Text TimerText;
    public Text CrystalPriceText;

    float _timer;

    int CrystalPrice
    {
        // Crystals needed to fill the tank: the missing fuel divided by FUEL_BY_CRYSTAL, rounded
        // up. For example, with a maximum of 100, 35 fuel and 10 fuel per crystal, 65 / 10 = 6.5
        // gives 7.
        get { return Mathf.CeilToInt((Constants.MAX_FUEL - PlayerInfo.Get(PlayerInfo.Param.Fuel)) / Constants.FUEL_BY_CRYSTAL); }
    }

    public override void Show(object[] args = null)
    {
        Refresh();
        base.Show(args);
    }

    public void BuyForCrystals()
    {
        int price = CrystalPrice;
        // A full or overfull tank gives a price of 0 or less, and nothing is bought.
        if (price <= 0)
            return;
        if (!PlayerInfo.Check(PlayerInfo.Param.PremiumMoney, price))
        {
            PopupWindow.Show(Localizator.s("no_gold"), Localizator.s("no_gold_message"), 1, null);
            return;
        }
        PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, -price);
        // Gives price × FUEL_BY_CRYSTAL, truncated to int. Because the price was rounded up, this
        // can exceed the missing fuel: in the example, 7 crystals give 70 for 65 missing.
        Gain((int)(price * Constants.FUEL_BY_CRYSTAL));
    }

    public void WatchAd()
    {
        // Gain is handed to AdsRewardCrutch, and its SetAdsRewardShowed is the callback passed to
        // the plugin. No failure callback is given.
        var crutch = AdsRewardCrutch.CreateAdsRewardCrutch(() => Gain((int)Constants.FUEL_BY_AD));
        DordevelLocator.getPlugin().ShowRewardedVideoAd(crutch.SetAdsRewardShowed, null);
    }

    void Gain(int fuel)
    {
        float before = PlayerInfo.Get(PlayerInfo.Param.Fuel);
        FuelController.AddFuel(fuel);
        ShopWindow.ShowGain(PlayerInfo.Param.Fuel, fuel, before);
        Refresh();
    }

    void Update()
    {
        // Ticks once per whole second of unscaled time; any time beyond 1 s is dropped when _timer
        // resets to 0.
        _timer += Time.unscaledDeltaTime;
        if (_timer >= 1)
        {
            _timer = 0;
            Refresh();
        }
    }

    void Refresh()
    {
        float next = FuelController.SecondsToNext();
        float fuel = PlayerInfo.Get(PlayerInfo.Param.Fuel);
        FuelText.text = fuel.ToString("F0") + "/" + Constants.MAX_FUEL;
        if (fuel >= Constants.MAX_FUEL)
        {
            TimerText.text = Localizator.s("full_tank");
        }
        else
        {
            // Seconds are rounded up, so 64.2 s becomes 65 and shows 1:05.
            var left = TimeSpan.FromSeconds(Mathf.Ceil(next));
            TimerText.text = left.Minutes + ":" + left.Seconds.ToString("00");
        }
        CrystalPriceText.text = CrystalPrice.ToString();
    }
}
