/*
 * Drives a battle and the garage through the game's own entry points, then checks the results
 * through the clock, the scenes, the wallet and the UI. The first test runs pause, quality,
 * resume, retry and home in a fixed order, with one pause window reused each time. The other two
 * tests push experience past level thresholds and check the level-up window that the garage shows.
 * Purse reads coins, crystals and fuel before and after a step, so rewards are checked as
 * differences. Every test ends by asserting that no errors were logged.
 */
using Dordevel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Stat = DeathmatchStatistics.StatParamType;

public class PauseLevelUpTests : GameTest
{
    /// <summary>
    /// Deals damage equal to the target's full current health, so one call always kills it and the
    /// kill is credited to the given attacker.
    /// </summary>
    static void Kill(MapActiveObject target, MapActiveObject by)
    {
        target.Hit(target.GetHealth(), target.center, Vector3.zero, by, Weapon.WeaponType.Maingun, false);
    }

    /// <summary>
    /// Looks up a child by its slash-separated path under the window. The test fails at that call
    /// if the child or the component is missing.
    /// </summary>
    static T Part<T>(Component window, string path) where T : Component
    {
        return window.transform.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// Reads coins, crystals and fuel in one tuple, so a single equality compares all three.
    /// </summary>
    static (float, float, float) Purse()
    {
        return (PlayerInfo.Get(PlayerInfo.Param.Money), PlayerInfo.Get(PlayerInfo.Param.PremiumMoney), PlayerInfo.Get(PlayerInfo.Param.Fuel));
    }

    [Fact]
    public void PauseStopsTheClockResumeRunsItQualityLeadsBackRetryRestartsAndHomeGoesToTheGarage()
    {
        var player = StartBattle();
        var bot = WorldController.TankDuelistMapActiveList[0];
        WorldController.FightUi.Pause();
        var pause = Object.FindObjectOfType<PauseWindow>();
        // Time.time is taken while the game is paused so the test can show the clock did not move
        // during the second that follows.
        float time = Time.time;
        EngineLoop.RunSeconds(1);
        Assert.True(PauseWindow.IsActive);
        Assert.Equal((0f, time), (Time.timeScale, Time.time));

        pause.ShowQuality();
        // The quality window replaces the pause window instead of stacking over it, and closing it
        // brings the pause back with time still stopped.
        Assert.False(pause.gameObject.activeSelf);
        Object.FindObjectOfType<QualityWindow>().Close();
        Assert.True(pause.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);

        pause.Play();
        EngineLoop.RunSeconds(1);
        Assert.False(pause.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Time.time > time);

        Kill(bot, player);
        Assert.False(bot.isActive);
        WorldController.FightUi.Pause();
        // Retry must revive the killed bot and reset the player's score to zero without leaving
        // the battle.
        pause.Retry();
        Assert.True(bot.isActive);
        Assert.Equal((0f, 1f), (DeathmatchStatistics.GetValue(player, Stat.Score), Time.timeScale));
        Assert.True(GameController.isGame);

        WorldController.FightUi.Pause();
        pause.Home();
        // Home asks for the Hungar scene, and the three frames after that let its controller
        // start.
        Assert.Equal("Hungar", RunUntilSceneAsked());
        EngineLoop.Run(3);
        Assert.NotNull(Object.FindObjectOfType<HungarController>());
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ABattlesExperiencePastALevelShowsItsWindowInTheGarageAndPaysItsRewardsOnce()
    {
        var player = StartBattle();
        StaticData.PlayerParams.Level = 2;
        // One point short of level 3, so the kill in the battle carries the player across exactly
        // one threshold.
        PlayerInfo.Set(PlayerInfo.Param.Experience, Constants.ExpToLevel(3) - 1);
        Kill(WorldController.TankDuelistMapActiveList[0], player);
        GameController.instance.GameOver();
        // Read after GameOver and before the garage, so the only change the purse can show is the
        // level-up reward.
        var (money, crystals, fuel) = Purse();
        Object.FindObjectOfType<DeathmatchStatistics>().ToGarage();
        Assert.Equal("Hungar", RunUntilSceneAsked());
        EngineLoop.Run(3);

        var window = Object.FindObjectOfType<LevelUpWindow>();
        Assert.Equal(3, StaticData.PlayerParams.Level);
        Assert.Equal("3", Part<Text>(window, "Level").text);
        Assert.Equal("New rank:  Corporal", Part<Text>(window, "Rewards/Rank").text);
        Assert.Same(RankList.GetRankInfo(3).Icon, Part<Image>(window, "Rewards/Rank/Icon").sprite);
        Assert.Equal(("350 coins", "Full tank"), (Part<Text>(window, "Rewards/List/Money").text, Part<Text>(window, "Rewards/List/Fuel").text));
        Assert.False(window.transform.Find("Rewards/List/Crystals").gameObject.activeSelf);
        // Level 3 pays 350 coins and adds 12 fuel. Crystals stay the same because this level's
        // crystal row is hidden.
        Assert.Equal((money + 350, crystals, fuel + 12), Purse());
        Assert.Equal("Class II upgrades unlocked", Part<Text>(window, "Technologies/Head").text);
        Assert.Same(TechnologiesList.Instance.LevelIcons[0], Part<Image>(window, "Technologies/Icons/1").sprite);
        Assert.Same(TankParamsList.GetTank(1).Icon, Part<Image>(window, "Tanks/Icons/1").sprite);
        Assert.Same(MissionData.Missions[1].Icon, Part<Image>(window, "Maps/Icons/1").sprite);
        // The map icons stop after the first entry, so the window lists only what this level
        // unlocks.
        Assert.False(window.transform.Find("Maps/Icons/2").gameObject.activeSelf);

        // Five NextStep calls take this window through all its sections, and the two seconds that
        // follow let it close.
        for (int i = 0; i < 5; i++)
            window.NextStep();
        EngineLoop.RunSeconds(2);
        Assert.False(window.gameObject.activeSelf);
        EnterGarageAgain();
        Assert.Null(Object.FindObjectOfType<LevelUpWindow>());
        // Entering the garage again shows no second window and pays nothing more, so each reward
        // is paid only once.
        Assert.Equal((money + 350, crystals, fuel + 12), Purse());
        Assert.Empty(Errors);
    }

    [Fact]
    public void TwoLevelsAtOnceShowTwoWindowsInTurnEachPayingItsOwnReward()
    {
        SavePrefs.SetInt("HungarTutorial", 13);
        SavePrefs.SetString("PlayerParams_str", new PlayerParams { Name = "Tanker", Level = 3 }.ToString());
        // Enough saved experience for both level 4 and level 5 at once, so the player starts at
        // level 3 and then reaches 5.
        SavePrefs.SetFloat("PlayerInfo_Experience", Constants.ExpToLevel(4) + Constants.ExpToLevel(5), true);
        Assert.Equal("Hungar", Boot());
        // These are the purse values a fresh save boots with, and later checks are counted from
        // them.
        var (money, crystals, fuel) = (250f, 25f, 12f);
        EngineLoop.Run(3);

        var window = Object.FindObjectOfType<LevelUpWindow>();
        Assert.Equal(("4", "450 coins"), (Part<Text>(window, "Level").text, Part<Text>(window, "Rewards/List/Money").text));
        Assert.False(window.transform.Find("Rewards/Rank").gameObject.activeSelf);
        Assert.Equal("Class III upgrades unlocked", Part<Text>(window, "Technologies/Head").text);
        Assert.Equal((money + 450, crystals, fuel + 12), Purse());
        // The level 4 window closes after three steps and the same window object reopens for level
        // 5.
        window.NextStep();
        window.NextStep();
        window.NextStep();
        EngineLoop.RunSeconds(2);

        Assert.Equal(5, StaticData.PlayerParams.Level);
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal(("5", "5 crystals"), (Part<Text>(window, "Level").text, Part<Text>(window, "Rewards/List/Crystals").text));
        Assert.False(window.transform.Find("Rewards/List/Money").gameObject.activeSelf);
        Assert.Equal("New rank:  Sergeant", Part<Text>(window, "Rewards/Rank").text);
        // Across both windows: 450 coins, then 5 crystals, and 12 fuel each time, which adds up to
        // 24 fuel.
        Assert.Equal((money + 450, crystals + 5, fuel + 24), Purse());
        // Each level takes its own ExpToLevel amount, so the two sums leave the experience at
        // exactly zero.
        Assert.Equal(0, PlayerInfo.Get(PlayerInfo.Param.Experience));
        Assert.Empty(Errors);
    }
}
