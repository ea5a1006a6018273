/*
 * Runs a battle scene's life cycle and scoring. Init receives the WorldController, finds its
 * mission and respawn components, flags every mission target, stores the static instance and
 * starts the music. The Start coroutine then freezes time, calls StartLevel, tells the loader the
 * scene is ready and branches on the tutorial step. ObjectDestroyed and ObjectInWaypoint are
 * static entry points that do nothing unless isGame is true. They go through the instance to
 * update deathmatch statistics, respawn tanks, grant rewards and decide wins or losses.
 * GameStatsCounter keeps the per-battle totals and credits money, premium money, experience and
 * fuel to PlayerInfo as they are added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Dordevel;

public class GameController : MonoBehaviour
{
	public WorldController WorldController;
	public WorldMissionController WorldMissionController;
    public static GameController instance;
    public DuelRespController DuelResp;
    private TutorialMessage noteMessage;
    public static bool isGame { get; private set; }
    /// <summary>
    /// This is static so the static ObjectDestroyed can reach it. Both Init and StartLevel create a
    /// fresh one, so totals count from level start.
    /// </summary>
    public static GameStatsCounter GameStatsCounter = null;


    public void Init(WorldController worldController)
    {
        WorldController = worldController;
        WorldMissionController = WorldController.GetComponent<WorldMissionController>();
        DuelResp = WorldController.GetComponent<DuelRespController>();

        GameStatsCounter = new GameStatsCounter();

        if (WorldMissionController != null)
        {
            WorldMissionController.Init();

            // Every object in the primary and secondary mission targets is flagged isTarget before
            // play.
            for (int i = 0; i < WorldMissionController.Targets.Length; i++)
            {
                for (int k = 0; k < WorldMissionController.Targets[i].Target.Length; k++)
                {
                    WorldMissionController.Targets[i].Target[k].isTarget = true;
                }
            }

            for (int i = 0; i < WorldMissionController.SecondaryTargets.Length; i++)
            {
                for (int k = 0; k < WorldMissionController.SecondaryTargets[i].Target.Length; k++)
                {
                    WorldMissionController.SecondaryTargets[i].Target[k].isTarget = true;
                }
            }
        }

        // instance is set here rather than in Awake, so static callers see null until Init has
        // run. isGame stays false until StartLevel sets it.
        instance = this;
        isGame = false;

        string music = MissionData.Missions[StaticData.CurrentMission].MusicName;
        // Missions without a music name fall back to a fixed track.
        if (string.IsNullOrEmpty(music))
            music = "fight_music";

        Dordevel.SoundManager.PlayMusic(music);
    }

	private IEnumerator Start()
	{
        // Time is frozen during setup, so the wait below must use real time. A scaled wait would
        // never finish while timeScale is 0.
        Time.timeScale = 0;
        StartLevel();
        yield return new WaitForSecondsRealtime(0.5f);

        StaticController.LoadLevel.SceneLoaded();
        yield return null;

        Debug.Log("HungarTutorial: " + HungarTutorial.GetStep());

        // Only the polygon tutorial resumes time right here. In step 9, OnHide restores timeScale
        // to 1. In step 11 and the default path, this method leaves timeScale at 0 and hands over
        // to DeathmatchStatistics.ShowConnect.
        if (PolygonTutorial.isActive)
        {
            Time.timeScale = 1;
        }
        else if (HungarTutorial.GetStep() == 9)
        {
            FightUI.MissionMessage.OnShow = () => {Time.timeScale = 0;};
            FightUI.MissionMessage.Show(Localizator.s("PilygonTutorial_message11"), string.Empty, 0);
            FightUI.MissionMessage.OnHide = () => {Time.timeScale = 1;};

            // The note panel shows the step 9 goal of two kills as a counter, which
            // ObjectDestroyed updates. If the prefab has no TutorialMessage, the counter is
            // skipped.
            noteMessage = Instantiate(Resources.Load<GameObject>("Prefab/Game/FightUI/TutorialNotePanel")).GetComponentInChildren<TutorialMessage>();
            if (noteMessage != null)
            {
                noteMessage.Init();
                noteMessage.InstantHide();
                noteMessage.Show(Localizator.s("PilygonTutorial_message5"), "0/2");
            }
        }
        else if(HungarTutorial.GetStep() == 11)
        {
            FightUI.MissionMessage.OnShow = () => {Time.timeScale = 0;};
            FightUI.MissionMessage.Show(Localizator.s("PilygonTutorial_message12"), string.Empty, 0);
            FightUI.MissionMessage.OnHide = DeathmatchStatistics.ShowConnect;

            FirstBattleTracker.StartTracker();
        }
        else
        {
            
            DeathmatchStatistics.ShowConnect();
        }

        Dordevel.DeviceReproter.GetInstance().RecordFramerate(10f, 5f);
    }

    public void StartLevel()
    {
        // The totals restart here, which discards anything counted between Init and level start.
        GameStatsCounter = new GameStatsCounter();
        // Analytics and the start counter apply only to real deathmatch battles. Tutorial step 9
        // logs its own event and does not raise DeathMatchStart, which later gates the player's
        // respawn.
        if (!PolygonTutorial.isActive && MissionData.Missions[StaticData.CurrentMission].Type == Mission.MissionType.Deathmatch)
        {
            if (HungarTutorial.GetStep() == 9)
            {
                Amplitude.Instance.logEvent("tutorial_battle_start");
            }
            else
            {

                PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchStart, 1);

                Amplitude.Instance.logEvent("battle_start", new Dictionary<string, object>
                {
                    {"count", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart)},
                    {"level", StaticData.PlayerParams.Level},
                    {"coins", PlayerInfo.Get(PlayerInfo.Param.Money)},
                    {"crystals", PlayerInfo.Get(PlayerInfo.Param.PremiumMoney)},
                    {"name", StaticData.PlayerParams.Name},
                    {"mapname", MissionData.Missions[StaticData.CurrentMission].Name},
                    {"country", StaticData.PlayerParams.Region},
                    {"kd_Coef", BotDifficulty.GetKillToDeath()},
                    {"bot_diff", BotDifficulty.GetBaseDifficulty()},
                    {"bot_str", BotDifficulty.GetBaseStrenght()},
                    {"player_str", Utils.CalcTankStrenght(StaticData.PlayerParams.TankID, StaticData.Technologies[StaticData.PlayerParams.TankID])}
                });
            }
        }

        // All duel tanks become targets before WorldController.StartLevel runs. isGame is set
        // last, so destruction callbacks during world start-up are ignored.
        for (int i = 0; i < WorldController.TankDuelistMapActiveList.Count; i++)
        {
            WorldController.TankDuelistMapActiveList[i].isTarget = true;
        }

        WorldController.StartLevel();
        isGame = true;
    }

    /// <summary>
    /// Only deathmatch missions show a result screen here. Other mission types just clear isGame
    /// and stop the first-battle tracker.
    /// </summary>
    public void GameOver(string message = "")
    {
        isGame = false;

        FirstBattleTracker.StopTracker();
        var missionType = MissionData.Missions[StaticData.CurrentMission].Type;
        switch (missionType)
        {
            case Mission.MissionType.Deathmatch:
                DeathmatchStatistics.ShowResult();
                break;
        }
    }

    public void GameWon()
    {
        isGame = false;
    }

    /// <summary>
    /// Both the destroyed object and the sender are cast to MapActiveObject. A non-map object
    /// therefore adds nothing to the deathmatch death stats, and a null sender counts as no killer.
    /// </summary>
    public static void ObjectDestroyed(DestroybleObject destroyedObject, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
    {
        if(!isGame)
            return;

        // Inside the polygon tutorial, the kill is reported to the tutorial and the player's death
        // reloads the scene. Processing still continues below.
        if (PolygonTutorial.isActive)
        {
            PolygonTutorial.instantiate.OnTargetDestroy(destroyedObject, sniperShot);
            if (destroyedObject.Type == DestroybleObject.ObjectType.CurrentPlayer)
                StaticController.LoadLevel.LoadScene();
        }

        PlayerStatsCounter.DestroyObject(destroyedObject, sender, weaponType);

        var missionType = MissionData.Missions[StaticData.CurrentMission].Type;
        switch (missionType)
        {
            case Mission.MissionType.Deathmatch:
                // CHECK DEATHMATCH TARGETS
                MapActiveObject destroyedOpponet = destroyedObject as MapActiveObject;
                if (destroyedOpponet != null)
                {
                    DeathmatchStatistics.AddValue(destroyedOpponet, DeathmatchStatistics.StatParamType.Death, 1);
                    // When the player dies after tutorial step 10, a restore prompt appears 2
                    // seconds later through Timer, and the Deaths total rises.
                    if (destroyedOpponet == WorldController.PlayerMachine)
                    {
                        if (HungarTutorial.GetStep() > 10)
                            Timer.StartTimer(2f, DeathmatchStatistics.ShowRestore);
                        GameStatsCounter.Add(GameStatsCounter.StatType.Deaths, 1);
                    }
                }

                MapActiveObject killer = sender as MapActiveObject;
                if (killer != null)
                {
                    DeathmatchStatistics.AddValue(killer, DeathmatchStatistics.StatParamType.Kill, 1);
                    // Only the player's kills touch PlayerStatsCounter, the duel-kill total and
                    // the medals. A ram kill and a sniper kill each add their own score, and both
                    // can apply to the same kill.
                    if (killer == WorldController.PlayerMachine)
                    {
                        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchKill, 1);

                        GameStatsCounter.Add(GameStatsCounter.StatType.DuelTanksDestroyed, 1);
                        if (weaponType == Weapon.WeaponType.Ram)
                        {
                            FightMedals.Show(FightMedals.MedalType.RamKill, Constants.SCORE_BY_RAMKILL.ToString("F0"));
                            DeathmatchStatistics.AddValue(killer, DeathmatchStatistics.StatParamType.Score, Constants.SCORE_BY_RAMKILL);
                        }

                        if (sniperShot)
                        {
                            FightMedals.Show(FightMedals.MedalType.SniperKill, Constants.SCORE_BY_SNIPERKILL.ToString("F0"));
                            DeathmatchStatistics.AddValue(killer, DeathmatchStatistics.StatParamType.Score, Constants.SCORE_BY_SNIPERKILL);
                        }

                        // Tutorial step 9 ends the battle on the second kill. After the first kill
                        // the note reads 1/2; after the second it hides and GameOver runs.
                        if (HungarTutorial.GetStep() == 9 && instance.noteMessage != null)
                        {
                            instance.noteMessage.Show(Localizator.s("PilygonTutorial_message5"), GameStatsCounter.GetStats(GameStatsCounter.StatType.DuelTanksDestroyed).ToString("F0") + "/2");
                            if (GameStatsCounter.GetStats(GameStatsCounter.StatType.DuelTanksDestroyed) >= 2)
                            {
                                instance.noteMessage.Hide();
                                instance.GameOver();
                            }
                        }
                    }
                }

                // This runs even when the killer or the victim is null.
                FightMedalsCounter.AddKill(killer, destroyedOpponet);
                // The polygon tutorial handles deaths itself, so no respawn is scheduled.
                if (PolygonTutorial.isActive)
                    break;
                
                if (destroyedOpponet == WorldController.PlayerMachine)
                {
                    // The player respawns here only in tutorial step 9, with 2 as the delay
                    // argument, or after at least 5 deathmatches started and 2 won. Otherwise this
                    // method requests no respawn. Every other destroyed object in this branch gets
                    // Resp with RESPAWN_TIME.
                    if (HungarTutorial.GetStep() == 9)
                    {
                        instance.DuelResp.Resp(destroyedObject, 2, DeathmatchStatistics.HideStatic);
                    }
                    else if (PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart) >= 5 && PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchWon) >= 2)
                    {
                        instance.DuelResp.Resp(destroyedObject, Constants.RESPAWN_TIME, DeathmatchStatistics.HideStatic);
                        Timer.StartTimer(Constants.RESPAWN_TIME, null, false, DeathmatchStatistics.SetTimerText);
                    }
                }
                else
                {
                    instance.DuelResp.Resp(destroyedObject, Constants.RESPAWN_TIME, null);
                }
                
                break;
        }

        // Friendly losses earn nothing. Any other faction pays out its Reward list and raises the
        // counter for its object type, in every mission type.
        if (destroyedObject.faction != DestroybleObject.Faction.Friend)
        {
            if (destroyedObject.Reward != null)
            {
                for (int i = 0; i < destroyedObject.Reward.Length; i++)
                {
                    GameStatsCounter.Add(destroyedObject.Reward[i]);
                }
            }

            switch (destroyedObject.Type)
            {
                case DestroybleObject.ObjectType.Vechicle:
                    GameStatsCounter.Add(GameStatsCounter.StatType.VechiclesDestroyed, 1);
                    break;
                case DestroybleObject.ObjectType.Building:
                    GameStatsCounter.Add(GameStatsCounter.StatType.BuildingsDestroyed, 1);
                    break;
                case DestroybleObject.ObjectType.Tree:
                    GameStatsCounter.Add(GameStatsCounter.StatType.TreeDestroyed, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// The player's death ends the game. Otherwise the win is checked first, so a win sets isGame
    /// false and prevents the VIPDead loss below. Secondary Destroy targets with no active member
    /// are then completed once and pay their rewards.
    /// </summary>
    private void CheckTargets(DestroybleObject destroyedObject)
    {
        if (destroyedObject.Type == DestroybleObject.ObjectType.CurrentPlayer)
        {
            if (isGame)
                GameOver(Localizator.s("YouDead"));
        }
        else
        {
            if (isGame)
                CheckWon();

            if (isGame && WorldMissionController.Targets.Any(x => (x.TargetAction == WorldMissionController.MissionTarget.ActionType.Save && x.Target.Any(t => t.isActive == false))))
                GameOver(Localizator.s("VIPDead"));

            for (int j = 0; j < WorldMissionController.SecondaryTargets.Length; j++)
            {
                if (WorldMissionController.SecondaryTargets[j].Completed == false &&
                    WorldMissionController.SecondaryTargets[j].TargetAction == WorldMissionController.MissionTarget.ActionType.Destroy)
                {
                    if (WorldMissionController.SecondaryTargets[j].Target.Count(x => x.isActive) == 0)
                    {
                        WorldMissionController.SecondaryTargets[j].Completed = true;
                        for (var k = 0; k < WorldMissionController.SecondaryTargets[j].Rewards.Length; k++)
                        {
                            GameStatsCounter.Add(WorldMissionController.SecondaryTargets[j].Rewards[k]);    
                        }
                    }
                }
            }
        }
    }

    public static void ObjectInWaypoint(DestroybleObject destroyedObject, Collider waypoint, bool enter)
    {
        if(!isGame || instance == null || instance.WorldMissionController == null)
            return;

        // Only the first trigger whose Target is this object is considered, and it fires only for
        // its own collider.
        var trigger = instance.WorldMissionController.MissionTriggers.FirstOrDefault(x => x.Target == destroyedObject);
        if (trigger != null && trigger.Target == destroyedObject && trigger.Trigger == waypoint)
        {
            instance.CheckTrigger(trigger, destroyedObject, waypoint, enter);
        }
    }

    private void CheckTrigger(WorldMissionController.MissionTriggerEvent trigger, DestroybleObject destroyedObject, Collider waypoint, bool enter)
    {
        switch (trigger.Type)
        {
            // Destroy triggers fail the mission when the target enters or leaves its zone. Save
            // triggers mark themselves complete and check the win again.
            case WorldMissionController.MissionTriggerEvent.TriggerType.DestroyBeforeEnter:
                if (enter)
                {
                    trigger.Complete = true;
                    GameOver(Localizator.s("TargetEscaped"));
                }
                break;
            case WorldMissionController.MissionTriggerEvent.TriggerType.DestroyBeforeExit:
                if (!enter)
                {
                    trigger.Complete = true;
                    GameOver(Localizator.s("TargetEscaped"));
                }
                break;
            case WorldMissionController.MissionTriggerEvent.TriggerType.SaveUntillEnter:
                if (enter)
                {
                    trigger.Complete = true;
                    CheckWon();
                }
                break;
            case WorldMissionController.MissionTriggerEvent.TriggerType.SaveUntilExit:
                if (!enter)
                {
                    trigger.Complete = true;
                    CheckWon();
                }
                break;
        }
    }

    private void CheckWon()
    {
        // A win needs every Destroy target group to have no active member and every Save trigger
        // to be Complete. For example, a mission with no Destroy targets and one Save trigger is
        // won when that trigger completes. A mission with neither is won on the first call.
        var destroyTargets = WorldMissionController.Targets.Count(x => x.TargetAction == WorldMissionController.MissionTarget.ActionType.Destroy);
        if (destroyTargets > 0)
        {
            if (WorldMissionController.Targets.Count(x => x.TargetAction == WorldMissionController.MissionTarget.ActionType.Destroy && x.Target.Any(t => t.isActive)) > 0)
            {
                return;
            }
        }


        for (int i = 0; i < WorldMissionController.MissionTriggers.Length; i++)
        {
            if (WorldMissionController.MissionTriggers[i].Type == WorldMissionController.MissionTriggerEvent.TriggerType.SaveUntilExit || WorldMissionController.MissionTriggers[i].Type == WorldMissionController.MissionTriggerEvent.TriggerType.SaveUntillEnter)
            {
                if (WorldMissionController.MissionTriggers[i].Complete == false)
                {
                    return;
                }
            }
        }

        GameWon();
    }

    private void OnDestroy()
    {
        // Static state is cleared so a later scene cannot reach this destroyed controller. Pending
        // timers and tweens are killed, and progress is saved to the cloud.
        isGame = false;
        instance = null;
        Timer.StopAll();
        DOTween.KillAll(false);
        SavePrefs.SaveToCloud(null, false);
    }

    private void OnApplicationQuit()
    {
        StaticData.Save();
    }
    public void Hungar()
    {
        // Leaving the mission with ID 1 clears the WinterLevelDone flag.
        if (MissionData.Missions[StaticData.CurrentMission].ID == 1)
            PlayerPrefs.SetInt("WinterLevelDone", 0);

        // CurrentScene must be set before LoadScene, which reads it when it starts the async load.
        StaticData.CurrentScene = "Hungar";
        StaticController.LoadLevel.LoadScene();
        Timer.StopAll();
        DOTween.KillAll(false);
    }
}

/// <summary>
/// Holds per-battle totals keyed by StatType, all starting at 0.
/// </summary>
public class GameStatsCounter
{
    public enum StatType
    {
        VechiclesDestroyed      =   0,
        BuildingsDestroyed      =   1,
        TreeDestroyed           =   2,
        MoneyGain               =   3,
        PremiunMoneyGain        =   4,
        ExperienceGain          =   5,
        FuelGain                =   6,
        DuelTanksDestroyed      =   7,
        Deaths                  =   8,
        ShootCount              =   9,
        HitCount                =   10,
        SniperDamage            =   11,
    }
    private Dictionary<StatType, float> _stats;

    public GameStatsCounter()
    {
        _stats = new Dictionary<StatType, float>();

        // Keys are built by casting 0 through count-1, so StatType values must stay contiguous
        // from 0. A gap would leave a real member without a key, and GetStats or Add on it would
        // throw.
        for (int i = 0; i < Enum.GetValues(typeof(StatType)).Length; i++)
        {
            _stats.Add((StatType)i, 0);
        }
    }

    public float GetStats(StatType type) {
        return _stats[type];
    }

    /// <summary>
    /// This returns the live dictionary, so a caller's changes alter the totals.
    /// </summary>
    public Dictionary<StatType, float> GetAllStats()
    {
        return _stats;
    }

    /// <summary>
    /// Besides the local total, the four gain types are credited to PlayerInfo right away, and the
    /// two money types also go to PlayerStatsCounter. Negative values are applied the same way.
    /// </summary>
    public void Add(StatType type, float value) {
        _stats[type] += value;

        switch (type)
        {
            case GameStatsCounter.StatType.MoneyGain:
                PlayerInfo.Add(PlayerInfo.Param.Money, value);
                PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.MoneyGain, value);
                break;
            case GameStatsCounter.StatType.PremiunMoneyGain:
                PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, value);
                PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.PremiumMoneyGain, value);
                break;
            case GameStatsCounter.StatType.ExperienceGain:
                PlayerInfo.Add(PlayerInfo.Param.Experience, value);
                break;
            case GameStatsCounter.StatType.FuelGain:
                PlayerInfo.Add(PlayerInfo.Param.Fuel, value);
                break;
        }
    }

    /// <summary>
    /// Fuel rewards are ignored.
    /// </summary>
    public void Add(Price reward)
    {
        // Only Money, PremiumMoney and Experience are mapped. Any other reward type adds nothing.
        var type = reward.Type;
        var value = reward.Value;
        switch (type)
        {
            case PlayerInfo.Param.Money:
                Add(GameStatsCounter.StatType.MoneyGain, value);
                break;
            case PlayerInfo.Param.PremiumMoney:
                Add(GameStatsCounter.StatType.PremiunMoneyGain, value);
                break;
            case PlayerInfo.Param.Experience:
                Add(GameStatsCounter.StatType.ExperienceGain, value);
                break;
        }
    }

}
