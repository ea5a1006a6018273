/*
 * Checks start-up and the services around it: first sign-in and starting values, the offline path
 * after an authorization error, encrypted and object prefs, choosing between cloud and local saves
 * by version, the lock version of the server, timers and localization. Most tests boot through
 * Boot or BootToGarage. The error case sets SetServer(1) before booting. LoadSaves drives
 * SavePrefs.Load to its end without the engine loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dordevel;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void NewPlayerSignsInGetsTheStartingValuesAndIsSentToTheTutorial()
    {
        // A first boot signs the player in, sends them to the Tutorial scene, grants 250 money, 25
        // crystals and 12 fuel, and counts session 1.
        Assert.Equal("Tutorial", Boot());
        Assert.True(GameCenterManager.Autorized);
        Assert.NotEmpty(GameCenterManager.PlayerID);
        Assert.Equal(250, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(25, PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        Assert.Equal(12, PlayerInfo.Get(PlayerInfo.Param.Fuel));
        Assert.True(SynchronizedTime.Initialized);
        Assert.Equal(1, SavePrefs.GetInt("SessionCount"));
        Assert.Contains(Amplitude.Events, e => e.Name == "SessionStart");
        Assert.Empty(Errors);
    }

    [Fact]
    public void WithTheServerDownTheErrorWindowOffersRetryAndGoingOnOffline()
    {
        SetServer(1);
        // Boot(60) returns null because no scene is asked for within that bound. The authorization
        // error window stays up instead.
        Assert.Null(Boot(60));
        var window = UnityEngine.Object.FindObjectOfType<AutorizationErrorWindow>();
        Assert.True(window.gameObject.activeSelf);
        // Retrying while the server still fails keeps the window open and the player unauthorized.
        window.RetryButton.onClick.Invoke();
        Assert.True(window.gameObject.activeSelf);
        Assert.False(GameCenterManager.Autorized);

        // Going offline closes the window and loads the Tutorial without synchronized time, but
        // the starting money is still granted.
        window.OfflineButton.onClick.Invoke();
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal("Tutorial", RunUntilSceneAsked());
        Assert.False(SynchronizedTime.Initialized);
        Assert.Equal(250, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Empty(Errors);
    }

    [Fact]
    public void SecureValuesRoundTripWithoutPlainTextAndObjectsRoundTrip()
    {
        // The third argument stores the float as a secure value, while the triple goes in through
        // the object API.
        SavePrefs.SetFloat("PlayerInfo_Money", 1234.5f, true);
        SavePrefs.Set("TechnologyDelivery", new ValueTriple<int, long, int>(2, 637000000000000000, 3));
        PlayerPrefs.Save();

        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        // Clearing Initialized makes Init reload the prefs from the file, so the checks below read
        // stored data.
        SavePrefs.Initialized = false;
        SavePrefs.Init();
        var text = File.ReadAllText(PlayerPrefs.FilePath);
        // Neither the secure value nor its key appears in the file as plain text.
        Assert.DoesNotContain("1234", text);
        Assert.DoesNotContain("PlayerInfo_Money", text);
        Assert.True(SavePrefs.HasKey("PlayerInfo_Money", true));
        // The secure and plain key spaces are separate: the key is found only when the secure flag
        // is passed.
        Assert.False(SavePrefs.HasKey("PlayerInfo_Money"));
        Assert.Equal(1234.5f, SavePrefs.GetFloat("PlayerInfo_Money", 0, true));
        var delivery = SavePrefs.Get<ValueTriple<int, long, int>>("TechnologyDelivery");
        Assert.Equal((2, 637000000000000000L, 3), (delivery.Key, delivery.Value, delivery.SecondValue));
    }

    [Fact]
    public void ANewerCloudSaveWinsOverTheLocalOneAndAnOlderOneDoesNot()
    {
        Boot();
        PlayerInfo.Set(PlayerInfo.Param.Money, 999);
        SavePrefs.Save();
        SavePrefs.SaveToCloud(null, false);
        // The cloud now holds money 999 at this version.
        long cloudVersion = SavePrefs.Version;

        PlayerInfo.Set(PlayerInfo.Param.Money, 5);
        SavePrefs.Version = cloudVersion + 1;
        // When the local version is newer than the cloud one, the local money of 5 stays. When the
        // local version is older, the cloud's 999 replaces it and the version is set to the
        // cloud's. For example, with cloud version 7, local version 8 keeps 5, and local version 6
        // loads 999 and becomes 7.
        LoadSaves();
        Assert.Equal(5, SavePrefs.GetFloat("PlayerInfo_Money", 0, true));

        SavePrefs.Version = cloudVersion - 1;
        LoadSaves();
        Assert.Equal(999, SavePrefs.GetFloat("PlayerInfo_Money", 0, true));
        Assert.Equal(cloudVersion, SavePrefs.Version);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SavedParamsKeepTheirEquippedCards()
    {
        BootToGarage(player: new PlayerParams { Name = "Me", EquipedCards = new List<int> { 3, 4, 5 } });
        Assert.Equal(new[] { 3, 4, 5 }, StaticData.PlayerParams.EquipedCards);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AnAppOlderThanTheServersLockVersionSendsNoSave()
    {
        string appVersion = Application.version;
        Application.version = "0.9"; // the server stand-in's lock version is 1.0
        try
        {
            Assert.Equal("Tutorial", Boot());
            SavePrefs.Save();
            SavePrefs.SaveToCloud(null, false);
        }
        finally
        {
            // The version is restored in finally so that later tests see the real
            // Application.version.
            Application.version = appVersion;
        }
        // The value starts at -1, so a callback that never runs would fail the check against 0,
        // which means the server holds no save.
        long cloudVersion = -1;
        DataBaseManager.InitDataBase(() => DataBaseManager.GetSaveVersion(v => cloudVersion = v));
        Assert.Equal(0, cloudVersion);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TimersRunOnGameOrRealTimeTickWithTheTimeLeftAndStop()
    {
        var ticks = new List<float>();
        int ended = 0, realtimeEnded = 0;
        // The first timer runs on game time and reports the time left every 0.25 s. The second
        // runs on real time. The third is stopped at once, so its +10 must never run.
        Timer.StartTimer(1, () => ended++, false, ticks.Add, 0.25f);
        Timer.StartTimer(1, () => realtimeEnded++, true);
        Timer.StartTimer(0.5f, () => ended += 10).Stop();
        Time.timeScale = 0.5f;
        // At time scale 0.5, 1.1 real seconds are only 0.55 game seconds. The real-time timer has
        // fired, but the game-time one has not.
        EngineLoop.RunSeconds(1.1f);
        Assert.Equal((0, 1), (ended, realtimeEnded));
        EngineLoop.RunSeconds(1);
        // After 2.1 real seconds, which are 1.05 game seconds, the game-time timer has fired
        // exactly once. Its four ticks show the time left falling by more than 0.7 and staying
        // above 0.
        Assert.Equal(1, ended);
        Assert.Equal(4, ticks.Count);
        Assert.True(ticks[0] <= 1 && ticks[3] > 0 && ticks[0] - ticks[3] > 0.7f);
    }

    [Fact]
    public void TextsAreInTheSavedLanguageElseRussianOnARussianSystemElseEnglish()
    {
        // The environment variable selects Russian, and finally clears it so that later tests
        // start without it.
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Russian");
        try
        {
            Assert.Equal("Загрузка сохранений...", Localizator.s("LoadSceneNote1"));
            // A key with no translation comes back unchanged.
            Assert.Equal("no_such_key", Localizator.s("no_such_key"));
            // Switching the language also saves its name under the Language pref.
            Localizator.SwitchLanguage(SystemLanguage.English);
            Assert.Equal("Loading saves...", Localizator.s("LoadSceneNote1"));
            Assert.Equal("English", PlayerPrefs.GetString("Language"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
        }
    }

    /// <summary>
    /// Load returns an enumerator. Stepping it with MoveNext runs the load without the engine loop,
    /// and the assert checks that its completion callback ran.
    /// </summary>
    static void LoadSaves()
    {
        bool done = false;
        var load = SavePrefs.Load(() => done = true);
        while (load.MoveNext()) { }
        Assert.True(done);
    }
}
