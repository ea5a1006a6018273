/*
 * Checks the leaderboard window, the week league and its rewards against a GameServer.Server
 * started for each test. The constructor starts it on port 0, so the system picks a free port, and
 * points the game at it; Dispose stops it after the base cleanup. Store puts rival players on the
 * server: it swaps the game's private static id and stats through reflection, sends with the
 * game's own DataBaseManager, then restores Me. Rows reads the window in display order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Dordevel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Stat = PlayerStatsCounter.StatType;

/// <summary>Each test has its own server stand-in, so the tops and the week league hold only the players stored here.</summary>
public class LeaderboardTests : GameTest
{
    readonly GameServer.Server server = GameServer.Server.Start(0);

    public LeaderboardTests()
    {
        SetServer(server.Port);
    }

    public override void Dispose()
    {
        base.Dispose();
        server.Stop();
    }

    /// <summary>Boots a player past the tutorial into the garage, as "Me" of region "de".</summary>
    static void StartGarage() => BootToGarage(player: new PlayerParams { Name = "Me", Region = "de" });

    /// <summary>
    /// Puts another player on the server as that player's game would send it: that player's id, params, experience and
    /// stats in the game's place, then the game's own DataBaseManager.SendPlayerInfo; Me's are put back after.
    /// </summary>
    static void Store(string id, string name, int exp, string region, int kills = 0, int deaths = 1, int starts = 0, int wins = 0, float accuracy = 0)
    {
        // Both fields are private statics, so reflection is the only way to send as another
        // player. A renamed field makes GetField return null, and the calls below then throw.
        var playerId = typeof(GameCenterManager).GetField("dordevelUserID", BindingFlags.Static | BindingFlags.NonPublic);
        var stats = typeof(PlayerStatsCounter).GetField("_stats", BindingFlags.Static | BindingFlags.NonPublic);
        object myId = playerId.GetValue(null), myStats = stats.GetValue(null);
        var myParams = StaticData.PlayerParams;
        // Everything overwritten below is captured first, so that Me can be put back once the send
        // is done.
        float myExp = PlayerInfo.Get(PlayerInfo.Param.Experience);

        playerId.SetValue(null, id);
        StaticData.PlayerParams = new PlayerParams { Name = name, Region = region };
        // Experience is set net of AllExpToLevel(1). The first test expects the top to show the
        // exp argument itself, 111000 for P0.
        PlayerInfo.Set(PlayerInfo.Param.Experience, exp - Constants.AllExpToLevel(1));
        // The array is sized to the whole enum, so every unset stat is zero. Accuracy becomes hits
        // out of a fixed 100 shots, so 0.5 sends 50 hits.
        var values = new float[Enum.GetValues(typeof(Stat)).Length];
        (values[(int)Stat.DeathMatchKill], values[(int)Stat.Death], values[(int)Stat.DeathMatchStart], values[(int)Stat.DeathMatchWon]) = (kills, deaths, starts, wins);
        (values[(int)Stat.BulletShot], values[(int)Stat.BulletHit]) = (100, accuracy * 100);
        stats.SetValue(null, values);
        DataBaseManager.SendPlayerInfo();

        playerId.SetValue(null, myId);
        stats.SetValue(null, myStats);
        StaticData.PlayerParams = myParams;
        PlayerInfo.Set(PlayerInfo.Param.Experience, myExp);
    }

    static string TextOf(Component c, string child) => c.transform.Find(child).GetComponent<Text>().text;

    static LeaderboardPlayer[] Rows(LeaderboardWindow window) =>
        window.PlayersRows.Where(r => r.gameObject.activeSelf).OrderBy(r => r.transform.GetSiblingIndex()).ToArray();

    [Fact]
    public void TheWindowShowsTheWorldAndLocalTopsAndTheWeekLeagueAndARowOpensThatPlayersStats()
    {
        StartGarage();
        // P0..P10 alternate between "de" and "ru"; their week gain falls with the index, as their total does.
        for (int i = 0; i < 11; i++)
        {
            string region = i % 2 == 0 ? "de" : "ru";
            Store("p" + i, "P" + i, 100000 - i * 5000, region);
            // The second send raises the total by (11 - i) * 1000, which becomes the week gain. P0
            // gains 11000 and ends at 111000, P10 gains 1000, and Me gains nothing and comes
            // twelfth.
            Store("p" + i, "P" + i, 100000 - i * 5000 + (11 - i) * 1000, region, 40 - i, 10, 30, 12, 0.5f);
        }
        UnityEngine.Object.FindObjectOfType<HungarTopBar>().Leaderboard();
        EngineLoop.Run(2);
        var leaderboard = UnityEngine.Object.FindObjectOfType<LeaderboardWindow>();

        var rows = Rows(leaderboard);
        Assert.Equal(Enumerable.Range(0, 11).Select(i => "P" + i).Append("Me"), rows.Select(r => r.Name.text));
        Assert.Equal(Enumerable.Range(1, 12).Select(p => p.ToString()), rows.Select(r => r.Place.text));
        Assert.Equal((100000 + 11000).ToString(), rows[0].Value.text);
        Assert.Equal(Enumerable.Repeat(leaderboard.DefaultFieldColor, 11).Append(leaderboard.PlayerFieldColor), rows.Select(r => r.Background.color));
        Assert.True(leaderboard.PlayerBorder.gameObject.activeSelf);

        leaderboard.ShowLeaderboardLocal();
        EngineLoop.Run(2);
        rows = Rows(leaderboard);
        // The local top keeps only region de, so only the even-numbered players and Me remain,
        // renumbered from 1 to 7.
        Assert.Equal(new[] { "P0", "P2", "P4", "P6", "P8", "P10", "Me" }, rows.Select(r => r.Name.text));
        Assert.Equal(Enumerable.Range(1, 7).Select(p => p.ToString()), rows.Select(r => r.Place.text));
        Assert.All(rows, r => Assert.Same(CountryFlagsList.GetFlag("de"), r.Flag.sprite));

        rows[0].ShowInfo();
        var popup = UnityEngine.Object.FindObjectOfType<PlayerInfoPopup>();
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("P0", popup.transform.Find("playerName").GetComponent<NameTextField>().text);
        // P0's popup shows what was sent for it: 40 kills, 10 deaths, 30 fights, 12 wins, 50
        // percent accuracy and an efficiency of 40 / 10 = 4.0.
        Assert.Equal(new[] { "40", "10", "30", "12", 0.5.ToString("P0"), "4.0" },
            new[] { "kills", "deaths", "fights", "wins", "accus", "effecs" }.Select(f => TextOf(popup, f)));

        // Week league: 12 players, so the stay band comes after the top five and the drop band before the last five.
        leaderboard.Show((int)LeaderboardWindow.LeaderboardShowType.WeekLeague);
        EngineLoop.Run(2);
        rows = Rows(leaderboard);
        Assert.Equal(Enumerable.Range(0, 11).Select(i => "P" + i).Append("Me"), rows.Select(r => r.Name.text));
        Assert.Equal(Enumerable.Range(0, 11).Select(i => ((11 - i) * 1000).ToString()).Append("0"), rows.Select(r => r.Value.text));
        Assert.Equal(leaderboard.PlayerFieldColor, rows[11].Background.color);
        var bands = leaderboard.RewardsRows;
        Assert.All(bands, b => Assert.True(b.gameObject.activeSelf));
        // Band 0 opens the list. The second band sits just before the sixth row, ending the top
        // five, and the third just before the eighth, starting the last five of twelve.
        Assert.Equal(new[] { 0, rows[5].transform.GetSiblingIndex() - 1, rows[7].transform.GetSiblingIndex() - 1 },
            bands.Select(b => b.transform.GetSiblingIndex()));
        Assert.Same(LeagueList.GetLeague(1).Icon, bands[0].Icon.sprite);
        Assert.NotNull(bands[0].Icon.sprite);
        // The top band shows the next league's icon and +5 crystals, the stay band +2, and the
        // drop band +1 with its icon hidden.
        Assert.Equal(new[] { "+5", "+2", "+1" }, bands.Select(b => b.Crystals.text));
        Assert.False(bands[2].Icon.gameObject.activeSelf);

        var top = leaderboard.LeaderboardLeagueTop;
        Assert.Equal(Localizator.s("league_bronze"), top.Name.text);
        DateTime reset = LeaderboardWindow.NextWeekLeagueReset();
        Assert.Equal((DayOfWeek.Monday, 3, 0), (reset.DayOfWeek, reset.Hour, reset.Minute));
        var left = reset - SynchronizedTime.Time;
        // Only the hours, minutes and seconds of the time left to the reset are compared, at the
        // end of the timer text.
        Assert.EndsWith($"{left.Hours:00}:{left.Minutes:00}:{left.Seconds:00}", top.Timer.text);
        Assert.Empty(Errors);
    }

    [Fact]
    public void OnADeviceWithADecimalCommaAPlayersAccuracyGoesToTheServerAndComesBack()
    {
        var culture = CultureInfo.CurrentCulture;
        // ru-RU writes decimals with a comma. The accuracy must still come back as 50 percent,
        // formatted in that culture, and the finally block restores the culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        try
        {
            StartGarage();
            Store("p0", "P0", 100000, "de", accuracy: 0.5f);
            UnityEngine.Object.FindObjectOfType<HungarTopBar>().Leaderboard();
            EngineLoop.Run(2);
            Rows(UnityEngine.Object.FindObjectOfType<LeaderboardWindow>())[0].ShowInfo();
            Assert.Equal(0.5.ToString("P0"), TextOf(UnityEngine.Object.FindObjectOfType<PlayerInfoPopup>(), "accus"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Empty(Errors);
    }

    /// <summary>Enters the garage again, as after a battle; the league reward window it shows, or null.</summary>
    static LeagueRewardWindow EnterGarage()
    {
        EnterGarageAgain();
        return UnityEngine.Object.FindObjectOfType<LeagueRewardWindow>();
    }

    [Fact]
    public void ALeagueRewardDueIsPaidOnceAtTheGarageStartAndTheWeeksTopGoesUpOneLeague()
    {
        StartGarage();
        Assert.Null(UnityEngine.Object.FindObjectOfType<LeagueRewardWindow>());
        float money = PlayerInfo.Get(PlayerInfo.Param.Money), crystals = PlayerInfo.Get(PlayerInfo.Param.PremiumMoney);

        // Week one: five others gain more than Me in bronze, so they go up and Me, sixth, is in the drop band.
        for (int i = 1; i <= 5; i++)
        {
            Store("p" + i, "P" + i, 1000, "de");
            Store("p" + i, "P" + i, 2000, "de");
        }
        server.EndWeek();
        Assert.NotNull(EnterGarage());
        Assert.Equal(0, StaticData.PlayerParams.League);
        // Me stays in league 0 and is paid the drop band's reward: 100 coins and 1 crystal.
        Assert.Equal((money + 100, crystals + 1), (PlayerInfo.Get(PlayerInfo.Param.Money), PlayerInfo.Get(PlayerInfo.Param.PremiumMoney)));

        // Week two: Me, alone in bronze, is its top, while a silver player plays too.
        Store("p1", "P1", 3000, "de");
        server.EndWeek();
        var window = EnterGarage();
        // As the only player in bronze, Me tops it and moves up to league 1. The reward is 1000
        // coins and 10 crystals, 1100 and 11 over the start in all.
        Assert.Equal(1, StaticData.PlayerParams.League);
        Assert.Equal((money + 1100, crystals + 11), (PlayerInfo.Get(PlayerInfo.Param.Money), PlayerInfo.Get(PlayerInfo.Param.PremiumMoney)));
        Assert.Same(LeagueList.GetLeague(0).Icon, window.transform.Find("leagueIcon").GetComponent<Image>().sprite);
        Assert.Same(LeagueList.GetLeague(1).Icon, window.transform.Find("leagueIconNew").GetComponent<Image>().sprite);
        EngineLoop.RunSeconds(2);
        // The reward texts are checked after two seconds of run and show only this week's amounts.
        Assert.Equal(("1000", "10"), (TextOf(window, "coinText"), TextOf(window, "crystalText")));

        // Entering again without a new week shows no window and pays nothing more.
        Assert.Null(EnterGarage());
        Assert.Equal(money + 1100, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(1, StaticData.PlayerParams.League);
        Assert.Empty(Errors);
    }

    [Fact]
    public void WithoutSignInTheWorldTopAsksToSignIn()
    {
        // No server is listening on port 1, so sign-in fails: Boot returns null and the
        // authorization error window offers offline play.
        SetServer(1);
        SavePrefs.SetInt("HungarTutorial", 13);
        Assert.Null(Boot(60));
        UnityEngine.Object.FindObjectOfType<AutorizationErrorWindow>().OfflineButton.onClick.Invoke();
        Assert.Equal("Hungar", RunUntilSceneAsked());
        StaticData.PlayerParams.Name = "Me";
        EngineLoop.Run(5);
        UnityEngine.Object.FindObjectOfType<HungarTopBar>().Leaderboard();
        EngineLoop.Run(2);
        var leaderboard = UnityEngine.Object.FindObjectOfType<LeaderboardWindow>();
        Assert.True(leaderboard.Message.gameObject.activeSelf);
        // Without sign-in, the world top shows the notAutorized text in upper case and no rows.
        Assert.Equal(Localizator.s("notAutorized").ToUpper(), leaderboard.Message.text);
        Assert.Empty(Rows(leaderboard));
        Assert.Empty(Errors);
    }
}
