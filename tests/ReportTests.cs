/*
 * Checks what the garage reports to the outside: notifications scheduled when the app pauses,
 * cloud saves, a frame-rate event and downloaded tuning values. Each test boots, triggers the
 * report, then reads the recorded platform calls, plugin events or the resulting statics. The
 * cloud save test rebuilds the game twice: once with a wiped local store and a new device id, and
 * once with the store kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Dordevel;
using UnityEngine;
using Xunit;

public class ReportTests : GameTest
{
    [Fact]
    public void GoingToTheBackgroundSchedulesTheFullFuelAndDeliveryNotificationsOutOfTheNight()
    {
        BootToGarage();
        AndroidJavaClass.Calls.Clear();
        PlayerInfo.Set(PlayerInfo.Param.Fuel, 3);
        // A delivery that starts now gives the scheduler a second notification to place next to
        // the fuel one.
        StaticData.TechnologyDelivery = new ValueTriple<int, long, int>(0, SynchronizedTime.Time.Ticks, StaticData.PlayerParams.TankID);
        EngineLoop.SendApplicationMessage("OnApplicationPause", true);

        // Maps each notification id to its delay. The delay is converted from milliseconds to
        // seconds so it can be compared with TimeSpan.FromSeconds.
        var delays = AndroidJavaClass.Calls.Where(c => c.Method == "SendNotification").ToDictionary(c => (int)c.Args[0], c => (long)c.Args[1] / 1000);
        Assert.Equal(new[] { 1, 2 }, delays.Keys.OrderBy(id => id));
        // The full-fuel delay must be 9 * 600 seconds plus a whole number of hours, so it can only
        // move by full hours.
        Assert.Equal(0, (delays[1] - 9 * 600) % 3600);
        Assert.All(delays.Values, d => Assert.False(NotificationsMethod.IsDarkTime(DateTime.Now, TimeSpan.FromSeconds(d))));
        // From 22:30 the next allowed time is eleven hours later, at 09:30.
        Assert.Equal(11 * 3600, NotificationsMethod.GetNextNotification(new DateTime(2024, 1, 1, 22, 30, 0)));

        NotificationManager.GetInstance().Icon = null; // no big icon: the notifications go without one
        AndroidJavaClass.Calls.Clear();
        EngineLoop.SendApplicationMessage("OnApplicationPause", true);
        // Args[5] carries the icon. With no icon set, both notifications pass an empty string.
        Assert.Equal(new object[] { "", "" }, AndroidJavaClass.Calls.Where(c => c.Method == "SendNotification").Select(c => c.Args[5]));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheSaveSentWhenTheGarageClosesIsTakenByTheSamePlayersBootOnAFreshDevice()
    {
        var garage = BootToGarage();
        PlayerInfo.Set(PlayerInfo.Param.Money, 777);
        StaticData.Save();
        garage.StartMission(0);
        Assert.True(EngineLoop.RunUntil(() => garage == null, 120));
        // This version is the one the garage sent when it closed. The fresh device below must end
        // up with it.
        long version = SavePrefs.Version;

        EngineLoop.Reset();
        // Wiping the prefs and using a new device id leaves the cloud as the only place the save
        // can come from.
        PlayerPrefs.DeleteAll();
        ResetGameStatics();
        Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "device-" + Guid.NewGuid().ToString("N"));
        Assert.Equal("Hungar", Boot());
        Assert.Equal((version, 777f), (SavePrefs.Version, PlayerInfo.Get(PlayerInfo.Param.Money)));

        DataBaseManager.SendSave(new byte[0], version + 1); // a newer cloud save that comes back empty: the local one stays
        EngineLoop.Reset();
        ResetGameStatics();
        Assert.Equal("Hungar", Boot());
        Assert.Equal((version, 777f), (SavePrefs.Version, PlayerInfo.Get(PlayerInfo.Param.Money)));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheFrameRateReportIsSentOncePerInstallAsJson()
    {
        BootToGarage();
        DordevelPlugin.Events.Clear();
        for (int i = 0; i < 2; i++)
        {
            DeviceReproter.GetInstance().RecordFramerate(10f, 5f); // as a battle's start does
            // Twenty seconds of frames after each call give the report time to be sent. Two rounds
            // show that the second call sends nothing.
            EngineLoop.RunSeconds(20);
        }
        var report = Assert.Single(DordevelPlugin.Events, e => e[0] == "perf_metrics");
        Assert.Equal(SystemInfo.deviceModel, JsonDocument.Parse(report[1]).RootElement.GetProperty("deviceModel").GetString());
        var stats = JsonDocument.Parse(report[2]).RootElement;
        Assert.InRange(stats.GetProperty("Mean").GetSingle(), 29f, 31f); // frames of 1/30 s
        Assert.InRange(stats.GetProperty("Sigma").GetSingle(), 0f, 1f);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheEditorDownloadReadsTheTuningSheetOverTheSavedCoefficientsAndHistoryIsKept()
    {
        var saved = new Dictionary<string, float> { { "HealthC", 5 } };
        // Stores a saved coefficient in the same hashed-key, encrypted hex form the game reads, so
        // the download has a value to override.
        PlayerPrefs.SetString(SavePrefs.SHA1("BotDiffculityCalcCoefs"), SavePrefs.ConvertToHex(SavePrefs.EncryptByRijndael(SavePrefs.SerializeToBytes(saved))));
        new GameObject("DownloadRemoteParams").AddComponent<DownloadRemoteParams>().Download();
        Assert.Equal(0.8f, BotDifficulty.GetHealth(0), 3); // the sheet's row "HealthC 0,8" (the code's default is 0.7)

        foreach (var (kills, deaths) in new[] { (4, 2), (3, 0), (0, 1), (2, 2), (1, 1) })
            BotDifficulty.UpdateMatchHistory(kills, deaths);
        Assert.Equal(1.4f, BotDifficulty.GetKillToDeath(), 3);
        Assert.Empty(Errors);
    }
}
