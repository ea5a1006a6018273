/*
 * Holds the game's global runtime state (audio switches, scene and mission choice, player profile,
 * per-tank technologies, bought tanks and premium time), fills it during the Init coroutine and
 * writes it back in Save. Init first starts the other subsystems in a fixed order, then calls
 * Load, then sets up ads and logs a session event that reads the loaded state. Premium status is
 * tracked with two clocks, a wall-clock expiry and a seconds counter, which PremiumTime reconciles
 * on every read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

using UnityEngine;
using Dordevel;
using Dordevel.Purchasing;

public static class StaticData
{
    /// <summary>
    /// Raised on every assignment to Sound or Music, even when the value is unchanged, including
    /// the assignments made in Load.
    /// </summary>
    public static Event<bool> OnSoundChange = new Event<bool>();
    public static Event<bool> OnMusicChange = new Event<bool>();

    private static bool _sound;
    private static bool _music;


    /// <summary>
    /// Starting scene; Load replaces it with "Tutorial" while the tutorial step is 0.
    /// </summary>
    public static string CurrentScene = "Hungar";
    public static bool FirstLaunch;


    public static bool Sound
    {
        get
        {
            return _sound;
        }
        set
        {            
            _sound = value;
            OnSoundChange.Invoke(_sound);
        }
    }

    public static bool Music
    {
        get
        {
            return _music;
        }
        set
        {
            _music = value;            
            OnMusicChange.Invoke(_music);
        }
    }

    private static bool _loaded;

    /// <summary>
    /// Yields a frame between groups of setup calls. Order matters: MissionData and
    /// SynchronizedTime are initialized before Load, which reads the mission list and the
    /// synchronized time, and Load runs before InitAd, whose session event reads PlayerParams.
    /// _loaded is set only after the final step, so it stops later calls only once a run has
    /// finished.
    /// </summary>
    public static System.Collections.IEnumerator Init()
    {
        if(_loaded)
        {
            yield break;
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        yield return null;
        PlayerInfo.Init();
        WeaponList.Init();
        yield return null;
        MissionData.Init();
        SynchronizedTime.Init();
        yield return null;
        SoundList.Init();
        yield return null;
        PlayerStatsCounter.Init();
        ShopWindowPurchasesList.Init();
        yield return null;
        StaticController.Load();
        yield return null;
        Load();
        AchivmentsManager.Init();
        yield return null;
        InitAd();
        yield return null;
        _loaded = true;
    }

    /// <summary>
    /// Reuses a plugin already in the scene or instantiates the prefab, initializes it with the
    /// banner hidden, and routes purchase results to ShopWindow.PackBuyed and ShopWindow.PackFail
    /// before the session event is sent.
    /// </summary>
    private static void InitAd()
    {
        DordevelPlugin plugin = GameObject.FindObjectOfType<DordevelPlugin>();
        if (plugin == null)
        {
            plugin = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/DordevelAdsPlugin")).GetComponent<DordevelPlugin>();
        }
        plugin.Init();
        plugin.HideBanner();
        plugin.GetComponent<IPurchaser>().SetOnBuyAction(ShopWindow.PackBuyed, ShopWindow.PackFail);

        SendSessionAnalitics();
    }

    /// <summary>
    /// Reads every saved value with first-run defaults: Sound, Music and FirstLaunch default to on,
    /// and the mission defaults to 0.
    /// </summary>
    private static void Load()
    {
        
        Sound = SavePrefs.GetInt("Sound", 1) == 1;
        Music = SavePrefs.GetInt("Music", 1) == 1;
        FirstLaunch = SavePrefs.GetInt("FirstLaunch", 1) == 1;
 
        CurrentMission = SavePrefs.GetInt("CurrentMission", 0);

        // Save writes only the JSON key PlayerParams_str, so the older PlayerParams key is read
        // only when no JSON copy exists.
        if (SavePrefs.HasKey("PlayerParams_str")){
            PlayerParams = new PlayerParams(SavePrefs.GetString("PlayerParams_str"));
        }
        else {
            PlayerParams = SavePrefs.Get<PlayerParams>("PlayerParams", new PlayerParams());
        }

        // Picks the first Deathmatch mission in ID order; First throws if there is none.
        if (HungarTutorial.GetStep() == 0) {
            CurrentScene = "Tutorial";
            CurrentMission = MissionData.Missions.First(x => x.Type == Mission.MissionType.Deathmatch).ID;
        }

        Technologies = new List<int[]>();

        // One technology array per tank, padded with zeros up to the current technology count:
        // saved {2, 1} with four technologies becomes {2, 1, 0, 0}. A null or shorter array is
        // rebuilt this way; a longer one is kept unchanged.
        for (int i = 0; i < TankParamsList.Instant.TankParams.Length; i++)
        {
            var savedTech = SavePrefs.Get<int[]>("Technologies_Tank" + i, new int[0]);
            if(savedTech == null || savedTech.Length < TechnologiesList.Instance.Technologies.Length)
            {
                var techCntTank = new int[TechnologiesList.Instance.Technologies.Length];
                for (int j = 0; j < techCntTank.Length; j++)
                {
                    if (savedTech != null && j < savedTech.Length)
                    {
                        techCntTank[j] = savedTech[j];
                    } else
                    {
                        techCntTank[j] = 0;
                    }
                }
                Technologies.Add(techCntTank);
            } else
            {
                Technologies.Add(savedTech);
            }
            
        }

        // When the key is absent the field keeps its current value, null on first load; Save
        // deletes the key when the field is null, so a missing key and a null value mean the same.
        if (SavePrefs.HasKey("TechnologyDelivery"))
        {
            TechnologyDelivery = SavePrefs.Get<ValueTriple<int, long, int>>("TechnologyDelivery", new ValueTriple<int, long, int>());
        }
        TechnologiesDelivered = SavePrefs.Get<List<ValuePair<int, int>>>("TechnologiesDelivered", new List<ValuePair<int, int>>());

        BoughtTanks = SavePrefs.Get<List<int>>("BoughtTanks", new List<int>());
        // Tank 0 is always owned, even in a fresh or edited save.
        if (!BoughtTanks.Contains(0))
        {
            BoughtTanks.Add(0);
        }

        if (SavePrefs.HasKey("PremiumExpires"))
        {            
            // Expiry is stored as DateTime ticks; with no saved premium, expiry is now and nothing
            // is left, so premium reads as not active.
            PremiumExpires = new DateTime(SavePrefs.Get<long>("PremiumExpires"));
            PremiumLeft = SavePrefs.GetFloat("PremiumLeft");
        } else
        {
            PremiumExpires = SynchronizedTime.Time;
            PremiumLeft = 0;
        }

        // Baseline for the real-time countdown in PremiumTime; without it the first read would
        // charge all time since startup against PremiumLeft.
        TimeSincePremCheck = Time.realtimeSinceStartup;
    }

    private static readonly int[] _defaultCards = new int[] { 0, 1 };

    /// <summary>
    /// Writes the same keys Load reads, also has SynchronizedTime and PlayerStatsCounter save, and
    /// calls SavePrefs.Save last, after every value is set.
    /// </summary>
    public static void Save()
    {
       
        SavePrefs.SetInt("Sound", Sound ? 1 : 0);
        SavePrefs.SetInt("Music", Music ? 1 : 0);

        SavePrefs.SetInt("FirstLaunch", FirstLaunch ? 1 : 0);

        SavePrefs.SetInt("CurrentMission", CurrentMission);

        SynchronizedTime.Save();
        PlayerStatsCounter.Save();
        SavePrefs.SetString("PlayerParams_str", PlayerParams.ToString());

        for (int i = 0; i < Technologies.Count; i++)
        {
            SavePrefs.Set("Technologies_Tank" + i, Technologies[i]);
        }

        if (TechnologyDelivery != null)
        {
            SavePrefs.Set("TechnologyDelivery", TechnologyDelivery);
        } else if (SavePrefs.HasKey("TechnologyDelivery"))
        {
            SavePrefs.DeleteKey("TechnologyDelivery");
        }
        SavePrefs.Set("TechnologiesDelivered", TechnologiesDelivered);

        SavePrefs.Set("BoughtTanks", BoughtTanks);

        // Reading PremiumTime brings PremiumExpires and PremiumLeft up to date before they are saved.
        _ = PremiumTime;
        SavePrefs.Set("PremiumExpires", PremiumExpires.Ticks);
        SavePrefs.SetFloat("PremiumLeft", PremiumLeft);

        SavePrefs.Save();
    }



    /// <summary>
    /// Serializes with BinaryFormatter and stores the result as text in SPlayerPrefs or
    /// PlayerPrefs. Returns false only when the store throws PlayerPrefsException; a serialization
    /// failure, such as a type not marked Serializable, propagates to the caller.
    /// </summary>
    public static bool SavePrefData<T>(string prefKey, T serializableObject, bool useSPlayerPrefs = true)
    {

        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            bool saved = false;
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, serializableObject);

            // The PlayerPrefS system can only handle strings, so convert the byte[] to base64, which is a string
            string encoded = Convert.ToBase64String(stream.ToArray());
            try
            {
                // Try to set the PlayerPrefs either using SPlayerPrefs or the standard PlayerPrefs
                if (useSPlayerPrefs)
                {
                    SPlayerPrefs.SetString(prefKey, encoded);
                }
                else
                {
                    PlayerPrefs.SetString(prefKey, encoded);
                }
                saved = true;
            }
            catch (PlayerPrefsException)
            {
                // Setting the PlayerPrefs failed because the data was too big
                saved = false;
            }
            return saved;
        }

    }

    /// <summary>
    /// Returns default(T) when the key is missing. Pass the same useSPlayerPrefs choice as when
    /// saving; a stored object of another type makes the cast throw InvalidCastException.
    /// </summary>
    public static T LoadPrefData<T>(string prefKey, bool useSPlayerPrefs = true)
    {
        T data = default(T);
        // Check if the prefKey exists; if not, return the default value
        if (useSPlayerPrefs ? SPlayerPrefs.HasKey(prefKey) : PlayerPrefs.HasKey(prefKey))
        {
            // Get the encrypted data from PlayerPrefs whether we're using SPlayerPrefs or not
            string encoded;
            if (useSPlayerPrefs)
            {
                encoded = SPlayerPrefs.GetString(prefKey);
            }
            else
            {
                encoded = PlayerPrefs.GetString(prefKey);
            }
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(Convert.FromBase64String(encoded)))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                data = (T)formatter.Deserialize(stream);
            }
        }
        return data;
    }



    public static void ActivateCheat()
    {
        PlayerInfo.Set(PlayerInfo.Param.Money, 100000);
        PlayerInfo.Set(PlayerInfo.Param.PremiumMoney, 10000);
    }

    public static PlayerParams PlayerParams;
    /// <summary>
    /// Reading PremiumTime also updates PremiumLeft and PremiumExpires, so this check has side
    /// effects.
    /// </summary>
    public static bool IsPremium
    {
        get
        {
            return PremiumTime.TotalSeconds > 0;
        }
    }

    public static List<int[]> Technologies;
    public static ValueTriple<int, long, int> TechnologyDelivery;
    public static List<ValuePair<int, int>> TechnologiesDelivered;

    public static List<int> BoughtTanks;

    /// <summary>
    /// PremiumExpires is the wall-clock end of premium; PremiumLeft is the seconds remaining as
    /// counted by Time.realtimeSinceStartup, carried across sessions through Save and Load.
    /// </summary>
    public static DateTime PremiumExpires;
    public static float PremiumLeft;
    private static float TimeSincePremCheck;

    /// <summary>
    /// Takes the later of synchronized and device UTC time as now, charges PremiumLeft for real
    /// time elapsed since the last read, then returns the smaller of the two remainders and pulls
    /// the other clock to match. Example: expiry 100 s ahead with PremiumLeft 80 moves the expiry
    /// to now + 80 and returns 80; expiry 50 s ahead with PremiumLeft 80 sets PremiumLeft to 50 and
    /// returns 50. An expired premium returns a zero or negative span.
    /// </summary>
    public static TimeSpan PremiumTime {
        get {
            var now = SynchronizedTime.Time;
            var unityNow = DateTime.UtcNow;

            if (now > unityNow)
            {
                unityNow = now;
            }

            PremiumLeft -= Time.realtimeSinceStartup - TimeSincePremCheck;
            TimeSincePremCheck = Time.realtimeSinceStartup;

            var t = PremiumExpires - unityNow;
            if (t.TotalSeconds <= PremiumLeft)
            {
                PremiumLeft = (float)t.TotalSeconds;
                return t;
            } else
            {
                PremiumExpires = unityNow.AddSeconds(PremiumLeft);
                return PremiumExpires - unityNow;
            }
        }
    }

    public static List<int> MissionRank;

    public static int CurrentMission;

    /// <summary>
    /// Extends an active premium by adding the seconds to both clocks, which IsPremium has just
    /// reconciled; otherwise starts both from the later of synchronized and device time.
    /// </summary>
    public static void SetPremium(float seconds)
    {
        if (IsPremium)
        {
            PremiumExpires = PremiumExpires.AddSeconds(seconds);
            PremiumLeft += seconds;
        }
        else
        {
            var now = SynchronizedTime.Time;
            var unityNow = DateTime.UtcNow;
            if (now > unityNow)
            {
                unityNow = now;
            }
            PremiumExpires = unityNow.AddSeconds(seconds);
            PremiumLeft = seconds;
        }
    }

    /// <summary>
    /// Increments the stored session count and saves it after the event is logged. The kd and
    /// accuracy ratios report 0 when there are no deaths or shots, avoiding a division by zero.
    /// </summary>
    private static void SendSessionAnalitics()
    {

        int sessionCount = SavePrefs.GetInt("SessionCount", 0);
        sessionCount++;
        var deaths = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Death);
        var kd = deaths > 0 ? PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchKill) / deaths : 0 ;
        var shots = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletShot);
        var accuracy = shots > 0 ? PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletHit) / shots : 0;
        Amplitude.Instance.logEvent("SessionStart", new Dictionary<string, object> {
                    { "count", sessionCount },
                    { "battles", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart) },
                    { "level", PlayerParams.Level },
                    { "name", PlayerParams.Name },
                    { "country", PlayerParams.Region },
                    { "rank", RankList.GetRankInfo(PlayerParams.Level).Name },
                    { "money", PlayerInfo.Get(PlayerInfo.Param.Money) },
                    { "fuel", PlayerInfo.Get(PlayerInfo.Param.Fuel) },
                    { "crystals", PlayerInfo.Get(PlayerInfo.Param.PremiumMoney) },
                    { "kills", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchKill) },
                    { "deaths", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Death) },
                    { "double_kills", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DoubleKill) },
                    { "triple_kills", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.TripleKill) },
                    { "sniper_kills", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.SniperKill) },
                    { "revenges", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Revenge) },
                    { "taran_kills", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.RamKill) },
                    { "rampages", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Rampage) },
                    { "kd", kd },
                    { "accuracy", accuracy },
                    { "wins", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchWon) }
                 });
        SavePrefs.SetInt("SessionCount", sessionCount);
        Debug.Log("SessionStart Amplitude event send");
    }

    /// <summary>
    /// Clears all three preference stores but not the in-memory static values, so a later Save
    /// writes the current state back.
    /// </summary>
    public static void ResetPrefs()
    {
        PlayerPrefs.DeleteAll();
        SPlayerPrefs.DeleteAll();
        SavePrefs.DeleteAll();
    }

}
