/*
 * Plays deathmatch battles through the game loop and checks how they turn out: mission choice and
 * fuel cost, kills and score, respawn rules, medals, explosion damage and pooled projectiles. Each
 * test enters a battle through the garage, a direct scene load or StartBattle, advances time with
 * EngineLoop, and acts on bots through the helpers Bot, Kill and Score. Because Kill deals exactly
 * the target's remaining health, every call destroys the target and credits the given killer and
 * weapon. Tests end by asserting that Errors is empty.
 */
using System.Linq;
using Dordevel;
using Dordevel.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Stat = DeathmatchStatistics.StatParamType;

public class BattleTests : GameTest
{
    // The i-th bot of the match.
    static MapActiveObject Bot(int i) => WorldController.TankDuelistMapActiveList[i];

    /// <summary>
    /// The damage equals the target's current health, so one call always destroys it. by may be
    /// null for a kill with no killer. weapon and sniper go straight to Hit and select the bonuses
    /// the scoring test checks.
    /// </summary>
    static void Kill(MapActiveObject target, MapActiveObject by, Weapon.WeaponType weapon = Weapon.WeaponType.Maingun, bool sniper = false)
    {
        target.Hit(target.GetHealth(), target.center, Vector3.zero, by, weapon, sniper);
    }

    static float Score(MapActiveObject tank) => DeathmatchStatistics.GetValue(tank, Stat.Score);

