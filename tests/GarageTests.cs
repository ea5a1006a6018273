/*
 * Drives the garage through its own windows: the top bar and back navigation, the ad cadence, the
 * root warning, the name and country window, and buying and picking a tank. Each test boots a
 * fresh player with OpenGarage. It then checks both the screen and what was saved locally or sent
 * to the server; ServerRow reads the server side back through DataBaseManager.GetTopLocal.
 */
using System.Collections.Generic;
using System.Linq;
using Dordevel;
using Dordevel.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class GarageTests : GameTest
{
    /// <summary>Boots a player past the tutorial (name and level as given) into the garage and lets it start.</summary>
    static void OpenGarage(string name, int level) => BootToGarage(player: new PlayerParams { Name = name, Level = level });

    /// <summary>The row the server holds for this player, read through the game's own top request.</summary>
    static string[] ServerRow()
    {
        List<string[]> rows = null;
        // The callback must run before GetTopLocal returns, or rows stays null and Single throws.
        // Column 0 is the player id, 1 the name and, as the name test reads it, 3 the region.
        DataBaseManager.GetTopLocal((columns, data) => rows = data);
        return rows.Single(r => r[0] == GameCenterManager.PlayerID);
    }

    [Fact]
    public void GarageOpensWithItsTopBarFilledAndTheTopBarButtonsNavigate()
    {
        OpenGarage("Tanker", 4);

        var bar = Object.FindObjectOfType<HungarTopBar>();
        Assert.Equal("Tanker", bar.GetComponentInChildren<NameTextField>().text);
        Assert.Equal("Lv. 4", bar.LevelText.text);
        Assert.Same(RankList.GetRankInfo(4).Icon, bar.PlayerRankIcon.sprite);
        var counters = bar.GetComponentsInChildren<HungarUpperIndicator>().ToDictionary(i => i.Type, i => i.Text.text);
        Assert.Equal(("250", "25", "12"), (counters[PlayerInfo.Param.Money], counters[PlayerInfo.Param.PremiumMoney], counters[PlayerInfo.Param.Fuel]));
        Assert.IsType<HungarBottomBar>(ScreenController.GetCurrentScreen());
        // On the root screen the back button is hidden. Opening a window from the top bar shows
        // the button, and Back returns to HungarBottomBar and hides it again.
        Assert.False(bar.BackButton.gameObject.activeSelf);
        Assert.Equal("Tanker", ServerRow()[1]);

        bar.PlayerInfo();
        Assert.IsType<PlayerInfoWindow>(ScreenController.GetCurrentScreen());
        Assert.True(bar.BackButton.gameObject.activeSelf && bar.BackButton.interactable);
        bar.Back();
        Assert.IsType<HungarBottomBar>(ScreenController.GetCurrentScreen());
        Assert.False(bar.BackButton.gameObject.activeSelf);

        var ads = new List<string>();
        // ShowAd is observed only through its log lines. Of three calls, only the third asks for
        // the rewarded kind, and none of them may open a popup.
        Application.LogCallback onLog = (text, trace, type) => { if (text.StartsWith("DordevelPlugin: Show")) ads.Add(text); };
        Application.logMessageReceived += onLog;
        for (int i = 0; i < 3; i++)
            HungarController.ShowAd();
        Application.logMessageReceived -= onLog;
        Assert.Equal(new[] { false, false, true }, ads.Select(a => a.Contains("Rewarded")));
        Assert.Null(Object.FindObjectOfType<PopupWindow>());

        // On a rooted device the garage warns as it opens.
        System.Environment.SetEnvironmentVariable("GAME_ROOTED", "1");
        // The variable is read when the garage is entered again, and exactly one popup, titled
        // root_warning, must appear.
        EnterGarageAgain();
        Assert.Equal(Localizator.s("root_warning"), Assert.Single(Object.FindObjectsOfType<PopupWindow>()).HeadText.text);
        Assert.Empty(Errors);
    }

    [Fact]
    public void NameWindowRefusesAnEmptyNameThenSavesAndSendsNameAndCountry()
    {
        OpenGarage("", 1);
        var window = Assert.IsType<PlayerNameWindow>(ScreenController.GetCurrentScreen());

        // A name of only spaces counts as empty: Confirm shows a popup, keeps the saved name empty
        // and leaves the window current.
        window.NameInput.text = "  ";
        window.Confirm();
        Assert.True(Object.FindObjectOfType<PopupWindow>().isActive);
        Assert.Equal("", StaticData.PlayerParams.Name);
        Assert.Same(window, ScreenController.GetCurrentScreen());

        window.ShowFlags();
        var russia = window.FlagsMenu.Elements.Single(e => e.Text.text == "RUSSIA");
        // A tap is a pointer down then up with the same event data. It picks the flag, sets the
        // region to ru and updates the window's flag sprite.
        var tap = new PointerEventData(null);
        russia.OnPointerDown(tap);
        russia.OnPointerUp(tap);
        Assert.Equal("ru", StaticData.PlayerParams.Region);
        Assert.Same(CountryFlagsList.GetFlag("ru"), window.Flag.sprite);

        window.NameInput.text = "Ivan";
        window.Confirm();
        Assert.IsType<HungarBottomBar>(ScreenController.GetCurrentScreen());
        Assert.Equal("Ivan", Object.FindObjectOfType<HungarTopBar>().GetComponentInChildren<NameTextField>().text);
        // The saved params are parsed back through PlayerParams' string constructor, so the saved
        // format is checked along with the values.
        var saved = new PlayerParams(SavePrefs.GetString("PlayerParams_str"));
        Assert.Equal(("Ivan", "ru"), (saved.Name, saved.Region));
        var row = ServerRow();
        Assert.Equal(("Ivan", "ru"), (row[1], row[3]));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TankIsBoughtOnlyWithItsLevelAndPriceThenPickedAndSaved()
    {
        OpenGarage("Tanker", 2);
        var shop = Object.FindObjectOfType<HungarController>().TankShopWindow;
        Assert.True(shop.SelectedMark.activeSelf);
        var tank = TankParamsList.GetTank(1);

        // At level 2 the tank's level requirement is not met. Even with enough money, the buy
        // button stays hidden and Buy adds nothing.
        PlayerInfo.Set(PlayerInfo.Param.Money, tank.Price.Value + 100);
        shop.Next();
        Assert.False(shop.BuyButton.activeSelf);
        shop.Buy();
        Assert.DoesNotContain(1, StaticData.BoughtTanks);

        StaticData.PlayerParams.Level = tank.Requirements.Value;
        PlayerInfo.Set(PlayerInfo.Param.Money, tank.Price.Value - 1);
        // One coin short with no crystals: Buy opens the exchange window, and its Buy shows
        // no_gold and leaves the money untouched. ShowCurrentTank refreshes the shop after the
        // level change.
        PlayerInfo.Set(PlayerInfo.Param.PremiumMoney, 0);
        shop.ShowCurrentTank();
        shop.Next();
        shop.Buy();
        var exchange = Object.FindObjectOfType<MoneyExchangeWindow>();
        exchange.Buy();
        Assert.Equal(Localizator.s("no_gold"), Object.FindObjectOfType<PopupWindow>().HeadText.text);
        Assert.DoesNotContain(1, StaticData.BoughtTanks);
        Assert.Equal(tank.Price.Value - 1, PlayerInfo.Get(PlayerInfo.Param.Money));

        PlayerInfo.Set(PlayerInfo.Param.PremiumMoney, 1);
        // With one crystal the exchange covers the missing coin and the purchase goes through,
        // leaving both balances at zero. The exchange window found earlier is reused.
        shop.Buy();
        exchange.Buy();
        Assert.Equal((0f, 0f), (PlayerInfo.Get(PlayerInfo.Param.Money), PlayerInfo.Get(PlayerInfo.Param.PremiumMoney)));
        Assert.True(shop.SelectButton.activeSelf);
        shop.Select();
        Assert.Equal(1, StaticData.PlayerParams.TankID);
        Assert.Contains(1, SavePrefs.Get<List<int>>("BoughtTanks", null));
        Assert.Equal(1, new PlayerParams(SavePrefs.GetString("PlayerParams_str")).TankID);
        Assert.Empty(Errors);
    }
}
