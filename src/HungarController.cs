/*
 * Drives the main menu scene. Awake loads the static data and sets up the menu, and Start waits
 * one frame before running the tutorial, the checks, the top bar and the league request.
 * StartMission sets the current scene from the tutorial step, fuel and mission, and may first
 * request bot parameters. The single static instance is cleared when a mission starts or the menu
 * is destroyed, so OnLeagueGet can tell whether the menu is still there. ShowAd rotates between
 * interstitial and rewarded ads using a static counter.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class HungarController : MonoBehaviour {

    public ExperienceWindow ExperienceWindow;
    public HungarTutorial HungarTutorial;
	public TankShopWindow TankShopWindow;
    [HideInInspector]
    public static DateTime LastAdShow;

    /// <summary>
    /// Counts ShowAd calls that reach the ad branch; it chooses which ad type is shown.
    /// </summary>
    private static int _adCounter = 0;
	private static HungarController instance;

    void Awake()
    {
        instance = this;
        StaticData.Init();
        TankShopWindow.ShowCurrentTank();
        TechnoWindow.CheckDelivery();
        Dordevel.SoundManager.PlayMusic("menu_music");
        DataBaseManager.CheckVersion(null);
    }

    System.Collections.IEnumerator Start ()
	{
        // The rest of Start runs one frame after the scene starts.
        yield return null;
        Time.timeScale = 1;
        HungarTutorial.Init();
        if (Dordevel.RootChecker.IsRootedDevice())
        {
            PopupWindow.Show(Localizator.s("root_warning"), Localizator.s("root_warning_message"));
        }
        // Only the first menu load in the process sets this; later loads keep the earlier time.
        if (LastAdShow == default(DateTime))
        {
            LastAdShow = SynchronizedTime.Time;
        }
        StaticController.LoadLevel.SceneLoaded();
        // Writes 0 to the key after a 0.1-second delay.
        DOVirtual.DelayedCall(0.1f, () => { PlayerPrefs.SetInt("FirstLaunchGraphic_fail", 0); });
        Dordevel.UI.ScreenController.Show<HungarTopBar>();
        // Ties the tutorial's level-up check to closing the experience window before the window is
        // initialized.
        ExperienceWindow.OnHide = HungarTutorial.CheckActiveOnLevelUp;
        ExperienceWindow.Init();

        if (string.IsNullOrEmpty(StaticData.PlayerParams.Name))
        {
            Dordevel.UI.ScreenController.Init<PlayerNameWindow>(null);
        }
        NewInUpdateWindow.Show();

        // global:: names the tutorial type rather than the field of the same name. Server calls
        // begin at step 13.
        if (global::HungarTutorial.GetStep() >= 13)
		{
			DataBaseManager.SendPlayerInfo();
			DataBaseManager.GetMyLeague(OnLeagueGet);
		}
    }

    private static void OnLeagueGet(string[] columns, List<string[]> data)
    {
        // A missing or empty response leaves the league unchanged.
        if (columns == null || data == null || data.Count == 0)
        {
            return;
        }

        // Only the first row of the result is used.
        DataBaseManager.LeagueAndReward rewardData = new DataBaseManager.LeagueAndReward(columns, data[0]);
        int oldLeague = StaticData.PlayerParams.League;
        StaticData.PlayerParams.League = rewardData.League;

        if (rewardData.RewardGain)
        {
            // The last argument tells the reward window whether the menu is still alive. If it is,
            // the top bar is shown again so the new league icon appears.
            LeagueRewardWindow.ShowStatic(rewardData.League, rewardData.RewardIndex, oldLeague, instance != null);
            if (instance != null)
            {
                Dordevel.UI.ScreenController.Show<HungarTopBar>();
            }

        }
        Debug.Log("League and Reward gotten: " + rewardData.League + ", " + rewardData.RewardGain + ", " + rewardData.RewardIndex);
    }

    public void StartMission()
    {
        // Steps below 5 and step 5 go straight to the Tutorial scene with the first Deathmatch
        // mission. Steps 8 and 10 move forward and then continue into the normal launch below.
        if (global::HungarTutorial.isActive)
        {
			if (HungarTutorial.Step < 5)
			{
				StaticData.CurrentScene = "Tutorial";
				StaticData.CurrentMission = MissionData.Missions.First(x => x.Type == Mission.MissionType.Deathmatch).ID;
				StaticController.LoadLevel.LoadScene();
				return;
			}
			else if (HungarTutorial.Step == 5)
			{
				HungarTutorial.Step = 6;
                StaticData.CurrentScene = "Tutorial";
				StaticData.CurrentMission = MissionData.Missions.First(x => x.Type == Mission.MissionType.Deathmatch).ID;
                StaticController.LoadLevel.LoadScene();
                return;
            }
            else if (HungarTutorial.Step == 8)
            {
                HungarTutorial.Step = 9;
			} else if (HungarTutorial.Step == 10)
			{
				HungarTutorial.Step = 11;
			}
        }

        // Non-premium players pay the mission's fuel cost. If fuel runs short during the tutorial,
        // the launch goes ahead and nothing is deducted.
        if (!StaticData.IsPremium)
        {
            if (PlayerInfo.Check(PlayerInfo.Param.Fuel, MissionData.Missions[StaticData.CurrentMission].FuelCost))
            {
                PlayerInfo.Add(PlayerInfo.Param.Fuel, -MissionData.Missions[StaticData.CurrentMission].FuelCost);
				Amplitude.Instance.logEvent("spend_fuel", new Dictionary<string, object>
				{
					{"type", MissionData.Missions[StaticData.CurrentMission].Type.ToString() },
					{"value", MissionData.Missions[StaticData.CurrentMission].FuelCost },
					{"remain", PlayerInfo.Get(PlayerInfo.Param.Fuel) }
				});
			}
            else if (!global::HungarTutorial.isActive)
            {
                Dordevel.UI.ScreenController.Show<FuelInfoWindow>();
				Amplitude.Instance.logEvent("fuel_not_enough", new Dictionary<string, object>
				{
					{"remain", PlayerInfo.Get(PlayerInfo.Param.Fuel) }
				});
				return;
            }
        }

		StaticData.CurrentScene = MissionData.Missions[StaticData.CurrentMission].LevelName;

		// Past step 10, the scene loads only after the bot parameters arrive, because LoadScene is
		// passed as the callback.
		if (global::HungarTutorial.GetStep() > 10)
		{
			ConnectingWindow.Show(Localizator.s("connecting").ToUpper());
			if (global::HungarTutorial.GetStep() >= 13)
			{
				DataBaseManager.SendPlayerInfo();
			}
			// The cast applies before the doubling. Example: a mission Value of 3 gives (3 - 1) *
			// 2 = 4.
			DataBaseManager.GetBotsParams(StaticData.PlayerParams.Level, (int)(MissionData.Missions[StaticData.CurrentMission].Value - 1) * 2, StaticController.LoadLevel.LoadScene);
		}
		else
		{
			StaticController.LoadLevel.LoadScene();
		}

        // Cleared so a league callback that arrives later does not reopen the top bar of a menu
        // that is leaving.
        instance = null;
	}

    /// <summary>
    /// Launches the given mission; no fuel is charged and no bot request is made.
    /// </summary>
    public void StartMission(int mission)
    {
        if (global::HungarTutorial.isActive)
        {
			if (HungarTutorial.Step < 5)
			{
				StaticData.CurrentScene = "Tutorial";
				StaticController.LoadLevel.LoadScene();
				return;
			}
			else if (HungarTutorial.Step == 5)
			{
				HungarTutorial.Step = 6;
				StaticData.CurrentScene = "Tutorial";
				StaticController.LoadLevel.LoadScene();
				return;
			} else if (HungarTutorial.Step == 10)
			{
				HungarTutorial.Step = 11;
			}
        }

        // Set only after the tutorial early returns, so steps up to 5 leave CurrentMission as it
        // was.
        StaticData.CurrentMission = mission;
		StaticData.CurrentScene = MissionData.Missions[StaticData.CurrentMission].LevelName;
		Amplitude.Instance.logEvent("map_select", new Dictionary<string, object>
		{
			{ "id", StaticData.CurrentMission }
		});
		StaticController.LoadLevel.LoadScene();
    }

    public void Settings()
    {
        SettingsWindow.Show();
    }

    void OnApplicationQuit()
    {
        StaticData.Save();
    }

    public void SendAnalitics(string eventName)
    {
        Amplitude.Instance.logEvent(eventName);
    }

    public static void ShowAd()
    {
        // No ads are shown before tutorial step 13 or for premium players.
        if (global::HungarTutorial.GetStep() < 13 || StaticData.IsPremium)
        {
            return;
        }
        // Above level 2, every third call is a rewarded video: counter values 0 and 1 show
        // interstitials, 2 shows a rewarded video, then 3 and 4 show interstitials, and so on.
        if (StaticData.PlayerParams.Level > 2 && _adCounter % 3 == 2)
        {
            Dordevel.DordevelLocator.getPlugin().ShowRewardedVideoAd(null, null);
        }
        else
        {
            Dordevel.DordevelLocator.getPlugin().ShowInterstitial();
        }
        LastAdShow = SynchronizedTime.Time;
        _adCounter++;
    }

    void OnDestroy()
    {
        // Clearing the instance tells pending league callbacks that the menu is gone before timers
        // are stopped and the save is sent to the cloud.
        instance = null;
        Timer.StopAll();
		Dordevel.SavePrefs.SaveToCloud(null, false);
	}

    public void DebugSendToServerOne()
    {
    }
    public void DebugSendToServerTwo()
    {
    }

    public void DebugSendToServerThree()
    {
    }
}