    [Fact]
    public void AMissionPickedFromTheListStartsWithEnoughFuelOnlyAndTheTeamTabIsNotAvailable()
    {
        BootToGarage();
        // The level and fuel are set before the window opens, so its cards are built for a level 3
        // player who holds 2 fuel.
        StaticData.PlayerParams.Level = 3;
        PlayerInfo.Set(PlayerInfo.Param.Fuel, 2);
        ScreenController.Show<MissionChooseWindow>();
        var window = Object.FindObjectOfType<MissionChooseWindow>();
        // The true flag also returns inactive cards, which lets the test check that the third card
        // is hidden at this level.
        var card = window.MissionCards.GetComponentsInChildren<MissionChooseField>(true);
        Assert.Equal(new[] { "Map1", "Map2" }, card.Take(2).Select(c => c.Mission.LevelName));
        Assert.False(card[2].gameObject.activeSelf);

        window.ShowTeamDM();
        Assert.Equal(Localizator.s("not_available"), Object.FindObjectOfType<PopupWindow>().HeadText.text);

        // Map2 costs more than the 2 fuel held: the fuel window opens, no scene is asked for
        // within 90 steps, and the fuel stays at 2.
        card[1].Click();
        Assert.True(Object.FindObjectOfType<FuelInfoWindow>().gameObject.activeSelf);
        Assert.Null(RunUntilSceneAsked(90));
        Assert.Equal(2, PlayerInfo.Get(PlayerInfo.Param.Fuel));

        // Map1 costs exactly the 2 fuel held, so the balance drops from 2 to 0 and the scene
        // loads.
        card[0].Click();
        Assert.Equal(0, PlayerInfo.Get(PlayerInfo.Param.Fuel));
        Assert.Equal("Map1", RunUntilSceneAsked());
        RunUntilFighting();
        Assert.Equal("Map1", SceneManager.GetActiveScene().name);
        Assert.Equal(2, WorldController.TankDuelistList.Count);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AMatchIsFoughtToItsEndWithThePlayersKillCountedAndItsRewardsPaidOnce()
    {
        var garage = BootToGarage();
        StaticData.CurrentMission = 0;
        garage.StartMission();
        Assert.Equal("Map1", RunUntilSceneAsked());
        RunUntilFighting();
        var player = WorldController.PlayerMachine;
        var bot = Bot(0);
        // The Stay lock keeps the bot at the position the next line gives it, so it stays in front
        // of the player for the auto-target.
        WorldController.TankDuelistList[0].LockMind(TankDuelist.DuelistBehavior.Stay, true);
        bot.transform.position = player.position + player.transform.forward * 30;
        // A hit with no attacker leaves the bot at 5 health, so the player's single shot finishes
        // it and only those last 5 points count as the player's damage.
        bot.Hit(bot.GetHealth() - 5, bot.center, Vector3.zero);
        // The target is cleared and one frame is run so that the auto-target controller picks the
        // bot that was just placed, before the shot.
        WorldController.FightUi.AutoTargetController.ResetTarget();
        EngineLoop.Run(1);
        Assert.Equal(bot, WorldController.FightUi.AutoTargetController.PlayerCurrentTarget);
        WorldController.FightUi.Shot();

        Assert.False(bot.isActive);
        Assert.Equal(1, DeathmatchStatistics.GetValue(player, Stat.Kill));
        Assert.Equal(1, DeathmatchStatistics.GetValue(bot, Stat.Death));
        // The score is the kill bonus of 30 plus the damage as a percent of max health. With
        // MaxHealth 50 the lower bound is 30 + 5 / 50 * 100 = 40.
        Assert.True(Score(player) >= 30 + 5 / bot.MaxHealth * 100);
        Assert.Equal(1, FightMedals.GetMedalsCounter()[FightMedals.MedalType.Experience]);
        Assert.Equal(1, PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchKill));
        Assert.Equal(1, GameController.GameStatsCounter.GetStats(GameStatsCounter.StatType.DuelTanksDestroyed));

        float money = PlayerInfo.Get(PlayerInfo.Param.Money);
        var statistics = Object.FindObjectOfType<DeathmatchStatistics>();
        // Waits at most 200 * 30 loop steps for the result panel, which marks the end of the
        // match.
        Assert.True(EngineLoop.RunUntil(() => statistics.Result.activeInHierarchy, 200 * 30));
        Assert.False(GameController.isGame);
        // The reward is the final score times MoneyPerScore, rounded. Calling ShowResult a second
        // time must leave the money where it is, so the reward is paid only once.
        float reward = Mathf.Round(Score(player) * statistics.MoneyPerScore);
        Assert.Equal(money + reward, PlayerInfo.Get(PlayerInfo.Param.Money));
        DeathmatchStatistics.ShowResult();
        Assert.Equal(money + reward, PlayerInfo.Get(PlayerInfo.Param.Money));
        // The one shot fired also counts as the one hit.
        Assert.Equal((1f, 1f), (PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletShot), PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletHit)));

        statistics.ToGarage();
        Assert.Equal("Hungar", RunUntilSceneAsked());
        EngineLoop.Run(3);
        Assert.NotNull(Object.FindObjectOfType<HungarController>());
        Assert.Empty(Errors);
    }

    [Fact]
    public void BotsAreTheServersPlayersElseMadeUpAtThePlayersLevelAndStrength()
    {
        BootToGarage();
        StaticData.PlayerParams.Level = 4;
        // A server snapshot named Alice in tank 1 is queued in BotsParams, so the first bot takes
        // it and the second bot has to be generated.
        var snapshot = new DataBaseManager.PlayerSnapshot { PlayerParams = new PlayerParams { Name = "Alice", TankID = 1 }, Technologies = new[] { 1, 2 } };
        DataBaseManager.BotsParams.Add(snapshot);
        StaticData.CurrentScene = "Map1";
        StaticController.LoadLevel.LoadScene();
        RunUntilFighting();

        var fromServer = Bot(0);
        Assert.Equal("Alice", fromServer.Name);
        Assert.Equal(1, fromServer.PlayerParams.TankID);
        var madeUp = Bot(1);
        Assert.Equal(4, madeUp.PlayerParams.Level);
        Assert.DoesNotContain(madeUp.Name, new[] { "Alice", StaticData.PlayerParams.Name });
        // technologies is a private field of TankDuelist, so it is read through reflection.
        var technologies = (int[])typeof(TankDuelist).GetField("technologies", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(WorldController.TankDuelistList[1]);
        float strenght = WorldController.TankDuelistList[1].Difficulty.Strenght;
        // The generated tank's strength must lie within 4 of the difficulty strength clamped to
        // 0..40. Strength 50 gives the range 36..54, and strength 20 gives 16..24.
        Assert.InRange(Utils.CalcTankStrenght(madeUp.PlayerParams.TankID, technologies), Mathf.Min(strenght, 40) - 4, Mathf.Max(strenght, 0) + 4);
        Assert.Empty(Errors);
    }

    [Fact]
    public void BotsComeBackAndThePlayerOnlyAfterFiveMatchesAndTwoWinsOrForACrystal()
    {
        var player = StartBattle();
        var bot = Bot(0);
        // The bot dies with no killer, and then it kills the player. A new player has no automatic
        // respawn, so only the restore button brings the player back.
        Kill(bot, null);
        Kill(player, bot);
        EngineLoop.RunSeconds(3);
        var statistics = Object.FindObjectOfType<DeathmatchStatistics>();
        Assert.True(statistics.RestoreButton.activeInHierarchy);
        // 12 seconds after the kills the bot has respawned by itself, while the player is still
        // down.
        EngineLoop.RunSeconds(9);
        Assert.True(bot.isActive);
        Assert.False(player.isActive);

        float crystals = PlayerInfo.Get(PlayerInfo.Param.PremiumMoney);
        // Restoring costs Constants.RESTORE_PRICE crystals, brings the player back within two
        // frames and hides the table.
        statistics.Restore();
        EngineLoop.Run(2);
        Assert.True(player.isActive);
        Assert.Equal(crystals - Constants.RESTORE_PRICE, PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        Assert.False(statistics.Table.activeSelf);

        // Five matches started and two won unlock the automatic respawn. The next death shows the
        // respawn countdown at 10.5 s, and the player is back at full health by 11.5 s.
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchStart, 5);
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchWon, 2);
        Kill(player, bot);
        EngineLoop.RunSeconds(10.5f);
        Assert.False(player.isActive);
        Assert.StartsWith(Localizator.s("respawn_in"), statistics.Title.text);
        EngineLoop.RunSeconds(1);
        Assert.True(player.isActive);
        Assert.Equal(player.MaxHealth, player.GetHealth());
        Assert.False(statistics.Table.activeSelf);
        Assert.Equal(2, DeathmatchStatistics.GetValue(player, Stat.Death));
        Assert.Empty(Errors);
    }

    [Fact]
    public void InTheFirstTutorialBattleThePlayerIsBackAfterTwoSecondsAndTwoKillsEndIt()
    {
        // After the scene loads, the mission message must be closed before fighting begins.
        BootToGarage(9);
        StaticData.CurrentScene = "Map1";
        StaticController.LoadLevel.LoadScene();
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<FightUI.MissionMessage>() != null, 300));
        Object.FindObjectOfType<FightUI.MissionMessage>().Close();
        RunUntilFighting();
        var player = WorldController.PlayerMachine;
        Kill(player, Bot(0));
        // In this battle the player is active again 2.2 seconds after dying.
        EngineLoop.RunSeconds(2.2f);
        Assert.True(player.isActive);

        // Two kills by the player end the match at once: no loop runs between the kills and the
        // checks that the game has stopped and the result is shown.
        Kill(Bot(0), player);
        Kill(Bot(1), player);
        Assert.False(GameController.isGame);
        Assert.True(Object.FindObjectOfType<DeathmatchStatistics>().Result.activeInHierarchy);
        Assert.Empty(Errors);
    }

    [Fact]
    public void KillsScoreWithStreaksRevengeSniperAndRamBonusesAndDamageInPercent()
    {
        var player = StartBattle(1);
        Kill(Bot(0), player);
        // A kill from full health scores 100 (the damage, as percent of max health) plus 30 for
        // the kill, which makes 130.
        Assert.Equal(100 + 30, Score(player));
        Kill(Bot(1), player);
        Kill(Bot(2), player, Weapon.WeaponType.Maingun, true);
        // Three quick kills, the last one as a sniper, add bonuses of 20, 50 and 5 on top of 3 *
        // 130, for a total of 465.
        Assert.Equal(3 * 130 + 20 + 50 + 5, Score(player));
        EngineLoop.RunSeconds(6);
        // After the 6-second wait, the ram kill adds only 15 more in bonuses, so the bonuses go
        // from 75 to 90.
        Kill(Bot(3), player, Weapon.WeaponType.Ram);
        Assert.Equal(4 * 130 + 75 + 15, Score(player));
        EngineLoop.RunSeconds(6);
        // The fifth kill adds a bonus of 50, so the bonuses go from 90 to 140, and five Experience
        // medals are counted, one for each kill.
        Kill(Bot(0), player);
        Assert.Equal(5 * 130 + 90 + 50, Score(player));
        var medals = FightMedals.GetMedalsCounter();
        Assert.Equal((5, 1, 1, 1, 1, 1), (medals[FightMedals.MedalType.Experience], medals[FightMedals.MedalType.DoubleKill],
            medals[FightMedals.MedalType.TripleKill], medals[FightMedals.MedalType.Rampage], medals[FightMedals.MedalType.SniperKill], medals[FightMedals.MedalType.RamKill]));

        // Bot 1 had been killed by the player, so killing the player back gives it 130 plus a
        // revenge bonus of 10. The player then does the same after the 12-second respawn.
        Kill(player, Bot(1));
        Assert.Equal(130 + 10, Score(Bot(1)));
        EngineLoop.RunSeconds(12);
        float before = Score(player);
        Kill(Bot(1), player);
        Assert.Equal(before + 130 + 10, Score(player));
        // GetScoreToSecond gives the lead over the second-best tank. Bot 1 holds 140 and the
        // player holds before + 140, so the lead is before.
        Assert.Equal(before, DeathmatchStatistics.GetScoreToSecond());
        Assert.Empty(Errors);
    }

    [Fact]
    public void AMedalsWidthGrowsWithItsScaleAndAQueuedMedalKeepsItsElementActive()
    {
        var player = StartBattle(1);
        for (int i = 0; i < 3; i++)
            Kill(Bot(i), player);
        // Five medals on three elements: two wait in the queue.
        var medals = Object.FindObjectOfType<FightMedals>().Medals;
        // At 0.1 s medal 1 is still scaling. Its width must follow its scale, so a scale of 0.5
        // gives a width of 50.
        EngineLoop.RunSeconds(0.1f);
        var rect = medals[1].GetComponent<RectTransform>();
        Assert.InRange(rect.localScale.x, 0.1f, 0.9f);
        Assert.Equal(100 * rect.localScale.x, rect.sizeDelta.x, 3);
        EngineLoop.RunSeconds(3);
        // After 3 seconds each element's isActive flag must match its GameObject. At least one
        // element is still active because queued medals keep it in use.
        Assert.All(medals, m => Assert.Equal(m.gameObject.activeSelf, m.isActive));
        Assert.Contains(medals, m => m.isActive);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ExplosionDamageFallsOffWithDistanceAndSparesTheSameSide()
    {
        var player = StartBattle(1);
        var at = new Vector3(0, 1.2f, 0);
        for (int i = 0; i < 3; i++)
            Bot(i).transform.position = at + new Vector3(0, -1.2f, i * 6);
        // Bot 3 is made a Friend, the same faction as the explosion, and is placed within the
        // blast, so it must take no damage.
        Bot(3).MyFaction = DestroybleObject.Faction.Friend;
        Bot(3).transform.position = at - new Vector3(0, 1.2f, 2);
        var health = Enumerable.Range(0, 4).Select(i => Bot(i).GetHealth()).ToArray();
        ExplosionController.MakeExplosion(at, 10, 1, 40, DestroybleObject.Faction.Friend, player);
        // The nearest bot takes the full 40, the one at 6 units takes 40 * 0.4 = 16, and the one
        // at 12 units is out of reach.
        Assert.Equal(40, health[0] - Bot(0).GetHealth(), 3);
        Assert.Equal(40 * 0.4f, health[1] - Bot(1).GetHealth(), 3);
        Assert.Equal(health[2], Bot(2).GetHealth());
        Assert.Equal(health[3], Bot(3).GetHealth());
        // The player's Damage stat adds each hit as a percent of that bot's max health.
        Assert.Equal(40 / Bot(0).MaxHealth * 100 + 16 / Bot(1).MaxHealth * 100, DeathmatchStatistics.GetValue(player, Stat.Damage), 1);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ARocketFiredAgainSoonAfterItsLastHitStillHitsItsTarget()
    {
        var player = StartBattle();
        MapActiveObject near = Bot(0), far = Bot(1);
        near.transform.position = player.position + player.transform.forward * 20;
        // Ten rockets on a near tank hit it at once and go back to their pool of ten: the next one is the first again.
        for (int i = 0; i < 10; i++)
            BulletController.Launch(BulletController.BulletsType.Rocket, player.center, near.center, 1, player.faction, 0, 0, 300f, player);
        // The near tank is moved 500 units up so the next rocket can only reach the far tank at
        // 150 units.
        near.transform.position = player.position + Vector3.up * 500;
        far.transform.position = player.position + player.transform.forward * 150;
        float health = far.GetHealth();
        BulletController.Launch(BulletController.BulletsType.Rocket, player.center, far.center, 10, player.faction, 0, 0, 300f, player);
        EngineLoop.RunSeconds(1);
        // The far tank must lose exactly 10 from that one rocket, the same one reused from the
        // pool.
        Assert.Equal(health - 10, far.GetHealth());
        Assert.Empty(Errors);
    }

    [Fact]
    public void APenetratingLaserHitsANearTankOnce()
    {
        var player = StartBattle();
        // Every pooled laser, including inactive ones, is set to penetrate, because any of them
        // may be the one launched.
        foreach (var laser in StaticController.BulletController.LaserParent.GetComponentsInChildren<LaserBullet>(true))
            laser.Penetrate = true;
        var bot = Bot(0);
        bot.transform.position = player.position + player.transform.forward * 20;
        float health = bot.GetHealth();
        BulletController.Launch(BulletController.BulletsType.Laser, player.center, bot, 10, player.faction, 0, 0, 300f, player);
        // The health is checked right after Launch, with no loop run, and it must have dropped by
        // exactly 10: the penetrating laser hits the tank once, not again.
        Assert.Equal(health - 10, bot.GetHealth());
        Assert.Empty(Errors);
    }
}
