/*
 * Adaptive bot tuning for deathmatch: a persisted table of named float coefficients and a rolling
 * history of per-match kills and deaths drive a base difficulty and a strength value for each tank
 * class. InitializeBotDifficulty builds one BotDifficultyParams per bot and picks alpha and
 * aggressive bots. It then folds any drift of the base difficulty outside its band into the stored
 * strength, rolls each bot's strength, and updates difficulty every five seconds from the player's
 * score rate. Every public entry calls Init first, which loads history and coefficients from
 * PlayerPrefs, fills missing defaults and starts a remote download that can overwrite
 * coefficients.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;

using Dordevel;

public static class BotDifficulty
{
    /// <summary>
    /// Number of matches averaged by GetKillToDeath. Init pads or trims the history to exactly this
    /// many entries, which UpdateMatchHistory relies on when it drops the oldest entry before
    /// adding a new one.
    /// </summary>
    private const int historyLength = 5;

    private const string historyKey = "BotDifficultyMatchesHistory";
    /// <summary>
    /// The coefficient table is stored under the SHA1 of this string rather than the string itself,
    /// in both Init and SaveCoefs, so the two must agree.
    /// </summary>
    private const string calcCoefsKey = "BotDiffculityCalcCoefs";

    /// <summary>
    /// Named tuning values keyed by strings such as "Difficulty" or "Strenght1". CheckCalcCoefs
    /// guarantees that every key read elsewhere exists, so lookups use the indexer without checks.
    /// </summary>
    private static Dictionary<string, float> calcCoefs;

    /// <summary>
    /// Each pair is kills (Key) and deaths (Value) for one match, oldest first.
    /// </summary>
    private static List<ValuePair<int, int>> matchesHistory;

    private static List<BotDifficultyParams> currentBots;
    /// <summary>
    /// Host for the download coroutine; it is destroyed only after the downloaded sheet has been
    /// fully processed.
    /// </summary>
    private static EmptyBehaviour loadObject;
    /// <summary>
    /// Runs RefreshDifficultyCoroutine and is reused across matches, with its earlier coroutines
    /// stopped before a new one starts.
    /// </summary>
    private static EmptyBehaviour difficultyUpdater;

    /// <summary>
    /// Score per second at the previous refresh. It is reset to zero at each match start, so the
    /// first delta equals the full current rate.
    /// </summary>
    private static float lastScoreToSecond;

    #region INITIALIZE

    private static bool initialized;

    /// <summary>
    /// Battle coefficients indexed by deathmatch wins, used while bot strength has never been
    /// raised. CheckCalcCoefs supplies defaults and the download can replace them.
    /// </summary>
    private static float[] firstBattleChance;
    /// <summary>
    /// Battle coefficients used afterwards, cycled by the number of battles started since the
    /// switch; see GetBattleCoef.
    /// </summary>
    private static float[] nextBattleChance;

    /// <summary>
    /// Idempotent setup: everything below depends on calcCoefs and matchesHistory being non-null,
    /// which this guarantees. The flag is set only at the end, after the download has been started.
    /// </summary>
    public static void Init()
    {
        if (initialized)
        {
            return;
        }

        if(PlayerPrefs.HasKey(historyKey))
        {
            try
            {
                string hex = PlayerPrefs.GetString(historyKey);

                // History is stored as hex of serialized bytes. Any failure to read or deserialize
                // starts an empty history, which is then padded below.
                matchesHistory = Dordevel.SavePrefs.DeserializeFromBytes <List<ValuePair<int, int>>>(Dordevel.SavePrefs.ConvertFromHex(hex));
            }
            catch (System.Exception)
            {
                matchesHistory = new List<ValuePair<int, int>>();
            }
        }
        else
        {
            matchesHistory = new List<ValuePair<int, int>>();
        }

        // Missing matches are filled from lifetime stats, so a new player starts with a plausible
        // average instead of zeros. With 30 kills and 12 deaths, the ratio 2.5 truncates to 2, so
        // each padded entry is (2, 1). With one death or none, the raw kill total is used.
        if (matchesHistory.Count < historyLength)
        {
            float kills = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchKill);
            float deaths = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Death);

            if (deaths > 1)
            {
                kills /= deaths;
            }

            // Padded entries always record one death, so the kills value alone is that match's
            // ratio.
            deaths = 1;

            for (int i = matchesHistory.Count; i < historyLength; i++)
            {
                matchesHistory.Add(new ValuePair<int, int>(
                     (int)kills, (int)deaths
                    ));
            }
        }

        // Keeps only the newest five entries if a longer list was saved.
        while (matchesHistory.Count > historyLength)
        {
            matchesHistory.RemoveAt(0);
        }

        try
        {
            string key = Dordevel.SavePrefs.SHA1(calcCoefsKey);
            if (PlayerPrefs.HasKey(key))
            {
                // Stored coefficients are hex of Rijndael-encrypted serialized bytes. On any
                // failure calcCoefs stays as it was, and CheckCalcCoefs supplies defaults.
                calcCoefs = Dordevel.SavePrefs.DeserializeFromBytes<Dictionary<string, float>>(
                Dordevel.SavePrefs.DecryptByRijndael(
                    Dordevel.SavePrefs.ConvertFromHex(
                        PlayerPrefs.GetString(key))));
            }
        }
        catch (System.Exception)
        {

        }

        CheckCalcCoefs();

        try
        {
            // The loader object survives scene changes, so a level load does not cut the download
            // coroutine short.
            loadObject = new GameObject("loadObject").AddComponent<EmptyBehaviour>();
            GameObject.DontDestroyOnLoad(loadObject.gameObject);

            loadObject.StartCoroutine(LoadFromGD());
        }
        catch (Exception)
        {

        }

        initialized = true;
    }

    #endregion

    /// <summary>
    /// Call once per finished match. The oldest entry is dropped and the new one appended, keeping
    /// the length at five. Both the history and the coefficients are then persisted, and write
    /// failures are ignored.
    /// </summary>
    public static void UpdateMatchHistory(int kills, int deaths)
    {
        Init();

        matchesHistory.RemoveAt(0);
        matchesHistory.Add(new ValuePair<int, int>(kills, deaths));

        try
        {
            PlayerPrefs.SetString(historyKey, Dordevel.SavePrefs.ConvertToHex(
                Dordevel.SavePrefs.SerializeToBytes<List<ValuePair<int, int>>>(
                    matchesHistory)));

        }
        catch (System.Exception)
        {

        }

        SaveCoefs();
    }

    /// <summary>
    /// Average of per-match kill/death ratios, each match weighted equally and zero deaths counted
    /// as one, clamped to 0..5. History (3,1),(2,2),(0,0),(5,1),(4,2) gives 3+1+0+5+2 = 11, and 11
    /// / 5 = 2.2.
    /// </summary>
    public static float GetKillToDeath()
    {
        Init();

        float avg = 0;

        for (int i = 0; i < matchesHistory.Count; i++)
        {
            avg += (float)matchesHistory[i].Key / (matchesHistory[i].Value != 0 ? matchesHistory[i].Value : 1);
        }

        avg /= matchesHistory.Count;

        if (avg < 0)
        {
            avg = 0;
        }

        if (avg > 5)
        {
            avg = 5;
        }

        return avg;
    }

    /// <summary>
    /// Order matters here. Alpha flags must be set before strengths and difficulties are computed,
    /// because both add an alpha bonus. RecalcBotStrenght must move the class strength before
    /// InitBotStrenght reads it. The returned list is the same object the refresh coroutine keeps
    /// updating during the match.
    /// </summary>
    public static List<BotDifficultyParams> InitializeBotDifficulty(int count)
    {
        Init();

        lastScoreToSecond = 0;

        currentBots = new List<BotDifficultyParams>();

        for (int i = 0; i < count; i++)
            currentBots.Add(new BotDifficultyParams());

        InitBotBehaviorType();

        RecalcBotStrenght();
        SaveCoefs();

        InitBotStrenght();
        RefreshDifficulty();

        // The updater object is created once and reused; stopping its coroutines first keeps a
        // single refresh loop per match.
        if (difficultyUpdater == null)
        {
            GameObject go = new GameObject("botDifficultyUpdater");
            difficultyUpdater = go.AddComponent<EmptyBehaviour>();
        }
        else
        {
            difficultyUpdater.StopAllCoroutines();
        }

        difficultyUpdater.StartCoroutine(RefreshDifficultyCoroutine());

        return currentBots;
    }

    /// <summary>
    /// Nudges the shared base difficulty from the change in the player's score per second, then
    /// writes a clamped copy to each bot.
    /// </summary>
    private static void RefreshDifficulty()
    {
        float scoreToSecond = DeathmatchStatistics.GetScoreToSecond();

        float scoreDelta = scoreToSecond - lastScoreToSecond;

        lastScoreToSecond = scoreToSecond;

        float battle = GetBattleCoef();

        // Difficulty rises only when the rate grew by more than 1 and is positive, and drops only
        // when it fell by more than 1 and is negative; smaller swings leave it unchanged. With
        // default DiffIncrA 0.0000065, DiffIncrB 0.0005, a delta of 2 and battle 0.5, the rise is
        // 0.0000065*4*1.0 + 0.0005*2*1.0 = 0.001026.
        if (scoreDelta > 1 && scoreToSecond > 0)
        {
            calcCoefs["Difficulty"] += calcCoefs["DiffIncrA"] * scoreDelta * scoreDelta * (battle + 0.5f) + calcCoefs["DiffIncrB"] * scoreDelta * (battle * 2);
        }
        else if (scoreDelta < -1 && scoreToSecond < 0)
        {
            // The delta is flipped to a positive magnitude so the squared and linear terms below
            // subtract. A higher battle coefficient softens the drop, just as it strengthens the
            // rise above.
            scoreDelta *= -1;
            calcCoefs["Difficulty"] -= calcCoefs["DiffDropA"] * scoreDelta * scoreDelta * (1.5f - battle) + calcCoefs["DiffDropB"] * scoreDelta* (2 - battle * 2);
        }

       
        // The base value itself is not clamped here; RecalcBotStrenght pulls it back into
        // DiffMin..DiffMax at the next match setup.
        float difficulty = calcCoefs["Difficulty"];
        float alpha = calcCoefs["DiffAlpha"];

        for (int i=0; i< currentBots.Count; i++)
        {
            float val = difficulty;

            // Alpha bots get a difficulty raised by DiffAlpha, and then every bot's value is
            // clamped to 0..1.
            if(currentBots[i].Alpha)
            {
                val += alpha;
            }

            if(val < 0)
            {
                val = 0;
            }
            else
            if(val > 1)
            {
                val = 1;
            }

            currentBots[i].Difficulty = val;
        }
    }

    /// <summary>
    /// Refreshes every 5 seconds, and only while a game is running. The loop never ends on its own;
    /// StopAllCoroutines in InitializeBotDifficulty stops it.
    /// </summary>
    private static IEnumerator RefreshDifficultyCoroutine()
    {
        WaitForSeconds delay = new WaitForSeconds(5);

        while (true)
        {
            yield return delay;

            if(GameController.isGame)
            {
                RefreshDifficulty();
            }
        }
    }

    /// <summary>
    /// Converts drift of the base difficulty outside DiffMin..DiffMax into a change of the stored
    /// strength for the player's tank class, then resets difficulty to the band edge. For
    /// difficulty 0.1 with DiffMin 0.2, the excess is 0.1, so default StrDropB 6.5 lowers the
    /// strength by 0.65 and difficulty returns to 0.2.
    /// </summary>
    private static void RecalcBotStrenght()
    {
        float difficulty = calcCoefs["Difficulty"];

        float diffMin = calcCoefs["DiffMin"];
        float diffMax = calcCoefs["DiffMax"];

        string strenghtKey = "Strenght" + TankParamsList.GetTank(StaticData.PlayerParams.TankID).Class;

        if (difficulty < diffMin)
        {
            float excess = diffMin - difficulty;

            calcCoefs[strenghtKey] -= calcCoefs["StrDropA"] * excess * excess + calcCoefs["StrDropB"] * excess;
            // When strength cannot drop further, it is held at 0 and difficulty is pushed below
            // the band: to -0.1 before the first deathmatch win, otherwise to 0.
            if(calcCoefs[strenghtKey] < 0)
            {
                calcCoefs[strenghtKey] = 0;
                
                if(PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchWon) < 1)
                {
                    calcCoefs["Difficulty"] = -0.1f;
                }
                else
                {
                    calcCoefs["Difficulty"] = 0;
                }
                
            }
            else
            {
                calcCoefs["Difficulty"] = diffMin;
            }
        }
        else if (difficulty > diffMax)
        {
            float excess = difficulty - diffMax;

            calcCoefs[strenghtKey] += calcCoefs["StrIncrA"] * excess * excess + calcCoefs["StrIncrB"] * excess;

            // Once this key is set, GetBattleCoef switches from the first-battle table to the
            // cycling one.
            PlayerPrefs.SetInt("BotStrenghtIncremented", 1);
            calcCoefs["Difficulty"] = diffMax;
        }

        // The upper cap is the player's own tank strength with its technologies, plus StrMaxDelta.
        float maxStrenght = Utils.CalcTankStrenght(StaticData.PlayerParams.TankID, StaticData.Technologies[StaticData.PlayerParams.TankID])
                                    + calcCoefs["StrMaxDelta"];

        if (calcCoefs[strenghtKey] > maxStrenght)
        {
            calcCoefs[strenghtKey] = maxStrenght;
        }

        // The floor per class is 20 for class 1, 40 for class 2 and 0 otherwise. It is applied
        // after the upper cap, so it wins if the cap is lower.
        float minStrenght = 0;

        if (TankParamsList.GetTank(StaticData.PlayerParams.TankID).Class == 1)
        {
            minStrenght = 20;
        }
        else if (TankParamsList.GetTank(StaticData.PlayerParams.TankID).Class == 2)
        {
            minStrenght = 40;
        }

        if (calcCoefs[strenghtKey] < minStrenght)
        {
            calcCoefs[strenghtKey] = minStrenght;
        }

    }

    /// <summary>
    /// Rolls each bot's strength around the class strength. The random upper bound shrinks at low
    /// kill/death: with default StrRandMax 5, StrRandKDCoef 0.5 and ratio 2.5, it is 5*0.5 +
    /// 5*0.5*2.5/5 = 3.75. At ratio 5 it reaches the full 5.
    /// </summary>
    private static void InitBotStrenght()
    {
        float strenght = calcCoefs["Strenght" + TankParamsList.GetTank(StaticData.PlayerParams.TankID).Class];

        float randMin = calcCoefs["StrRandMin"];
        float randMax = calcCoefs["StrRandMax"];
        float randKDCoef = calcCoefs["StrRandKDCoef"];

        float additionVal = calcCoefs["StrAdd"];

        float scaledRandMax = randMax * (1 - randKDCoef) + randMax * (randKDCoef * GetKillToDeath() / 5.0f);

        float alphaValue = calcCoefs["StrAlpha"];

        float battle = GetBattleCoef();

        for (int i = 0; i < currentBots.Count; i++)
        {
            float botStrenght = strenght + UnityEngine.Random.Range(randMin, scaledRandMax) + additionVal;

            // The battle coefficient shifts strength around its midpoint 0.5; battle 0.7 with
            // default StrIncrB 10 adds 2.
            botStrenght += (battle - 0.5f) * calcCoefs["StrIncrB"];

            if(currentBots[i].Alpha)
            {
                botStrenght += alphaValue;
            }

            // Only a lower bound of 0 applies here, so the random and alpha terms can take a bot
            // above the class cap set in RecalcBotStrenght.
            if (botStrenght < 0)
            {
                botStrenght = 0;
            }

            currentBots[i].Strenght = botStrenght;
        }
    }

    /// <summary>
    /// Marks about a third of the bots as alpha and aggressive, then makes more bots aggressive in
    /// proportion to the player's kill/death. Each pick is drawn without repetition from the
    /// remaining indices. With 7 bots, (7+1)/3 = 2 alphas; at kill/death 3.75, 2*3.75/2.5 = 3 more
    /// become aggressive, capped by the 5 still free.
    /// </summary>
    private static void InitBotBehaviorType()
    {
        List<int> otherIDs = new List<int>();

        for (int i = 0; i < currentBots.Count; i++)
        {
            otherIDs.Add(i);
        }

        int count = (currentBots.Count + 1) / 3;

        for (int i = 0; i < count; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so the index is always
            // valid.
            int val = otherIDs[UnityEngine.Random.Range(0, otherIDs.Count)];

            currentBots[val].Alpha = true;
            currentBots[val].BehaviorType = BotStrenght.BotBehaviorType.Agressive;
            otherIDs.Remove(val);
        }

        int agrCount = (int)(count * GetKillToDeath() / 2.5f);
              
        if (agrCount > otherIDs.Count)
        {
            agrCount = otherIDs.Count;
        }

        for (int i = 0; i < agrCount; i++)
        {
            int val = otherIDs[UnityEngine.Random.Range(0, otherIDs.Count)];

            currentBots[val].BehaviorType = BotStrenght.BotBehaviorType.Agressive;
            otherIDs.Remove(val);
        }
    }

    #region HEALTH_COEFS

    /// <summary>
    /// Quadratic in difficulty with coefficients from the table. With defaults HealthA 0, HealthB
    /// 0.6 and HealthC 0.7, difficulty 0.5 gives 1.0.
    /// </summary>
    public static float GetHealth(float difficulty)
    {
        Init();
        return calcCoefs["HealthA"] * difficulty * difficulty + calcCoefs["HealthB"] * difficulty + calcCoefs["HealthC"];
    }

    public static float GetDamage(float difficulty)
    {
        Init();
        return calcCoefs["DamageA"] * difficulty * difficulty + calcCoefs["DamageB"] * difficulty + calcCoefs["DamageC"];
    }

    /// <summary>
    /// There is no constant term, so difficulty 0 gives 0. With the defaults, difficulty 1 gives
    /// about 1.0 and 0.5 gives about 0.69.
    /// </summary>
    public static float GetDuelistDufficultyValue(float difficulty)
    {
        Init();
        return calcCoefs[ "DuelistDiffValA"] * difficulty * difficulty + calcCoefs["DuelistDiffValB"] * difficulty;
    }

    public static float GetBaseDifficulty()
    {
        Init();
        return calcCoefs["Difficulty"];
    }

    public static float GetBaseStrenght()
    {
        Init();
        string tankClass = TankParamsList.GetTank(StaticData.PlayerParams.TankID).Class.ToString();

        return calcCoefs["Strenght" + tankClass];
    }

    #endregion

    #region LOAD_FROM_GD

    /// <summary>
    /// Downloads a tab-separated sheet, merges it into the coefficients by overwriting stored
    /// values and adding new keys, then saves them. Waiting is limited to about 2 seconds of frame
    /// time. On timeout or error nothing changes and the loader object is left in place.
    /// </summary>
    private static IEnumerator LoadFromGD()
    {
        float timeToLoad = 2;

        bool failed = false;

        string url = "https://docs.google.com/spreadsheets/d/e/YOUR_SPREADSHEET_ID/pub?output=tsv";

        WWW www = new WWW(url);

        while (!www.isDone)
        {
            if(timeToLoad <= 0)
            {
                failed = true;
                break;
            }

            timeToLoad -= Time.deltaTime;
            yield return null;
        }

        if(failed || !string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            yield break;
        }

        try
        {
            string[] rows = www.text.Split('\n');

            for (int i = 0; i < rows.Length; i++)
            {
                string[] values = rows[i].Split('\t');

                // Column 0 is the key and column 1 the value; blank rows are skipped.
                if (values.Length < 1 || string.IsNullOrEmpty(values[0]))
                {
                    continue;
                }

                switch (values[0])
                {
                    case "FirstBattle%":
                        firstBattleChance = ChancesToArray(values[1]);
                        break;
                    case "SecondBattle%":
                        nextBattleChance = ChancesToArray(values[1]);
                        break;
                    default:
                        // Commas become dots so that values written with a decimal comma parse
                        // under the invariant culture. A row that fails to parse is skipped
                        // without stopping the rest.
                        try
                        {
                            if (calcCoefs.ContainsKey(values[0]))
                                calcCoefs[values[0]] = Convert.ToSingle(values[1].Replace(',', '.'), CultureInfo.InvariantCulture);
                            else
                                calcCoefs.Add(values[0], Convert.ToSingle(values[1].Replace(',', '.'), CultureInfo.InvariantCulture));
                        }
                        catch (Exception)
                        {

                        }
                        break;
                }
            }

            SaveCoefs();

            // Reached only after the whole sheet has been processed.
            GameObject.Destroy(loadObject.gameObject);
        }
        catch (Exception)
        {

        }
        www.Dispose();
    }

    /// <summary>
    /// Splits a cell on '|' into floats, dropping entries that do not parse; "0,3|x|0,5" gives
    /// {0.3, 0.5}. Returns null when nothing parses, which GetBattleCoef treats as a fixed 0.5.
    /// </summary>
    private static float[] ChancesToArray(string row)
    {
        string[] values = row.Split('|');

        List<float> vals = new List<float>();

        for (int i = 0; i < values.Length; i++)
        {
            try
            {
                vals.Add(Convert.ToSingle(values[i].Replace(',', '.'), CultureInfo.InvariantCulture));
            }
            catch (Exception) { }
        }

        if(vals.Count > 0)
        {
            return vals.ToArray();
        }

        return null;
    }

    #endregion

    #region PLAYER_PREFS

    /// <summary>
    /// Adds a default for every missing key and never overwrites loaded or downloaded values, so
    /// stored data wins. The chance tables get defaults only when they are null.
    /// </summary>
    private static void CheckCalcCoefs()
    {
        if (calcCoefs == null)
        {
            calcCoefs = new Dictionary<string, float>();
        }

        if(!calcCoefs.ContainsKey("Difficulty"))
        {
            calcCoefs.Add("Difficulty", 0);
        }

        // The default class strengths match the per-class floors in RecalcBotStrenght.
        if (!calcCoefs.ContainsKey("Strenght0"))
        {
            calcCoefs.Add("Strenght0", 0);
        }

        if (!calcCoefs.ContainsKey("Strenght1"))
        {
            calcCoefs.Add("Strenght1", 20);
        }

        if (!calcCoefs.ContainsKey("Strenght2"))
        {
            calcCoefs.Add("Strenght2", 40);
        }

        if(!calcCoefs.ContainsKey("StrMaxDelta"))
        {
            calcCoefs.Add("StrMaxDelta", 25);
        }

        if (!calcCoefs.ContainsKey("StrRandMin"))
        {
            calcCoefs.Add("StrRandMin", -5);
        }

        if (!calcCoefs.ContainsKey("StrRandMax"))
        {
            calcCoefs.Add("StrRandMax", 5);
        }

        if (!calcCoefs.ContainsKey("StrRandKDCoef"))
        {
            calcCoefs.Add("StrRandKDCoef", 0.5f);
        }

        if (!calcCoefs.ContainsKey("StrAdd"))
        {
            calcCoefs.Add("StrAdd", 0f);
        }

        if(!calcCoefs.ContainsKey("StrAlpha"))
        {
            calcCoefs.Add("StrAlpha", 10);
        }

        if (!calcCoefs.ContainsKey("DiffDropA"))
        {
            calcCoefs.Add("DiffDropA", 0.0001625f / 25.0f);
        }

        if (!calcCoefs.ContainsKey("DiffDropB"))
        {
            calcCoefs.Add("DiffDropB", 0.0005f);
        }

        if (!calcCoefs.ContainsKey("DiffIncrA"))
        {
            calcCoefs.Add("DiffIncrA", 0.0001625f / 25.0f);
        }

        if (!calcCoefs.ContainsKey("DiffIncrB"))
        {
            calcCoefs.Add("DiffIncrB", 0.0005f);
        }

        if (!calcCoefs.ContainsKey("DiffAlpha"))
        {
            calcCoefs.Add("DiffAlpha", 0.15f);
        }

        if (!calcCoefs.ContainsKey("DiffMin"))
        {
            calcCoefs.Add("DiffMin", 0.2f);
        }

        if (!calcCoefs.ContainsKey("DiffMax"))
        {
            calcCoefs.Add("DiffMax", 0.8f);
        }

        if (!calcCoefs.ContainsKey("StrDropA"))
        {
            calcCoefs.Add("StrDropA", 0);
        }

        if (!calcCoefs.ContainsKey("StrDropB"))
        {
            calcCoefs.Add("StrDropB", 6.5f);
        }

        if (!calcCoefs.ContainsKey("StrIncrA"))
        {
            calcCoefs.Add("StrIncrA", 0);
        }

        if (!calcCoefs.ContainsKey("StrIncrB"))
        {
            calcCoefs.Add("StrIncrB", 10);
        }

        if(!calcCoefs.ContainsKey("ScoreDeltaA"))
        {
            calcCoefs.Add("ScoreDeltaA", 0.1f);
        }

        if(!calcCoefs.ContainsKey("HealthA"))
        {
            calcCoefs.Add("HealthA", 0);
        }

        if (!calcCoefs.ContainsKey("HealthB"))
        {
            calcCoefs.Add("HealthB", 0.6f);
        }

        if (!calcCoefs.ContainsKey("HealthC"))
        {
            calcCoefs.Add("HealthC", 0.7f);
        }

        if (!calcCoefs.ContainsKey("DamageA"))
        {
            calcCoefs.Add("DamageA", 0);
        }

        if (!calcCoefs.ContainsKey("DamageB"))
        {
            calcCoefs.Add("DamageB", 0.6f);
        }

        if (!calcCoefs.ContainsKey("DamageC"))
        {
            calcCoefs.Add("DamageC", 0.7f);
        }

        if(!calcCoefs.ContainsKey("DuelistDiffValA"))
        {
            calcCoefs.Add("DuelistDiffValA", -0.777778f);
        }

        if (!calcCoefs.ContainsKey("DuelistDiffValB"))
        {
            calcCoefs.Add("DuelistDiffValB", 1.77778f);
        }

        if(firstBattleChance == null)
        {
            firstBattleChance = new float[3] { 0.3f, 0.4f, 0.5f };
        }

        if (nextBattleChance == null)
        {
            nextBattleChance = new float[4] { 0.4f, 0.5f, 0.5f, 0.6f };
        }
    }

    /// <summary>
    /// Returns a 0..1 factor that scales difficulty changes and bot strength. Until bot strength
    /// has first been raised, it uses the first-battle table entry for the current win count. Once
    /// wins reach that table's length, or after the raise, it cycles the second table by battles
    /// started since a recorded count. With the default four entries, a stored count of 10 and 15
    /// battles started, (15-10) % 4 = 1, which gives 0.5.
    /// </summary>
    private static float GetBattleCoef()
    {
        if(!PlayerPrefs.HasKey("BotStrenghtIncremented"))
        {
            if (firstBattleChance == null)
                return 0.5f;

            int won = (int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchWon);

            if (won < 0)
                won = 0;

            if (won < firstBattleChance.Length)
                return firstBattleChance[won];
        }

        if (nextBattleChance == null || nextBattleChance.Length == 0)
            return 0.5f;

        int started;

        // The first call that reaches this point records the current start count, so the cycle
        // begins from that battle; later calls reuse the stored count.
        if(PlayerPrefs.HasKey("BotDifficultyFirstBattleEnd"))
        {
            started = PlayerPrefs.GetInt("BotDifficultyFirstBattleEnd");
        }
        else
        {
            started = (int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart);
            PlayerPrefs.SetInt("BotDifficultyFirstBattleEnd", started);
        }

        int battles = (int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart) - started;

        if (battles < 0)
            battles = 0;
        else
        {
            battles %= nextBattleChance.Length;
        }

        return  nextBattleChance[battles];
    }

    /// <summary>
    /// True while wins minus one do not exceed the first-battle table length; with three entries
    /// that holds for up to four wins.
    /// </summary>
    public static bool IsStarterBattle()
    {
        return firstBattleChance != null && (int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchWon) - 1 <= firstBattleChance.Length; 
    }

    /// <summary>
    /// Mirror of the load in Init: serialize, encrypt, hex-encode and store under the hashed key.
    /// Errors are swallowed, so a failed save leaves the earlier stored value in place.
    /// </summary>
    private static void SaveCoefs()
    {
        try
        {
            string key = Dordevel.SavePrefs.SHA1(calcCoefsKey);
            PlayerPrefs.SetString(key,
                Dordevel.SavePrefs.ConvertToHex(
                Dordevel.SavePrefs.EncryptByRijndael(
                Dordevel.SavePrefs.SerializeToBytes(calcCoefs))));
        }
        catch (Exception)
        {

        }
    }
    #endregion

    /// <summary>
    /// Removes only the stored coefficients; the table in memory is untouched, so a later SaveCoefs
    /// writes it back.
    /// </summary>
    private static void ResetDifficulty()
    {
        SavePrefs.Init();

        string key = Dordevel.SavePrefs.SHA1(calcCoefsKey);
        PlayerPrefs.DeleteKey(key);
    }
}

/// <summary>
/// Per-bot settings produced by InitializeBotDifficulty; the refresh coroutine keeps rewriting
/// Difficulty during the match.
/// </summary>
public class BotDifficultyParams
{
    public float Difficulty;
    public BotStrenght.BotBehaviorType BehaviorType;
    public bool Alpha;
    public float Strenght;
}
