/*
 * Runs one check for each of several separate behaviours: kill rewards counted into the player
 * stats, achievement progress, delivery times, bot sight, and the league countdown. Each test sets
 * its inputs through saved prefs or live objects before or after booting, then asserts a single
 * outcome. The achievement tests clear the shared achievement dictionary first, because its
 * contents stay for the whole test run.
 */
using System;
using System.Collections.Generic;
using Dordevel;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Slips of the first commit (issue 15), each through its job.</summary>
public class SlipTests : GameTest
{
    [Fact]
    public void ADestroyedObjectsMoneyAndCrystalsAreCountedOnceInThePlayersStats()
    {
        StartBattle();
        var bot = WorldController.TankDuelistMapActiveList[0];
        // One kill carries both a coin reward and a crystal reward, so each stat can be checked
        // for exactly one increase.
        bot.Reward = new[] { new Price { Type = PlayerInfo.Param.Money, Value = 50 }, new Price { Type = PlayerInfo.Param.PremiumMoney, Value = 2 } };
        float money = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.MoneyGain), crystals = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.PremiumMoneyGain);
        // The hit passes no attacker, yet the rewards still go into the player's stats.
        bot.Hit(bot.GetHealth(), bot.center, Vector3.zero);
        Assert.Equal(money + 50, PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.MoneyGain));
        Assert.Equal(crystals + 2, PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.PremiumMoneyGain));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ACountAchievementReportsItsShareOfTheCount()
    {
        ((Dictionary<string, double>)Social.Achievements).Clear(); // the sign-in stand-in keeps progress for the whole run
        BootToGarage();
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchStart, 1);
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchStart, 1);
        Assert.Equal(100, Social.Achievements["achievement_first_battle"]);
        // Two battles out of ten are reported as 20 percent.
        Assert.Equal(20, Social.Achievements["achievement_10_battles"]);
        AchivmentsManager.UpgradesChanged();
        // Calling the upgrade check with nothing upgraded reports both upgrade achievements at
        // zero.
        Assert.Equal(0, Social.Achievements["achievement_first_upgrade"]);
        Assert.Equal(0, Social.Achievements["achievement_top_upgrade"]);
        Assert.Empty(Errors);
    }

    [Fact]
    public void BattlesCountedBeforeTheAchievementListLoadsAreReportedThenAndCountingGoesOn()
    {
        ((Dictionary<string, double>)Social.Achievements).Clear(); // the sign-in stand-in keeps progress for the whole run
        // One battle is saved before boot and must be reported when the achievement list loads.
        SavePrefs.SetFloat("PlayerStats_DeathMatchStart", 1);
        BootToGarage();
        Assert.Equal(100, Social.Achievements["achievement_first_battle"]);
        Assert.Equal(10, Social.Achievements["achievement_10_battles"]);
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchStart, 1);
        Assert.Equal(20, Social.Achievements["achievement_10_battles"]);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ADeliveryTakesTheTimeOfTheTankItWasBoughtFor()
    {
        // An armor part for tank 1 (class 1: 300 s) bought 100 s ago while tank 0 (class 0: 60 s) is driven.
        SavePrefs.Set("BoughtTanks", new List<int> { 0, 1 });
        SavePrefs.Set("TechnologyDelivery", new ValueTriple<int, long, int>(0, DateTime.UtcNow.AddSeconds(-100).Ticks, 1));
        BootToGarage();
        Assert.NotNull(StaticData.TechnologyDelivery);
        // 100 seconds before boot plus 205 seconds here gives 305, just past the 300 seconds tank
        // 1's class needs.
        EngineLoop.RunSeconds(205);
        TechnoWindow.CheckDelivery();
        // The first delivered entry is technology 0 for tank 1, which is the tank it was bought
        // for.
        Assert.Equal((0, 1), (StaticData.TechnologiesDelivered[0].Key, StaticData.TechnologiesDelivered[0].Value));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ABotSeesPastAnObstacleInFrontOfItsBodyThroughItsSpareRay()
    {
        var player = StartBattle();
        var bot = WorldController.TankDuelistMapActiveList[0];
        bot.transform.position = player.position + player.transform.forward * 30;
        // The second bot is moved 2000 units to the side so that only the first bot can be the one
        // seen.
        WorldController.TankDuelistMapActiveList[1].transform.position = player.position + Vector3.right * 2000;
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        wall.size = Vector3.one * 4;
        // A 4-unit box is placed 5 units from the bot toward the player, so it blocks the direct
        // line between their centers.
        wall.transform.position = bot.center + (player.center - bot.center).normalized * 5;
        Assert.Same(player, WorldController.TankDuelistList[0].GetAttackTarget());
        Assert.Empty(Errors);
    }

    [Fact]
    public void OnMondayBeforeThreeTheLeagueCountdownEndsThatMorning()
    {
        // No time server: the saved synchronized time, a coming Monday at 02:30, is later than the device's.
        Environment.SetEnvironmentVariable("GAME_HOSTS", "time.example=127.0.0.1:1," + Environment.GetEnvironmentVariable("GAME_HOSTS"));
        var now = DateTime.UtcNow;
        // ((int)DayOfWeek + 6) % 7 counts the days since Monday, with Monday as 0 and Sunday as 6.
        // Seven minus that lands on the next Monday. From a Wednesday: (3 + 6) % 7 = 2, so 5 days
        // ahead, then 02:30 is added.
        SavePrefs.Set("SynchronizedTime", now.Date.AddDays(7 - ((int)now.DayOfWeek + 6) % 7).AddHours(2.5).Ticks);
        BootToGarage();
        Object.FindObjectOfType<HungarTopBar>().Leaderboard();
        EngineLoop.Run(2);
        var leaderboard = Object.FindObjectOfType<LeaderboardWindow>();
        leaderboard.Show((int)LeaderboardWindow.LeaderboardShowType.WeekLeague);
        EngineLoop.Run(2);
        // Starting at 02:30, the countdown to 03:00 shows less than half an hour.
        Assert.StartsWith("00:2", leaderboard.LeaderboardLeagueTop.Timer.text);
        Assert.Empty(Errors);
    }
}
