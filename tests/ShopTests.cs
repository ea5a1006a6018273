/*
 * Checks the shop, premium, currency exchange and fuel flows from the garage's starting purse of
 * 250 coins, 25 crystals and 12 fuel. Store answers are controlled by marking a product as paid
 * for one purchase. Receipt validation is switched off on the purchaser to let a paid purchase be
 * credited. Results are read back through PlayerInfo, the popups and the windows each flow opens.
 */
using System.Linq;
using Dordevel;
using Dordevel.Purchasing;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>A returning player (garage tutorial done) started as the host starts the game, now in the garage.</summary>
    static HungarTopBar StartInGarage()
    {
        BootToGarage();
        return Object.FindObjectOfType<HungarTopBar>();
    }

    static ShopWindow.Pack Card(Component window, string product)
    {
        // Finds the pack card by its product name. The test fails here if the shop has no card for
        // that name.
        return window.GetComponentsInChildren<ShopWindow.Pack>().First(c => c.Purchase.Name == product);
    }

    static float Get(PlayerInfo.Param param)
    {
        return PlayerInfo.Get(param);
    }

    [Fact]
    public void AStorePackAnsweredUnpaidCreditsNothingAndTellsThePlayer()
    {
        StartInGarage().Shop();
        var shop = Object.FindObjectOfType<ShopWindow>();
        Assert.Equal(6, shop.GetComponentsInChildren<ShopWindow.Pack>().Length);
        // The controller logs each product with its store price, which proves the catalog loaded
        // before any card is clicked.
        Assert.Contains("coins_small / 0.99 USD / ", shop.GetComponent<ShopWindowController>().Logger.text);
        var coins = Card(shop, "coins_small");
        Assert.Equal("0.99 USD", coins.Price.text);

        coins.Click();
        EngineLoop.RunSeconds(1);
        // The unpaid answer leaves the starting 250 coins untouched.
        Assert.Equal(250, Get(PlayerInfo.Param.Money));
        var popup = Object.FindObjectOfType<PopupWindow>();
        Assert.True(popup.isActive);
        Assert.Equal(Localizator.s("purchase_failed"), popup.HeadText.text);
        Assert.Empty(Errors);
    }

    [Fact]
    public void APaidPurchaseIsCheckedThenCreditedOnceAndAnAdPackPaysAfterTheVideo()
    {
        StartInGarage().Shop();
        var shop = Object.FindObjectOfType<ShopWindow>();
        var coins = Card(shop, "coins_small");

        // Paid by the test, the receipt validator refuses it: nothing is credited.
        StoreController.MarkPaidForTest("coins_small");
        coins.Click();
        Assert.Equal(250, Get(PlayerInfo.Param.Money));
        // The refusal shows up as one logged error. It is cleared so the final Errors check covers
        // only what comes after it.
        Assert.Equal(new[] { "Validation error for coins_small" }, Errors);
        Errors.Clear();

        // With the receipt check switched off by the test itself, it is credited once and counted into the top bar.
        ((Purchaser)Purchaser.Instance).EnableLocalValidation = false;
        StoreController.MarkPaidForTest("coins_small");
        coins.Click();
        // 250 plus the pack's 1000 coins.
        Assert.Equal(1250, Get(PlayerInfo.Param.Money));
        Assert.NotNull(Object.FindObjectOfType<MoneyGainWindow>());
        EngineLoop.RunSeconds(6);
        Assert.Null(Object.FindObjectOfType<MoneyGainWindow>());
        Assert.NotNull(Object.FindObjectOfType<MoneyMoveToAnimation>());
        // After the gain window and the coin animation, the top bar's money counter catches up to
        // 1250.
        Assert.Equal(1250, Object.FindObjectsOfType<HungarUpperIndicator>().First(c => c.Type == PlayerInfo.Param.Money).CurrentValue);
        // Without a new paid mark the click credits nothing, so each payment is credited only
        // once.
        coins.Click();
        Assert.Equal(1250, Get(PlayerInfo.Param.Money));

        Card(shop, "coins_video").Click();
        // The video pack adds 100 coins after the ad, with no store purchase.
        Assert.Equal(1350, Get(PlayerInfo.Param.Money));
        Assert.Empty(Errors);
    }

    [Fact]
    public void PremiumTimeCountsDownAndStopsFuelCostsAndAds()
    {
        var bar = StartInGarage();
        int ads = 0;
        // Ads are counted from the log line each ad show writes, so the listener is removed before
        // the test ends.
        Application.LogCallback count = (text, trace, type) => { if (text.StartsWith("DordevelPlugin: Show")) ads++; };
        Application.logMessageReceived += count;
        HungarController.ShowAd();
        Assert.Equal(1, ads);

        bar.PremiumShop();
        var premium = Card(Object.FindObjectOfType<PremiumShopWindow>(), "premium_1");
        ((Purchaser)Purchaser.Instance).EnableLocalValidation = false;
        StoreController.MarkPaidForTest("premium_1");
        premium.Click();
        Assert.True(StaticData.IsPremium);
        // premium_1 grants one day, 86400 seconds. The range allows for the time that passes
        // during the click.
        Assert.InRange(StaticData.PremiumTime.TotalSeconds, 86399, 86400);
        EngineLoop.RunSeconds(60);
        // Sixty seconds of game time later the remaining premium time is 86340 seconds, give or
        // take one.
        Assert.InRange(StaticData.PremiumTime.TotalSeconds, 86339, 86341);

        HungarController.ShowAd();
        Assert.Equal(1, ads);
        Object.FindObjectOfType<HungarController>().StartMission();
        // With premium on, starting a mission takes no fuel and the tank stays at 12.
        Assert.Equal(12, Get(PlayerInfo.Param.Fuel));
        Application.logMessageReceived -= count;
        Assert.Empty(Errors);
    }

    [Fact]
    public void MissingCoinsArePaidWithCrystalsOnlyWhenThereAreEnough()
    {
        StartInGarage();
        int bought = 0;
        MoneyExchangeWindow.Show(new Price { Type = PlayerInfo.Param.Money, Value = 5000 }, () => bought++);
        var window = Object.FindObjectOfType<MoneyExchangeWindow>();
        // 5000 missing coins cost 10 crystals, and 9000 cost 18. That is 500 coins to a crystal in
        // both cases.
        Assert.Equal("10", window.PriceText.text);
        window.Buy();
        Assert.Equal(1, bought);
        // 25 minus 10 leaves 15 crystals.
        Assert.Equal(15, Get(PlayerInfo.Param.PremiumMoney));

        MoneyExchangeWindow.Show(new Price { Type = PlayerInfo.Param.Money, Value = 9000 }, () => bought++);
        Assert.Equal("18", window.PriceText.text);
        window.Buy();
        EngineLoop.RunSeconds(1);
        // 18 crystals are more than the 15 left, so the callback does not run and the no_gold
        // popup replaces the exchange window.
        Assert.Equal(1, bought);
        Assert.Equal(15, Get(PlayerInfo.Param.PremiumMoney));
        Assert.False(window.isActive);
        var popup = Object.FindObjectOfType<PopupWindow>();
        Assert.True(popup.isActive);
        Assert.Equal(Localizator.s("no_gold"), popup.HeadText.text);
        Assert.Empty(Errors);
    }

    [Fact]
    public void FuelIsBoughtForCrystalsOrAnAdAndComesBackOverTime()
    {
        StartInGarage();
        PlayerInfo.Set(PlayerInfo.Param.Fuel, 1);
        // With only one fuel, starting a mission opens the fuel window instead of the battle.
        Object.FindObjectOfType<HungarController>().StartMission();
        var window = Object.FindObjectOfType<FuelInfoWindow>();
        Assert.True(window.isActiveAndEnabled);
        Assert.Equal("11", window.CrystalPriceText.text);
        window.BuyForCrystals();
        Assert.Equal(12, Get(PlayerInfo.Param.Fuel));
        // Filling up from 1 fuel cost 11 crystals: 25 becomes 14, and fuel goes to 12.
        Assert.Equal(14, Get(PlayerInfo.Param.PremiumMoney));

        PlayerInfo.Set(PlayerInfo.Param.Fuel, 0);
        PlayerInfo.Set(PlayerInfo.Param.PremiumMoney, 11);
        window.BuyForCrystals();
        // With an empty tank and 11 crystals the purchase is refused, and a popup opens instead.
        Assert.Equal(0, Get(PlayerInfo.Param.Fuel));
        Assert.Equal(11, Get(PlayerInfo.Param.PremiumMoney));
        Assert.True(Object.FindObjectOfType<PopupWindow>().isActive);
        window.WatchAd();
        Assert.Equal(Constants.FUEL_BY_AD, Get(PlayerInfo.Param.Fuel));

        PlayerInfo.Set(PlayerInfo.Param.Fuel, 11);
        EngineLoop.RunSeconds(2);
        // One fuel short of full, the timer counts down from ten minutes, so it reads 9:58 after
        // two seconds.
        Assert.Equal("9:58", window.TimerText.text);
        EngineLoop.RunSeconds(Constants.FUEL_TIME);
        Assert.Equal(12, Get(PlayerInfo.Param.Fuel));
        Assert.Equal(Localizator.s("full_tank"), window.TimerText.text);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ACoinBurstAndAnInfoCardAlreadyInTheSceneShowAndAFadeOutCallsBackWhenDone()
    {
        StartInGarage();
        // Both the burst and the info window are created before anything is shown, so the static
        // show calls find objects that are already in the scene.
        var burst = Object.Instantiate(Resources.Load("Prefab/MoneyMoveToAnimation") as GameObject).GetComponent<MoneyMoveToAnimation>();
        var info = new GameObject("InfoWindow").AddComponent<InfoWindow>();
        var counter = Object.FindObjectsOfType<HungarUpperIndicator>().First(c => c.Type == PlayerInfo.Param.Money);
        MoneyGainWindow.ShowStatic(PlayerInfo.Param.Money, 100, null, counter, 250);
        InfoWindow.ShowGoldStatic();
        EngineLoop.RunSeconds(6);
        // After six seconds the info window is still open at full opacity.
        Assert.Equal((true, 1f), (info.isActive, info.GetComponent<CanvasGroup>().alpha));
        // Each coin of the burst hides as it reaches the counter.
        Assert.All(burst.Images, i => Assert.False(i.gameObject.activeSelf));

        bool faded = false;
        // A bare object with no other components still fades out and calls back within a second.
        new GameObject("Element").AddComponent<EasyHideAnimator>().Hide(() => faded = true);
        EngineLoop.RunSeconds(1);
        Assert.True(faded);
        Assert.Empty(Errors);
    }
}
