/*
 * Drives the garage's upgrade screen end to end through the real scene, clicking rows and buttons
 * and stepping the engine loop in game time. A shared helper seeds the first tank's saved part
 * levels, boots into the garage and opens the screen. The tests then check money, crystals, saved
 * prefs and static delivery state after each step. They cover buying, timed delivery picked up on
 * garage entry, equipping, paying crystals to arrive at once, refusals, the top level, and the
 * camera's wall check.
 */
using System.Collections.Generic;
using System.Linq;
using Dordevel;
using Dordevel.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class UpgradeTests : GameTest
{
    /// <summary>Boots a player past the tutorial into the garage, then opens the upgrade screen from the bottom bar.</summary>
    static TechnoWindow OpenUpgrades(int level, string technologies = null)
    {
        // With null the saved part levels are left as they are; otherwise each digit becomes one
        // slot, so "20000" seeds {2,0,0,0,0}.
        if (technologies != null)
            SavePrefs.Set("Technologies_Tank0", technologies.Select(c => c - '0').ToArray());
        BootToGarage(player: new PlayerParams { Name = "Tanker", Level = level });
        Object.FindObjectOfType<HungarBottomBar>().Upgrades();
        return Assert.IsType<TechnoWindow>(ScreenController.GetCurrentScreen());
    }

    /// <summary>
    /// Single throws unless exactly one row has that type, so a duplicated or missing row fails the
    /// test here.
    /// </summary>
    static TechnoListElement Row(TechnoWindow window, Technology.Type type) =>
        window.GetComponentsInChildren<TechnoListElement>().Single(e => e.Technology.TechnoType == type);

    /// <summary>
    /// Rows are matched by GameObject name, not by any stat field.
    /// </summary>
    static TechnoTankParamElem StatRow(TechnoWindow window, string stat) =>
        window.TankParams.GetComponentsInChildren<TechnoTankParamElem>().Single(e => e.name == stat);

    static float Money => PlayerInfo.Get(PlayerInfo.Param.Money);

    [Fact]
    public void APartIsBoughtDeliveredOnGarageEntryThenEquippedAndTheStatRisesAsPreviewed()
    {
        var window = OpenUpgrades(1);
        Row(window, Technology.Type.Engine).Click();
        Row(window, Technology.Type.Armor).Click();
        var health = StatRow(window, "Health");
        // Selecting Armor previews its next level on Health only.
        Assert.Equal(("333", "+33"), (health.Value.text, health.DeltaValue.text));
        // Speed is untouched by armor, so its delta label stays hidden.
        Assert.False(StatRow(window, "Speed").DeltaValue.gameObject.activeSelf);

        var info = window.TechnoInfo;
        Assert.Equal("100", info.BuyPrice.text);
        info.Buy();
        // The 100 price is taken at once, before the part arrives.
        Assert.Equal(150, Money);
        Assert.True(info.DeliveryButton.activeSelf);
        Assert.Equal("Arrival: 0:01:00", info.DeliveryTimer.text);

        // Out of the screen the delivery is only checked when the garage is entered again.
        Object.FindObjectOfType<HungarTopBar>().Back();
        // One second past the 60 s timer, yet nothing is delivered while the player is outside the
        // screen.
        EngineLoop.RunSeconds(61);
        Assert.Empty(StaticData.TechnologiesDelivered);
        var garage = Object.FindObjectOfType<HungarController>();
        StaticData.CurrentScene = "Hungar";
        // Reloading the garage scene is what triggers the delivery check.
        StaticController.LoadLevel.LoadScene();
        // The old controller becomes null once the reload has destroyed it.
        Assert.True(EngineLoop.RunUntil(() => garage == null, 300));
        Assert.Null(StaticData.TechnologyDelivery);
        // The pending delivery moved into the delivered list as a single entry, without raising
        // the part's level.
        Assert.Equal(new[] { (0, 0) }, StaticData.TechnologiesDelivered.Select(d => (d.Key, d.Value)));
        Assert.Equal(150, Money);

        EngineLoop.RunSeconds(2);
        Object.FindObjectOfType<HungarBottomBar>().Upgrades();
        window = Object.FindObjectOfType<TechnoWindow>();
        info = window.TechnoInfo;
        // A delivered but unequipped part shows a warning on its row.
        Assert.True(Row(window, Technology.Type.Armor).Warning.activeSelf);
        Assert.True(info.EquipButton.activeSelf);
        info.Equip();
        // Only equipping raises the level, here the first slot of tank 0 to 1.
        Assert.Equal(1, StaticData.Technologies[0][0]);
        Assert.Equal(110f, new TankParamsManager(0, StaticData.Technologies[0]).GetValue(TankStat.StatType.Health), 3);
        health = StatRow(window, "Health");
        // The current value absorbed the previewed rise, and the preview now shows the following
        // level.
        Assert.Equal(("367", "+33"), (health.Value.text, health.DeltaValue.text));
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, SavePrefs.Get<int[]>("Technologies_Tank0", null));
        // Equipping also clears the saved delivered list.
        Assert.Empty(SavePrefs.Get<List<ValuePair<int, int>>>("TechnologiesDelivered", null));

        var popup = window.EquipedPopup;
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("LEVEL 1", popup.LevelText.text);
        // The stat climbs once the popup's fade (0.4 s) and its show clip (1 s) have played.
        EngineLoop.RunSeconds(1.2f);
        Assert.False(popup.UpArrow.gameObject.activeSelf);
        EngineLoop.RunSeconds(3);
        Assert.Equal("367", popup.StatValue.text);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ArriveNowCostsACrystalPerHourLeftPlusOneAndTheTopLevelSellsNoMore()
    {
        ((Dictionary<string, double>)Social.Achievements).Clear(); // the sign-in stand-in keeps progress for the whole run
        var window = OpenUpgrades(4, "20000");
        PlayerInfo.Set(PlayerInfo.Param.Money, 1000);
        var info = window.TechnoInfo;
        info.Buy();
        // From 1000, level 3 costs 700, leaving 300.
        Assert.Equal(300, Money);
        // 1800 s delivery, 360 s waited: 1440 s left cost (int)(1440 / 360 + 1) = 5 crystals.
        EngineLoop.RunSeconds(360);
        Assert.Equal("5", info.DeliveryPrice.text);
        // Arrive-now skips the equip step and raises the level directly.
        info.ArriveNow();
        Assert.Equal(100, Social.Achievements["achievement_first_upgrade"]);
        Assert.Equal(20, PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        // Level 3 is the top here, as the max-level label below confirms.
        Assert.Equal(3, StaticData.Technologies[0][0]);
        Assert.Null(StaticData.TechnologyDelivery);
        Assert.Equal(3, SavePrefs.Get<int[]>("Technologies_Tank0", null)[0]);
        Assert.True(window.EquipedPopup.gameObject.activeSelf);

        Assert.Equal(Localizator.s("MaxLevel").ToUpper(), info.ActionText.text);
        Assert.False(info.BuyButton.activeSelf || info.DeliveryButton.activeSelf || info.EquipButton.activeSelf);
        Assert.False(StatRow(window, "Health").DeltaValue.gameObject.activeSelf);
        // A delivery of a part already at its top level is dropped.
        StaticData.TechnologyDelivery = new ValueTriple<int, long, int>(0, SynchronizedTime.Time.Ticks, 0);
        TechnoWindow.CheckDelivery();
        Assert.Null(StaticData.TechnologyDelivery);
        Assert.Empty(StaticData.TechnologiesDelivered);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TooLittleMoneyASecondDeliveryAndTooFewCrystalsAreRefused()
    {
        var window = OpenUpgrades(2);
        var info = window.TechnoInfo;
        PlayerInfo.Set(PlayerInfo.Param.Money, 99);
        // 99 is one short of the 100 price, so nothing is taken or scheduled.
        info.Buy();
        var popup = Object.FindObjectOfType<PopupWindow>();
        Assert.Equal(Localizator.s("no_money"), popup.HeadText.text);
        Assert.Equal(99, Money);
        Assert.Null(StaticData.TechnologyDelivery);

        PlayerInfo.Set(PlayerInfo.Param.Money, 1000);
        info.Buy();
        Row(window, Technology.Type.Gun).Click();
        // Only one delivery may be pending: the Gun purchase is refused and money stays at 900.
        info.Buy();
        Assert.Equal(Localizator.s("TechnoDelivery"), popup.HeadText.text);
        Assert.Equal((900, 0), (Money, StaticData.TechnologyDelivery.Key));

        Row(window, Technology.Type.Armor).Click();
        PlayerInfo.Set(PlayerInfo.Param.PremiumMoney, 0);
        // With no crystals the Armor delivery is neither finished nor cancelled.
        info.ArriveNow();
        Assert.Equal(Localizator.s("no_gold"), popup.HeadText.text);
        Assert.Equal(0, StaticData.Technologies[0][0]);
        Assert.NotNull(StaticData.TechnologyDelivery);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheCameraMovedToAPartsViewStopsShortOfAWallOnItsLongerWay()
    {
        var window = OpenUpgrades(1);
        // The garage's camera rig as its scene holds it: the camera 10 behind its turning point, the armor's view 20.
        var rig = new GameObject("CameraRig").AddComponent<HungarCamera>();
        rig.transform.position = new Vector3(0, 0, 1000);
        rig.CameraTransform.parent = rig.RotatePoint;
        rig.CameraTransform.localPosition = new Vector3(0, 0, -10);
        rig.CameraPositions = new[] { HungarCamera.CameraPositionType.Center, HungarCamera.CameraPositionType.Armor }
            .Select((type, i) => new HungarCamera.CameraPositionParams { Type = type, CameraPosition = new Vector3(0, 0, -10 - 10 * i), LockRotation = true }).ToArray();
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        wall.size = new Vector3(10, 10, 1);
        // The wall, 1 thick, spans z 984.5 to 985.5, between the camera's start and the armor
        // view.
        wall.transform.position = new Vector3(0, 0, 985);
        EngineLoop.Run(1);
        Row(window, Technology.Type.Armor).Click();
        EngineLoop.RunSeconds(3);
        // The camera moved toward the view but halted on the near side of the wall.
        Assert.InRange(rig.CameraTransform.position.z, 985.5f, 990);
        Assert.Empty(Errors);
    }
}
