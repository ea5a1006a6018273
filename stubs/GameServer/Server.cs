// Stand-in for the game's server (v3.php), its time server (timestamp.php) and the bot tuning sheet: an HTTP server on
// 127.0.0.1 that answers the game's `req=` calls from the players and saves it was sent, kept in memory. Answers are in
// the tab-separated form SQLCommandGetValues reads: the column names, then one line a row. The request hash is not checked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        // The game's Application.version (GAME_VERSION, else "1.0"): no newer, so DataBasePing finds no new version.
        public static readonly string Version = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0";
        // Leagues 0..LeagueCount-1 as in LeagueList; promotion stops at the top one.
        public const int LeagueCount = 5;
        const int TopSize = 100;

        // Rows in the form BotDifficulty.LoadFromGD parses: name TAB value ('|' lists; a decimal comma is allowed).
        // The code's own defaults but for StrMaxDelta, HealthC and DamageC, tuned here; Difficulty and Strenght* are the
        // player's state and are not sent.
        const string Sheet = "FirstBattle%\t0.3|0.4|0.5\nSecondBattle%\t0,4|0,5|0,5|0,6\nStrMaxDelta\t30\n" +
            "StrRandMin\t-5\nStrRandMax\t5\nStrRandKDCoef\t0,5\nStrAlpha\t10\nDiffAlpha\t0,15\nDiffMin\t0,2\n" +
            "DiffMax\t0,8\nStrDropB\t6,5\nStrIncrB\t10\nHealthB\t0,6\nHealthC\t0,8\nDamageB\t0,6\nDamageC\t0,8\n";

        // The columns DataBaseManager.PlayerSnapshot reads.
        static readonly string[] PlayerColumns =
            { "id", "name", "exp", "region", "equip", "tank", "tech", "gamestart", "gamewon", "death", "kill", "accu", "moneygain", "league" };
        static readonly Regex CallRegex = new Regex(@"^\s*select\s+(?:\*\s+from\s+)?(\w+)\s*\((.*)\)\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex IdList = new Regex(@"^-?\d+(\|-?\d+)*$");
        static readonly DateTime WeekZero = new DateTime(2001, 1, 1, 3, 0, 0, DateTimeKind.Utc); // a Monday, 03:00

        sealed class Player
        {
            public string Id, Name, Region = "", Equip = "", Tech = "", Accu = "0", Save;
            public int Exp, Tank, GameStart, GameWon, Death, Kill, MoneyGain, League;
            public long SaveVersion;
            public bool InWeek;                   // sent updateUser this week
            public int WeekExp, WeekKill, WeekWon; // values at the start of the player's week
            public int? Reward;                   // due from the last week's end, answered once

            public List<string> Row() => new List<string> { Id, Name, S(Exp), Region, Equip, S(Tank), Tech, S(GameStart),
                S(GameWon), S(Death), S(Kill), Accu, S(MoneyGain), S(League) };
        }

        readonly HttpListener listener;
        readonly Thread thread;
        readonly object sync = new object();
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, string> logins = new Dictionary<string, string>(); // "g:"/"d:" + Google/device id -> player id
        readonly System.Random random = new System.Random();
        long nextId = 1;
        long week = WeekOf(DateTime.UtcNow);

        public int Port { get; }

        Server(HttpListener listener, int port)
        {
            this.listener = listener;
            Port = port;
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        // port 0 picks a free port.
        public static Server Start(int port)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                l.Prefixes.Add("http://localhost:" + p + "/");
                try
                {
                    l.Start();
                    return new Server(l, p);
                }
                catch (HttpListenerException) when (port == 0 && attempt < 10)
                {
                    l.Close();
                }
            }
        }

        static int FreePort()
        {
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int port = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return port;
        }

        public void Stop()
        {
            if (!listener.IsListening)
                return;
            listener.Stop();
            listener.Close();
            thread.Join(2000);
        }

        public void Dispose() => Stop();

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                    try { ctx.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string raw = ctx.Request.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            string path = q < 0 ? raw : raw.Substring(0, q);
            string name, body;
            int status = 200;
            if (path.EndsWith("/timestamp.php") || path == "/time")
            {
                name = "time";
                body = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
            }
            else if (path.StartsWith("/spreadsheets/"))
            {
                name = "sheet";
                body = Sheet;
            }
            else if (path.EndsWith("/v3.php"))
            {
                var form = ParseForm(q < 0 ? "" : raw.Substring(q + 1));
                if (ctx.Request.HasEntityBody)
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        foreach (var kv in ParseForm(reader.ReadToEnd()))
                            form[kv.Key] = kv.Value;
                form.TryGetValue("req", out string call);
                lock (sync)
                    body = Call(call ?? "", out name);
                if (body == null)
                {
                    status = 400;
                    body = "bad request";
                    name = "bad request: " + name;
                }
            }
            else
            {
                status = 404;
                body = "not found";
                name = "404 " + path;
            }
            Console.WriteLine(name);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            var response = ctx.Response;
            response.StatusCode = status;
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        static Dictionary<string, string> ParseForm(string text)
        {
            var form = new Dictionary<string, string>();
            foreach (string part in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                form[WebUtility.UrlDecode(eq < 0 ? part : part.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(part.Substring(eq + 1));
            }
            return form;
        }

        // One call: `select * from Name('text',number,...);` or `select Name();`. Null for a call it does not know.
        string Call(string text, out string name)
        {
            var m = CallRegex.Match(text);
            name = m.Success ? m.Groups[1].Value : text.Length > 40 ? text.Substring(0, 40) : text;
            if (!m.Success)
                return null;
            List<string> a = Args(m.Groups[2].Value);
            if (WeekOf(DateTime.UtcNow) != week)
                EndWeek();
            Player me = a.Count > 0 ? Find(a[0]) : null;
            switch (name.ToLowerInvariant())
            {
                case "login":
                    return Login(Arg(a, 0), Arg(a, 1));
                case "getversion":
                case "getlockversion":
                    return Table(new[] { "version" }, new[] { new[] { Version } });
                case "getsaveversion":
                    return Table(new[] { "version" }, new[] { new[] { S(me?.SaveVersion ?? 0) } });
                case "getsave":
                    return Table(new[] { "save" }, me?.Save == null ? new string[0][] : new[] { new[] { me.Save } });
                case "setsave":
                    if (a.Count < 3 || !long.TryParse(a[1], out long version))
                        return null;
                    me = Get(a[0]);
                    me.SaveVersion = version;
                    me.Save = a[2].Replace(' ', '+'); // base64 whose '+' arrived unescaped
                    return Table(new[] { "result" }, new[] { new[] { "OK" } });
                case "updateuser":
                    return UpdateUser(a);
                case "getbots":
                    double low = Num(Arg(a, 0)), high = Num(Arg(a, 1));
                    var bots = players.Values.Where(p => p.Name != null && p.Exp >= low && p.Exp <= high)
                        .OrderBy(p => random.Next()).Take((int)Num(Arg(a, 2))).Select(p => p.Row());
                    return Table(PlayerColumns, bots);
                case "gettop":
                    return Top(players.Values, Arg(a, 0));
                case "gettoplocal":
                    return Top(players.Values.Where(p => p.Region == Arg(a, 1)), Arg(a, 0));
                case "getweekleagueexp":
                    var rows = new List<List<string>>();
                    var ranked = me == null ? new List<Player>() : WeekRanking(me.League);
                    for (int i = 0; i < ranked.Count; i++)
                    {
                        var p = ranked[i];
                        var row = p.Row();
                        row.AddRange(new[] { S(i + 1), S(p.Exp - p.WeekExp), S(p.Kill - p.WeekKill), S(p.GameWon - p.WeekWon) });
                        rows.Add(row);
                    }
                    return Table(PlayerColumns.Concat(new[] { "place", "deltaexp", "deltakill", "deltawon" }), rows);
                case "getweekleaguerewardstest":
                    if (me == null)
                        return Table(new[] { "league", "reward" }, new string[0][]);
                    string reward = me.Reward.HasValue ? S(me.Reward.Value) : "";
                    me.Reward = null;
                    return Table(new[] { "league", "reward" }, new[] { new[] { S(me.League), reward } });
                default:
                    return null;
            }
        }

        // A stable id per Google id and per device id; a Google sign-in on a known device keeps that device's id.
        string Login(string google, string device)
        {
            if (google == "" && device == "")
                return Table(new[] { "id" }, new[] { new[] { "ERROR" } });
            string id = null;
            if (google != "")
                logins.TryGetValue("g:" + google, out id);
            if (id == null && device != "")
                logins.TryGetValue("d:" + device, out id);
            id ??= S(nextId++);
            if (google != "")
                logins.TryAdd("g:" + google, id);
            if (device != "")
                logins.TryAdd("d:" + device, id);
            Get(id);
            return Table(new[] { "id" }, new[] { new[] { id } });
        }

        // updateUser('id','name',exp,'region','equip',tank,'tech',gamestart,gamewon,death,kill,accu,moneygain)
        string UpdateUser(List<string> a)
        {
            if (a.Count < 13 || a[0] == "")
                return null;
            var p = Get(a[0]);
            int exp = (int)Num(a[2]), won = (int)Num(a[8]), kill = (int)Num(a[10]);
            if (!p.InWeek)
            {
                // The week counts from the values before this update (a new player: from this one).
                bool fresh = p.Name == null;
                p.InWeek = true;
                p.WeekExp = fresh ? exp : p.Exp;
                p.WeekKill = fresh ? kill : p.Kill;
                p.WeekWon = fresh ? won : p.GameWon;
            }
            p.Name = a[1];
            p.Exp = exp;
            p.Region = a[3];
            p.Equip = IdList.IsMatch(a[4]) ? a[4] : "";
            p.Tank = (int)Num(a[5]);
            p.Tech = IdList.IsMatch(a[6]) ? a[6] : "";
            p.GameStart = (int)Num(a[7]);
            p.GameWon = won;
            p.Death = (int)Num(a[9]);
            p.Kill = kill;
            p.Accu = Num(a[11]).ToString("0.###", CultureInfo.InvariantCulture);
            p.MoneyGain = (int)Num(a[12]);
            return Table(new[] { "result" }, new[] { new[] { "OK" } });
        }

        // Players by exp with their place: the first TopSize, and the caller's own row when it is further down.
        string Top(IEnumerable<Player> list, string id)
        {
            var ranked = list.Where(p => p.Name != null).OrderByDescending(p => p.Exp).ThenBy(p => p.Id).ToList();
            var rows = new List<List<string>>();
            for (int i = 0; i < ranked.Count; i++)
            {
                if (i >= TopSize && ranked[i].Id != id)
                    continue;
                var row = ranked[i].Row();
                row.Add(S(i + 1));
                rows.Add(row);
            }
            return Table(PlayerColumns.Concat(new[] { "place" }), rows);
        }

        List<Player> WeekRanking(int league) => players.Values.Where(p => p.InWeek && p.Name != null && p.League == league)
            .OrderByDescending(p => p.Exp - p.WeekExp).ThenByDescending(p => p.Exp).ThenBy(p => p.Id).ToList();

        // Ends the league week (by itself on Monday 03:00 UTC, the reset LeaderboardWindow counts down to; tests may call
        // it). In each league, ranked by the week's exp gain as getWeekLeagueExp answers, the bands LeaderboardWindow draws
        // decide: the first 5 go up a league (reward 2), the rows from max(count - 5, 5) on go down one (reward 0), the
        // rest stay (reward 1). Each player who played that week is due that reward, answered once by
        // getWeekLeagueRewardsTest together with the new league.
        public void EndWeek()
        {
            lock (sync)
            {
                week = WeekOf(DateTime.UtcNow);
                // Every league is ranked before anyone moves, so nobody is moved twice.
                var rankings = players.Values.Where(p => p.InWeek).Select(p => p.League).Distinct().ToList()
                    .Select(league => (league, ranked: WeekRanking(league))).ToList();
                foreach (var (league, ranked) in rankings)
                {
                    int border = Math.Max(ranked.Count - 5, 5);
                    for (int i = 0; i < ranked.Count; i++)
                    {
                        int reward = i < 5 ? 2 : i >= border ? 0 : 1;
                        ranked[i].Reward = reward;
                        ranked[i].League = Math.Clamp(league + reward - 1, 0, LeagueCount - 1);
                    }
                }
                foreach (var p in players.Values)
                    p.InWeek = false;
            }
        }

        Player Find(string id) => players.TryGetValue(id, out var p) ? p : null;

        Player Get(string id)
        {
            if (!players.TryGetValue(id, out var p))
                players[id] = p = new Player { Id = id };
            return p;
        }

        static long WeekOf(DateTime utc) => (long)Math.Floor((utc - WeekZero).TotalDays / 7);

        // Call arguments: 'quoted text' with '' for a quote, or bare numbers; separated by commas.
        static List<string> Args(string text)
        {
            var list = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '\'')
                        sb.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '\'')
                        sb.Append(text[++i]);
                    else
                        quoted = false;
                }
                else if (c == '\'')
                    quoted = true;
                else if (c == ',')
                {
                    list.Add(sb.ToString());
                    sb.Clear();
                }
                else if (!char.IsWhiteSpace(c))
                    sb.Append(c);
            }
            if (text.Trim().Length > 0)
                list.Add(sb.ToString());
            return list;
        }

        static string Arg(List<string> a, int i) => i < a.Count ? a[i] : "";

        static double Num(string s) =>
            double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) && !double.IsNaN(v) ? v : 0;

        static string S(long v) => v.ToString(CultureInfo.InvariantCulture);

        static string Table(IEnumerable<string> columns, IEnumerable<IEnumerable<string>> rows)
        {
            var sb = new StringBuilder(string.Join("\t", columns));
            foreach (var row in rows)
                sb.Append('\n').Append(string.Join("\t", row.Select(v => (v ?? "").Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' '))));
            return sb.ToString();
        }
    }
}
