/*
 * Plays the tutorial from a fresh boot through the first-battle tutorial steps and the garage
 * tutorial steps. It checks step numbers, overlays and reports as it goes. Each test either boots
 * fresh or boots into the garage at a saved tutorial step, then moves forward only through the
 * buttons and kills the tutorial waits for. Kill credits the player and can mark the shot as a
 * sniper kill, which the binocular phase counts on.
 */
using System.Linq;
using Dordevel;
using Dordevel.UI;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    static void Kill(TankDuelist target, bool sniper = false)
    {
        var tank = target.MapActiveObject;
        // Full-health damage from the player, with the sniper flag passed through, so the tutorial
        // sees a player kill of the chosen kind.
        tank.Hit(tank.GetHealth(), tank.center, Vector3.zero, WorldController.PlayerMachine, Weapon.WeaponType.Maingun, sniper);
    }

    [Fact]
    public void ANewPlayerDrivesThroughThePointsKillsTheTargetsThenSnipesThemAndIsSentToTheGarage()
    {
        Assert.Equal("Tutorial", Boot());
        // The test waits for the tutorial, the game state and a running clock together, because
        // the first step needs all three.
        Assert.True(EngineLoop.RunUntil(() => PolygonTutorial.isActive && GameController.isGame && Time.timeScale == 1, 300));
        var tutorial = PolygonTutorial.instantiate;
        var ui = WorldController.FightUi;
        Assert.Equal(0, tutorial.Step);
        Assert.False(ui.SpecialShot.gameObject.activeSelf || ui.BinocularsButton.gameObject.activeSelf || ui.TopPanel.gameObject.activeSelf);
        Assert.Equal(0, PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart));

        tutorial.BaseControlMessage.Hide();
        EngineLoop.RunSeconds(0.5f);
        var player = WorldController.PlayerMachine;
        int step = 1;
        foreach (var point in new[] { tutorial.FirstWaypoint, tutorial.SecondWaypoint, tutorial.ThirdWaypoint })
        {
            Assert.Equal((step, true), (tutorial.Step, point.gameObject.activeSelf));
            // At 6 units from a waypoint the step does not advance, and at 4 units it does. The
            // trigger radius therefore lies between the two.
            player.transform.position = point.transform.position + new Vector3(0, 0, 6);
            EngineLoop.Run(3);
            Assert.Equal(step, tutorial.Step);
            player.transform.position = point.transform.position + new Vector3(0, 0, 4);
            EngineLoop.Run(3);
            Assert.Equal(++step, tutorial.Step);
            Assert.False(point.gameObject.activeSelf);
        }
        Assert.True(EngineLoop.RunUntil(() => tutorial.Step == 5, 90));
        Assert.True(ui.SpecialShot.gameObject.activeSelf);

        Kill(tutorial.TargetDuelist0);
        Assert.Equal("1/2", tutorial.NotePanel.Counter.text);
        Kill(tutorial.TargetDuelist1);
        Assert.True(EngineLoop.RunUntil(() => tutorial.Step == 6, 120));
        // For the binocular phase both targets come back alive, and one of them is moved to its
        // sniper position.
        Assert.True(tutorial.TargetDuelist0.MapActiveObject.isActive && tutorial.TargetDuelist1.MapActiveObject.isActive);
        Assert.Equal(tutorial.SniperPosition1.position, tutorial.TargetDuelist1.transform.position);

        // A kill without the binoculars does not count: the tank is back where it fell.
        Kill(tutorial.TargetDuelist0);
        EngineLoop.RunSeconds(2.5f);
        Assert.True(tutorial.TargetDuelist0.MapActiveObject.isActive);
        Assert.Equal("0/2", tutorial.NotePanel.Counter.text);
        ui.Binoculars();
        Kill(tutorial.TargetDuelist0, true);
        Kill(tutorial.TargetDuelist1, true);
        Assert.Equal("2/2", tutorial.NotePanel.Counter.text);
        Assert.True(EngineLoop.RunUntil(() => tutorial.Step == 7, 120));
        // The battle tutorial ends with the garage tutorial at step 7 and with no experience
        // gained.
        Assert.Equal((7, 0f), (HungarTutorial.GetStep(), PlayerInfo.Get(PlayerInfo.Param.Experience)));

        Assert.Equal("Hungar", RunUntilSceneAsked(200));
        EngineLoop.Run(3);
        Assert.True(HungarTutorial.isActive);
        Assert.Equal(HungarTutorial.TutorialState.TechnoWindow, HungarTutorial.State);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheFirstUpgradeIsTheTowerAndOnceItIsInTheTutorialLeadsToTheFirstBattle()
    {
        BootToGarage(7, new PlayerParams { Name = "Tanker", Level = 1 });
        var tutorial = HungarTutorial.instantiate;
        var overlays = tutorial.Container;
        Assert.Equal(Localizator.s("tutorial_upgrade"), overlays.TutorialMessage.Text.text);
        Assert.True(overlays.Hand.gameObject.activeSelf);
        Assert.False(Object.FindObjectOfType<HungarTopBar>().BackButton.interactable);

        Object.FindObjectOfType<HungarBottomBar>().Upgrades();
        var window = Assert.IsType<TechnoWindow>(ScreenController.GetCurrentScreen());
        Assert.Equal((false, true), (overlays.Hand.gameObject.activeSelf, overlays.LineWave.activeSelf));
        var rows = window.GetComponentsInChildren<TechnoListElement>();
        EngineLoop.RunSeconds(1); // the screen redraws its rows twice a second
        // Only the tower row can be used, so the first upgrade has to be the tower.
        Assert.Equal(new[] { Technology.Type.Tower }, rows.Where(r => r.Interactable).Select(r => r.Technology.TechnoType));
        window.TechnoInfo.Buy();
        window.TechnoInfo.ArriveNow();
        EngineLoop.RunSeconds(1);
        // Buying the upgrade and having it arrive at once still leaves the step at 7 until the
        // equipped popup is closed.
        Assert.Equal(7, tutorial.Step);

        window.EquipedPopup.Hide();
        EngineLoop.RunSeconds(2);
        Assert.Equal((8, HungarTutorial.TutorialState.None), (HungarTutorial.GetStep(), HungarTutorial.State));
        Assert.IsType<HungarBottomBar>(ScreenController.GetCurrentScreen());
        Assert.Equal(Localizator.s("tutorial_battle"), overlays.TutorialMessage.Text.text);

        Object.FindObjectOfType<HungarBottomBar>().Missions();
        Assert.Equal("Map1", RunUntilSceneAsked());
        // Starting the mission from the missions button moves the tutorial to step 9 before the
        // battle scene loads.
        Assert.Equal(9, HungarTutorial.GetStep());
        Assert.Empty(Errors);
    }

    [Fact]
    public void BackFromEachTutorialBattleTheGarageShowsTheNextTankThenTheEndAndTheSecondBattleIsTracked()
    {
        // Enough saved experience to reach level 2, so the level-up window opens first and the
        // tank card has to wait for it.
        SavePrefs.SetFloat("PlayerInfo_Experience", Constants.ExpToLevel(2), true);
        BootToGarage(9, new PlayerParams { Name = "Tanker", Level = 1 });
        var tutorial = HungarTutorial.instantiate;
        var card = tutorial.Container.TutorialGetTank;
        Assert.False(card.gameObject.activeSelf);
        Object.FindObjectOfType<LevelUpWindow>().Hide();
        EngineLoop.RunSeconds(1.5f);
        Assert.True(card.gameObject.activeSelf);
        Assert.Equal((Localizator.s("tank_peacemaker"), "Lv. 3", "1500"), (card.Name.text, card.Requirement.text, card.Price.text));
        card.Close();
        // Closing the tank card moves the garage tutorial to step 10 and marks Level0Tutorial as
        // 1.
        Assert.Equal((10, 1), (HungarTutorial.GetStep(), SavePrefs.GetInt("Level0Tutorial")));

        tutorial.GetComponentInParent<HungarController>().StartMission();
        Assert.Equal("Map1", RunUntilSceneAsked());
        Assert.Equal(11, HungarTutorial.GetStep());
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<FightUI.MissionMessage>() != null, 300));
        Object.FindObjectOfType<FightUI.MissionMessage>().Close();
        Assert.True(EngineLoop.RunUntil(() => GameController.isGame && Time.timeScale == 1, 300));
        // Eleven seconds of battle are enough for the tutorial battle stats to be reported once.
        EngineLoop.RunSeconds(11);
        var report = Amplitude.Events.Single(e => e.Name == "tutorial_battle_stats").Properties;
        Assert.Equal(0f, report["kill"]);
        Assert.True((float)report["timeLeft"] < 180);

        GameController.instance.Hungar();
        EngineLoop.RunSeconds(2);
        var note = HungarTutorial.instantiate.Container.TutorialMessage;
        // Back in the garage the step is still 11 while the closing message is on screen. Hiding
        // it jumps to 13 and ends the tutorial.
        Assert.Equal((11, Localizator.s("tutorial_done")), (HungarTutorial.GetStep(), note.Text.text));
        note.Hide();
        EngineLoop.RunSeconds(1);
        Assert.Equal((13, false), (HungarTutorial.GetStep(), HungarTutorial.isActive));
        Assert.Empty(Errors);
    }
}
