/*
 * Talks to a remote game database through queued SQL-function requests and turns the tab-separated
 * results into player data. DataBasePing polls a version function every ten seconds to decide
 * whether the game is online and whether a newer build exists. DataBaseManager runs one SQLCommand
 * at a time and holds the others in a FIFO queue until SQLCommandOver releases the next one.
 * CheckVersion, usually through InitDataBase, must pass first: every save, stats, bots and
 * leaderboard request is skipped until versionChecked is true and a GameCenter player ID exists.
 * Server rows are read by column name into PlayerSnapshot and its subclasses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Linq;
using System.Security.Cryptography;

public class DataBasePing : MonoBehaviour
{
    /// <summary>
    /// Raised after every version reply with the combined IsOnline value, so listeners see false
    /// when the player is not authorized even if the server answered.
    /// </summary>
    public static Event<bool> OnCheck = new Event<bool>();

    private static bool isOnline = false;
    /// <summary>
    /// Only ever set to true in this class, so once a newer server version has been seen it stays
    /// true for the rest of the session.
    /// </summary>
    private static bool newVersionAvaible = false;

    private const string commandText = "select GetVersion();";
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; ForceCheck does nothing while it is null.
    /// </summary>
    private static DataBasePing instance = null;
    /// <summary>
    /// Created once in Awake and yielded on every pass of the polling loop.
    /// </summary>
    private WaitForSeconds checkDelay;

    public static bool IsOnline
    {
        // Online needs both the GameCenter login and a last version reply that parsed.
        get { return GameCenterManager.Autorized && isOnline; }
    }

    public static bool NewVersionAvaible
    {
        get { return newVersionAvaible; }
    }

    public static void GameCenterAutorized()
    {
        // Copies the login state, so a logged-in player counts as online before any version reply
        // arrives, until the next HandleCheck overwrites it.
        isOnline = GameCenterManager.Autorized;
    }

    public static void ForceCheck()
    {
        if (instance == null || !GameCenterManager.Autorized)
            return;
        instance.SendCommand();
    }

    void Awake()
    {
        instance = this;
        isOnline = GameCenterManager.Autorized;
        checkDelay = new WaitForSeconds(10);
        StartCoroutine(CheckCoroutine());
    }

    void OnDestroy()
    {
        instance = null;
    }

    IEnumerator CheckCoroutine()
    {
        // The first check is sent at once, without the authorization and in-game tests that gate
        // the later polls.
        DataBaseManager.ExecuteSQLCommand(new SQLCommandGetValues(commandText, HandleCheck));
        while (true)
        {
            // Polls every ten seconds, but only while authorized and outside a match; ticks during
            // a match are skipped, not queued.
            yield return checkDelay;
            if (GameCenterManager.Autorized && !GameController.isGame)
                SendCommand();
        }
    }

    void SendCommand()
    {
        DataBaseManager.ExecuteSQLCommand(new SQLCommandGetValues(commandText, HandleCheck));
    }

    /// <summary>
    /// Takes the highest version among the first cells of all rows and compares it with
    /// Application.version through VersionToInt.
    /// </summary>
    void HandleCheck(string[] columns, List<string[]> data)
    {
        // An empty or unparsable reply leaves the state offline.
        isOnline = false;
        if (columns != null && data != null && data.Count > 0)
        {
            int version = 0;
            try
            {
                for (int i = 0; i < data.Count; i++)
                {
                    if (data[i].Length == 0 || string.IsNullOrEmpty(data[i][0]))
                        continue;
                    int rowVersion = DataBaseManager.VersionToInt(data[i][0]);
                    if (version < rowVersion)
                        version = rowVersion;
                }

                int appVersion = DataBaseManager.VersionToInt(Application.version);
                // For example, a server row "1.3.0" gives 10300, which is above 10205 for an app
                // at 1.2.5, so the new-version flag is raised.
                if (appVersion < version)
                    newVersionAvaible = true;

                // Reached only if every version string parsed; a FormatException from VersionToInt
                // jumps to the catch with isOnline still false.
                isOnline = true;
            }
            catch (Exception e)
            {
                Debug.Log("SQL Check Version error");
                Debug.Log(e);
            }
        }
        OnCheck.Invoke(IsOnline);
    }
}

public static class DataBaseManager
{
    public const string ServerAdress = "http://game-server.example/v3.php?";
    public const string HttpRequestPrefix = "req=";
    /// <summary>
    /// Filled by GetBotsParams and cleared at the start of each of its calls.
    /// </summary>
    public static List<PlayerSnapshot> BotsParams = new List<PlayerSnapshot>();
    public static List<PlayerSnapshot> Users = new List<PlayerSnapshot>();

    /// <summary>
    /// Commands waiting behind currentCommand, run oldest first.
    /// </summary>
    static List<SQLCommand> commandsQueue = new List<SQLCommand>();
    /// <summary>
    /// Non-null while a request is in flight; any new command is queued instead of started.
    /// </summary>
    static SQLCommand currentCommand = null;

    /// <summary>
    /// True only after the server's lock version proved not higher than the app version; every user
    /// and stats request checks it first.
    /// </summary>
    static bool versionChecked = false;
    /// <summary>
    /// Joins and splits integer lists such as equipped cards and technologies.
    /// </summary>
    static char separator = '|';

    public static void InitDataBase(Action onInitOver)
    {
        // Forces a fresh check even if an earlier one passed, so re-initializing can block an
        // outdated build.
        versionChecked = false;
        CheckVersion(onInitOver);
    }

    /// <summary>
    /// Starts the command at once when nothing is running; otherwise appends it, so requests go out
    /// strictly one after another in call order.
    /// </summary>
    public static void ExecuteSQLCommand(SQLCommand command)
    {
        if (currentCommand == null)
        {
            Debug.Log("SQL command send");
            currentCommand = command;
            currentCommand.Execute();
            Debug.Log("SQL command send over");
        }
        else
        {
            Debug.Log("SQL command added to queue");
            commandsQueue.Add(command);
        }
    }

    /// <summary>
    /// Must run when a command finishes, or everything queued behind it stays pending. It frees the
    /// slot and starts the oldest queued command, if there is one.
    /// </summary>
    public static void SQLCommandOver(SQLCommand command)
    {
        currentCommand = null;
        if (commandsQueue.Count > 0)
        {
            currentCommand = commandsQueue[0];
            commandsQueue.RemoveAt(0);
            currentCommand.Execute();
        }
    }

    #region User methods

    /// <summary>
    /// Reports 0 when the request is blocked and also when the reply is empty or not a number, so
    /// callers cannot tell a missing save from version 0.
    /// </summary>
    public static void GetSaveVersion(Action<long> onGet)
    {
        if (!versionChecked || string.IsNullOrEmpty(GameCenterManager.PlayerID))
        {
            if (onGet != null)
                onGet(0);
            return;
        }
        try
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from GetSaveVersion('");
            sb.Append(GameCenterManager.PlayerID);
            sb.Append("');");

            ExecuteSQLCommand(new SQLCommandGetValues(sb.ToString(), delegate(string[] columns, List<string[]> data)
            {
                long version = 0;
                if (columns != null && data != null && data.Count > 0)
                {
                    try
                    {
                        // Only the first cell of the first row is read.
                        version = Convert.ToInt64(data[0][0]);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e);
                    }
                }
                if (onGet != null)
                    onGet(version);
            }));
            Debug.Log("get save version from sql done");
        }
        catch (Exception e)
        {
            Debug.Log("Exception: DataBaseManager.GetSaveVersion sql fail");
            Debug.Log(e);
            if (onGet != null)
                onGet(0);
        }
    }

    /// <summary>
    /// Passes null to onGet when requests are blocked, when no rows come back, or when the cell is
    /// not valid Base64.
    /// </summary>
    public static void GetSave(Action<byte[]> onGet)
    {
        if (!versionChecked || string.IsNullOrEmpty(GameCenterManager.PlayerID))
        {
            if (onGet != null)
                onGet(null);
            return;
        }
        try
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from GetSave('");
            sb.Append(GameCenterManager.PlayerID);
            sb.Append("');");

            // Uses GET with a 10-second timeout rather than the 2-second default.
            ExecuteSQLCommand(new SQLCommandGetValues(sb.ToString(), delegate(string[] columns, List<string[]> data)
            {
                if (data == null || data.Count == 0)
                {
                    if (onGet != null)
                        onGet(null);
                    return;
                }
                String saveStr = data[0][0];
                byte[] saveBytes = null;
                try
                {
                    saveBytes = Convert.FromBase64String(saveStr);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
                if (onGet != null)
                    onGet(saveBytes);
            }, false, 10));
            Debug.Log("get save from sql done");
        }
        catch (Exception e)
        {
            Debug.Log("Exception: DataBaseManager.GetSave sql fail");
            Debug.Log(e);
            if (onGet != null)
                onGet(null);
        }
    }

    /// <summary>
    /// Sends the Base64-encoded save with the player ID and version and registers no callback, so
    /// failures show up only in the log.
    /// </summary>
    public static void SendSave(byte[] saveData, long version)
    {
        if (!versionChecked || string.IsNullOrEmpty(GameCenterManager.PlayerID))
            return;
        try
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from SetSave('");
            sb.Append(GameCenterManager.PlayerID);
            sb.Append("','");
            sb.Append(version);
            sb.Append("','");
            sb.Append(Convert.ToBase64String(saveData));
            sb.Append("');");

            // Sent as POST with a 10-second timeout.
            ExecuteSQLCommand(new SQLCommandSendOnly(sb.ToString(), usePost: true, timeoutDelay: 10));
            Debug.Log("send save to sql done");
        }
        catch (Exception e)
        {
            Debug.Log("Exception: DataBaseManager.SendSave sql fail");
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Turns one hexadecimal digit into its value by character code: below 58 ('0'–'9') it
    /// subtracts 48, otherwise 87, so 'a' (97) gives 10 and 'f' gives 15. Input is expected to be a
    /// digit or a lowercase a–f.
    /// </summary>
    public static int GetHexVal(char hex)
    {
        int val = hex;
        return val - (val < 58 ? 48 : 87);
    }

    #endregion

    #region Stats Methods

    /// <summary>
    /// Queries the server's lock version; after a check has passed, later calls only invoke
    /// onCheckOver.
    /// </summary>
    public static void CheckVersion(Action onCheckOver = null)
    {
        if (versionChecked)
        {
            if (onCheckOver != null)
                onCheckOver();
            return;
        }

        ExecuteSQLCommand(new SQLCommandGetValues("select * from GetLockVersion();", 
            delegate(string[] columns, List<string[]> data) 
            { CheckVersionHandler(columns, data, onCheckOver); }));
    }

    /// <summary>
    /// onCheckOver runs on every path (success, parse failure and empty reply), so initialization
    /// always goes on; only versionChecked records whether requests are allowed.
    /// </summary>
    static void CheckVersionHandler(string[] columns, List<string[]> data, Action onCheckOver)
    {
        if (columns != null && data != null && data.Count > 0)
        {
            int version = 0;
            try
            {
                for (int i = 0; i < data.Count; i++)
                {
                    if (data[i].Length == 0 || string.IsNullOrEmpty(data[i][0]))
                        continue;
                    int rowVersion = VersionToInt(data[i][0]);
                    if (version < rowVersion)
                        version = rowVersion;
                }

                // Example: lock versions "1.2.0" and "1.3.0" give a maximum of 10300; an app at
                // 1.2.9 (10209) stays blocked, while 1.3.0 passes.
                versionChecked = VersionToInt(Application.version) >= version;
                if (onCheckOver != null)
                    onCheckOver();
            }
            catch (Exception e)
            {
                if (onCheckOver != null)
                    onCheckOver();
                Debug.Log("SQL Check Version error");
                Debug.Log(e);
            }
        }
        else if (onCheckOver != null)
            onCheckOver();
    }

    /// <summary>
    /// Packs a dotted version into one integer with two decimal digits per part, counted from the
    /// right, after trimming surrounding parentheses: "1.2.3" becomes 3 + 2×100 + 1×10000 = 10203.
    /// A part of 100 or more spills into the next one, and a non-numeric part throws from
    /// Convert.ToInt32.
    /// </summary>
    public static int VersionToInt(string version)
    {
        version = version.Trim(new char[] { '(', ')' });
        string[] splitedVersion = version.Split('.');
        int normalizedVersion = 0;
        for (int i = splitedVersion.Length - 1, mul = 0; i >= 0; i--, mul++)
            normalizedVersion += Convert.ToInt32(splitedVersion[i]) * (int)Mathf.Pow(100, mul);
        return normalizedVersion;
    }

    /// <summary>
    /// Builds one updateUser call whose positional arguments are ID, name, total experience,
    /// region, equipped cards, tank, technologies, games started, games won, deaths, kills,
    /// accuracy and money gained; this order must match the server function.
    /// </summary>
    public static void SendPlayerInfo()
    {
        if (!versionChecked || string.IsNullOrEmpty(GameCenterManager.PlayerID))
            return;

        try
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from updateUser('");
            sb.Append(GameCenterManager.PlayerID);
            sb.Append("','");
            // Names and regions have single quotes doubled so they stay inside the SQL string
            // literal.
            sb.Append(EscapeSqlString(StaticData.PlayerParams.Name));
            sb.Append("',");
            // Total experience is the cumulative threshold of the current level plus the
            // experience earned within it.
            sb.Append((int)(Constants.AllExpToLevel(StaticData.PlayerParams.Level) + 
                PlayerInfo.Get(PlayerInfo.Param.Experience)));
            sb.Append(",'");
            sb.Append(EscapeSqlString(StaticData.PlayerParams.Region));
            sb.Append("','");
            sb.Append(MassToString(StaticData.PlayerParams.EquipedCards.ToArray()));
            sb.Append("',");
            // Tank IDs above 3 are sent as 0, while the technologies below are still looked up
            // with the real TankID.
            sb.Append(StaticData.PlayerParams.TankID > 3 ? 0 : StaticData.PlayerParams.TankID);
            sb.Append(",'");
            sb.Append(MassToString(StaticData.Technologies[StaticData.PlayerParams.TankID]));
            sb.Append("',");
            sb.Append((int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart));
            sb.Append(',');
            sb.Append((int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchWon));
            sb.Append(',');
            sb.Append((int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Death));
            sb.Append(',');
            sb.Append((int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchKill));
            sb.Append(',');
            double accuracy = 0;
            if (PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletShot) > 0)
                accuracy = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletHit) /
                    PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletShot);
            // Hit-to-shot ratio with one to three decimals in invariant culture: 0.45678 becomes
            // "0.457" and 0 becomes "0.0".
            sb.Append(accuracy.ToString("##0.0##", CultureInfo.InvariantCulture));
            sb.Append(',');
            sb.Append((int) PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.MoneyGain));
            sb.Append(");");

            ExecuteSQLCommand(new SQLCommandSendOnly(sb.ToString()));
            Debug.Log("sql stats sended");
        }
        catch (Exception e)
        {
            Debug.Log("Exception: DataBaseManager.SendPlayerInfo sql fail");
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Clears BotsParams and asks the server for up to count players in an experience band around
    /// level. onBotsGain runs once: at once when the request is blocked or count is not positive,
    /// otherwise from a two-second timer that does not wait for the reply, so the list can still be
    /// empty when it fires.
    /// </summary>
    public static void GetBotsParams(int level, int count, Action onBotsGain)
    {
        if (BotsParams == null)
            BotsParams = new List<PlayerSnapshot>();
        else
            BotsParams.Clear();
        if (!versionChecked || string.IsNullOrEmpty(GameCenterManager.PlayerID) || count <= 0)
        {
            if (onBotsGain != null)
                onBotsGain();
            return;
        }
        Timer.StartTimer(2, delegate()
        {
            if (onBotsGain != null)
                onBotsGain();
        });
        // Request GetBots Func
        try
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from getBots(");
            // The lower bound lies below the previous level's total by a share of this level's
            // total, set by a quadratic in level; at level 10 the factor is about 0.138. The upper
            // bound is the next level's total.
            float expLevelDown = Constants.AllExpToLevel(level - 1);
            expLevelDown -= Constants.AllExpToLevel(level) *
                (-0.0000557705f * level * level + 0.0122211f * level + 0.0216634f);
            float expLevelUp = Constants.AllExpToLevel(level + 1);
            sb.Append(expLevelDown.ToString("F0"));
            sb.Append(',');
            sb.Append(expLevelUp.ToString("F0"));
            sb.Append(',');
            sb.Append(count);
            sb.Append(");");

            ExecuteSQLCommand(new SQLCommandGetValues(sb.ToString(), delegate(string[] columns, List<string[]> data)
            {
                if (columns != null && data != null && data.Count > 0)
                {
                    for (int i = 0; i < data.Count; i++)
                    {
                        bool alreadyExist = false;
                        PlayerSnapshot snapshot = null;
                        try
                        {
                            snapshot = new PlayerSnapshot(columns, data[i]);
                        }
                        catch (Exception)
                        { }
                        // Rows that fail to parse, have no name, carry the player's own name or
                        // repeat a name already in the list are dropped.
                        if (snapshot == null || string.IsNullOrEmpty(snapshot.PlayerParams.Name) ||
                            snapshot.PlayerParams.Name == StaticData.PlayerParams.Name)
                            continue;
                        for (int k = 0; k < BotsParams.Count; k++)
                        {
                            if (snapshot.PlayerParams.Name == BotsParams[k].PlayerParams.Name)
                            {
                                alreadyExist = true;
                                break;
                            }
                        }

                        if (alreadyExist)
                            continue;
                        BotsParams.Add(snapshot);
                    }
                }
            }));

            Debug.Log("get bots from sql done");
        }
        catch (Exception e)
        {
            Debug.Log("Exception: DataBaseManager.GetBotsParams sql fail");
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Unlike GetSave, a blocked request never calls onTopGain; the raw columns and rows are passed
    /// on unparsed.
    /// </summary>
    public static void GetTop(Action<string[], List<string[]>> onTopGain)
    {
        if (!versionChecked || string.IsNullOrEmpty(GameCenterManager.PlayerID))
            return;

        // Request GetTop Func
        try
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from getTop('");
            sb.Append(GameCenterManager.PlayerID);
            sb.Append("');");

            ExecuteSQLCommand(new SQLCommandGetValues(sb.ToString(), onTopGain));

            Debug.Log("get top from sql done");
        }
        catch (Exception e)
        {
            Debug.Log("Exception: DataBaseManager.GetTop sql fail");
            Debug.Log(e);
        }
    }

    public static void GetTopLocal(Action<string[], List<string[]>> onTopGain)
    {
        if (!versionChecked || string.IsNullOrEmpty(GameCenterManager.PlayerID))
            return;

        // Request getTopLocal Func
        try
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from getTopLocal('");
            sb.Append(GameCenterManager.PlayerID);
            sb.Append("','");
            // Same as GetTop, but also sends the player's region with quotes escaped.
            sb.Append(EscapeSqlString(StaticData.PlayerParams.Region));
            sb.Append("');");

            ExecuteSQLCommand(new SQLCommandGetValues(sb.ToString(), onTopGain));

            Debug.Log("get local top from sql done");
        }
        catch (Exception e)
        {
            Debug.Log("Exception: DataBaseManager.GetTopLocal sql fail");
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Like GetTop, sends only the player ID and never calls onGain when requests are blocked.
    /// </summary>
    public static void GetMyLeague(Action<string[], List<string[]>> onGain)
    {
        if (!versionChecked || string.IsNullOrEmpty(GameCenterManager.PlayerID))
            return;

        // Request getWeekLeagueRewardsTest Func
        try
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from getWeekLeagueRewardsTest('");
            sb.Append(GameCenterManager.PlayerID);
            sb.Append("');");

            ExecuteSQLCommand(new SQLCommandGetValues(sb.ToString(), onGain));

            Debug.Log("get local top from sql done");
        }
        catch (Exception e)
        {
            Debug.Log("Exception: DataBaseManager.GetTopLocal sql fail");
            Debug.Log(e);
        }
    }
    public static void GetWeekLeague(Action<string[], List<string[]>> onGain)
    {
        if (!versionChecked || string.IsNullOrEmpty(GameCenterManager.PlayerID))
            return;

        // Request GetWeekLeague Func
        try
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from getWeekLeagueExp('");
            sb.Append(GameCenterManager.PlayerID);
            sb.Append("');");

            ExecuteSQLCommand(new SQLCommandGetValues(sb.ToString(), onGain));

            Debug.Log("get local top from sql done");
        }
        catch (Exception e)
        {
            Debug.Log("Exception: DataBaseManager.GetWeekLeague sql fail");
            Debug.Log(e);
        }
    }

    public static void GetPlayersByParams(string name = "", string region = "", int level = -1, int league = -1)
    {
    }

    /// <summary>
    /// Builds, from local state and without a server call, the same stats SendPlayerInfo sends;
    /// here TankID is not clamped and no version check is needed.
    /// </summary>
    public static PlayerSnapshot GetCurrentPlayerSnapshot()
    {
        PlayerSnapshot snapshot = new PlayerSnapshot();
        double accuracy = 0;
        if (PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletShot) > 0)
            accuracy = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletHit) /
                PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletShot);

        snapshot.ID = GameCenterManager.PlayerID;
        snapshot.PlayerParams = StaticData.PlayerParams;
        snapshot.Experience = (int)(Constants.AllExpToLevel(StaticData.PlayerParams.Level) +
            PlayerInfo.Get(PlayerInfo.Param.Experience));
        snapshot.Technologies = StaticData.Technologies[StaticData.PlayerParams.TankID];
        snapshot.GameWon = (int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchWon);
        snapshot.GameStart = (int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart);
        snapshot.Deaths = (int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Death);
        snapshot.Kills = (int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchKill);
        snapshot.Accuracy = accuracy;
        snapshot.MoneyGain = (int)PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.MoneyGain);
        return snapshot;
    }

    /// <summary>
    /// Joins items with separator: {3, 7, 12} becomes "3|7|12", and an empty array gives an empty
    /// string.
    /// </summary>
    static string MassToString<T>(T[] list)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < list.Length; i++)
        {
            sb.Append(list[i]);
            if (i < list.Length - 1)
                sb.Append(separator);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Inverse of MassToString. An empty input splits into one empty element and Convert.ToInt32
    /// throws, which is why PlayerSnapshot skips empty cells before calling it.
    /// </summary>
    static int[] StringToMass(string data)
    {
        string[] splitedIDs = data.Split(separator);
        int[] ids = new int[splitedIDs.Length];
        for (int i = 0; i < splitedIDs.Length; i++)
        {
            ids[i] = Convert.ToInt32(splitedIDs[i]);
        }

        return ids;
    }

    static string EscapeSqlString(string value)
    {
        // Doubles single quotes for SQL string literals; null passes through and is appended as
        // nothing.
        return value == null ? null : value.Replace("'", "''");
    }

    #endregion

    /// <summary>
    /// Returns a query fragment "&amp;time=...&amp;hash=..." that signs data. The hash is SHA-1
    /// over a fixed string, the Key of the SecurityKey resource, the certificate fingerprint, data
    /// and the same time string, written as 40 lowercase hex characters; the time in the query and
    /// the time in the hash must stay identical.
    /// </summary>
    public static string GetSecurityPrefix(string data)
    {
        StringBuilder sb = new StringBuilder();
        // Uses synchronized time once it is initialized and the device's UTC clock before that,
        // both in the universal sortable "u" format.
        string time = (SynchronizedTime.Initialized ?
            SynchronizedTime.Time : DateTime.UtcNow).ToString("u");

        sb.Append("&time=");
        sb.Append(time);
        var test = "SECURITY_SALT_PLACEHOLDER" + Resources.Load<SecurityKey>(("SecurityKey")).Key +
            CertificateSHA1Fingerprint.getCertificateSHA1Fingerprint() + data + time;
        var hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(test));

        sb.Append("&hash=");

        StringBuilder hashBuilder = new StringBuilder();
        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < hash.Length; i++)
        {
            hashBuilder.Append(hash[i].ToString("x2"));
        }

        sb.Append(hashBuilder);
        return sb.ToString();
    }

    /// <summary>
    /// One player's profile and match stats, read from a server row or built from local state.
    /// </summary>
    public class PlayerSnapshot
    {
        public string ID;
        public PlayerParams PlayerParams;
        public int Experience;
        public int[] Technologies;
        public int GameWon;
        public int GameStart;
        public int Deaths;
        public int Kills;
        public double Accuracy;
        public int MoneyGain;

        /// <summary>
        /// Pairs each cell with its column by index and fills fields by column name; empty cells
        /// and unknown columns are skipped. data must be at least as long as columns, and a
        /// malformed number throws out of the constructor.
        /// </summary>
        public PlayerSnapshot(string[] columns, string[] data)
        {
            PlayerParams = new PlayerParams();
            for (int i = 0; i < columns.Length; i++)
            {
                if (string.IsNullOrEmpty(columns[i]) || string.IsNullOrEmpty(data[i]))
                    continue;

                switch (columns[i])
                {
                    case "id":
                        ID = data[i]; break;
                    case "name":
                        PlayerParams.Name = data[i]; break;
                    case "exp":
                        Experience = Convert.ToInt32(data[i]);
                        int level = 0;
                        // Finds the highest level whose cumulative threshold the experience
                        // reaches: with thresholds 0, 100 and 250 for levels 0–2, 180 experience
                        // stops the loop at 2 and steps back to level 1.
                        while (Experience >= Constants.AllExpToLevel(level))
                            level++;
                        level --;
                        PlayerParams.Level = level;
                        break;
                    case "region":
                        PlayerParams.Region = data[i]; break;
                    case "equip":
                        PlayerParams.EquipedCards = StringToMass(data[i]).ToList();
                        break;
                    case "tank":
                        PlayerParams.TankID = Convert.ToInt32(data[i]);
                        // Falls back to tank 0 when the ID is past the end of the tank list or the
                        // tank is level-gated with a negative requirement value.
                        if (TankParamsList.Instant.TankParams.Length <= PlayerParams.TankID ||
                            (TankParamsList.GetTank(PlayerParams.TankID).Requirements.Type ==
                            ELevelingType.ByLevel && TankParamsList.GetTank(PlayerParams.TankID).Requirements.Value < 0))
                            PlayerParams.TankID = 0;
                        break;
                    case "tech":
                        Technologies = StringToMass(data[i]); break;
                    case "gamestart":
                        GameStart = Convert.ToInt32(data[i]); break;
                    case "gamewon":
                        GameWon = Convert.ToInt32(data[i]); break;
                    case "death":
                        Deaths = Convert.ToInt32(data[i]); break;
                    case "kill":
                        Kills = Convert.ToInt32(data[i]); break;
                    case "accu":
                        // Parsed in invariant culture, matching the dot-decimal format
                        // SendPlayerInfo writes.
                        Accuracy = Convert.ToSingle(data[i], CultureInfo.InvariantCulture);break;
                    case "moneygain":
                        MoneyGain = Convert.ToInt32(data[i]); break;
                    case "league":
                        PlayerParams.League = Convert.ToInt32(data[i]); break;
                }
            }
        }

        public PlayerSnapshot()
        { }
    }

    /// <summary>
    /// Also reads the place column; because the scan runs from the end and stops at the first
    /// match, the last non-empty place column wins.
    /// </summary>
    public class PlayerSnapshotWithPlace : PlayerSnapshot
    {
        public int Place;

        public PlayerSnapshotWithPlace(string[] columns, string[] data) : base(columns, data)
        {
            for (int i = columns.Length - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(columns[i]) || string.IsNullOrEmpty(data[i]))
                    continue;

                if (columns[i] == "place")
                {
                    Place = Convert.ToInt32(data[i]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reads place and the three delta columns; the scan never stops, so if a name repeats, the
    /// leftmost value is assigned last and kept.
    /// </summary>
    public class PlayerSnapshotWithPlaceAndDelta : PlayerSnapshot
    {
        public int Place;
        public int DeltaExp;
        public int DeltaKill;
        public int DeltaWon;

        public PlayerSnapshotWithPlaceAndDelta(string[] columns, string[] data) : base(columns, data)
        {
            for (int i = columns.Length - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(columns[i]) || string.IsNullOrEmpty(data[i]))
                    continue;

                switch(columns[i])
                {
                    case "place":
                        Place = Convert.ToInt32(data[i]);
                        break;
                    case "deltaexp":
                        DeltaExp = Convert.ToInt32(data[i]);
                        break;
                    case "deltakill":
                        DeltaKill = Convert.ToInt32(data[i]);
                        break;
                    case "deltawon":
                        DeltaWon = Convert.ToInt32(data[i]);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// RewardGain is true only when a non-empty reward column is present; otherwise the reward
    /// fields keep their defaults.
    /// </summary>
    public class LeagueAndReward
    {
        public int League;
        public bool RewardGain;
        public int RewardIndex;

        public LeagueAndReward()
        {
            League = 0;
            RewardGain = false;
            RewardIndex = 0;
        }
        public LeagueAndReward(string[] columns, string[] data)
        {
            for (int i = columns.Length - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(columns[i]) || string.IsNullOrEmpty(data[i]))
                    continue;

                switch (columns[i])
                {
                    case "league":
                        League = Convert.ToInt32(data[i]);
                        break;
                    case "reward":
                        RewardIndex = Convert.ToInt32(data[i]);
                        RewardGain = true;
                        break;
                }
            }
        }
    }
}
