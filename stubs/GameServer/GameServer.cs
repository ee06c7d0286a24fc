// Stand-in for the game's server: the clan server (port 15100, 14 endpoints) and the stat server
// (port 20000, /Stat) that ClansNetwork calls. It keeps players and clans in memory, listens on
// loopback only and answers in the JSON shapes that ClansNetwork's Interprete* methods read.
// Any signature is accepted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

public class GameServer : IDisposable
{
    public class Player
    {
        public string Uid, Nickname, RealName, ClanId;
        public int Cups, Skulls, Career = 1, CostTime;
        public long? LastUptime;
        public bool ResetPending;
        public int? PendingRank;
        internal int Order;
    }

    public class Clan
    {
        public string Id, Name, InviteCode, Flag, Master;
        public bool Private;
        public long Create;
        public int? LastRanking;
        public List<string> Members = new List<string>();
        internal int Order;
    }

    public class Request
    {
        public int Port;
        public string Path;
        public Dictionary<string, string> Form;
    }

    const int MaxMembers = 20;
    const long Week = 7 * 86400;

    readonly int ClanPort, StatPort;
    public readonly object Lock = new object();
    public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
    public readonly Dictionary<string, Clan> Clans = new Dictionary<string, Clan>();
    public readonly Dictionary<string, string> Stats = new Dictionary<string, string>();
    public readonly List<Request> Requests = new List<Request>();

    static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    readonly Random rng = new Random();
    int order, clanCount;
    long lastWeek;
    WebApplication app;

    public GameServer(int clanPort = 15100, int statPort = 20000)
    {
        ClanPort = clanPort;
        StatPort = statPort;
    }

    public long UnixNow() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

    public string ClanUrl { get { return "http://127.0.0.1:" + ClanPort + "/"; } }
    public string StatUrl { get { return "http://127.0.0.1:" + StatPort + "/Stat"; } }

    // ---- HTTP ----

    public void Start()
    {
        WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
        builder.WebHost.UseKestrelCore();
        builder.WebHost.ConfigureKestrel(o =>
        {
            o.Listen(IPAddress.Loopback, ClanPort);
            if (StatPort != ClanPort) o.Listen(IPAddress.Loopback, StatPort);
        });
        app = builder.Build();
        app.Run(Serve);
        app.StartAsync().GetAwaiter().GetResult();
    }

    public void Stop()
    {
        if (app == null) return;
        app.StopAsync().GetAwaiter().GetResult();
        app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        app = null;
    }

    public void Dispose() { Stop(); }

    async Task Serve(HttpContext ctx)
    {
        string body;
        using (StreamReader reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
            body = await reader.ReadToEndAsync();
        Dictionary<string, string> form = ParseForm(ctx.Request.QueryString.HasValue ? ctx.Request.QueryString.Value.Substring(1) : "");
        foreach (KeyValuePair<string, string> kv in ParseForm(body)) form[kv.Key] = kv.Value;

        int port = ctx.Connection.LocalPort;
        string path = ctx.Request.Path.Value ?? "";
        if (path == "/Stat" ? port != StatPort : port != ClanPort) path = "/unknown";
        string text = Handle(path, form, port);

        byte[] bytes = new UTF8Encoding(false).GetBytes(text);
        ctx.Response.StatusCode = 200;
        ctx.Response.ContentType = path == "/Stat" ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
        ctx.Response.ContentLength = bytes.Length;
        await ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
    }

    static Dictionary<string, string> ParseForm(string text)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (string pair in text.Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return form;
    }

    // ---- Endpoints: the reply text for a path and its form (also callable in-process) ----

    public string Handle(string path, Dictionary<string, string> form, int port = 0)
    {
        lock (Lock)
        {
            Requests.Add(new Request { Port = port, Path = path, Form = form });
            try
            {
                if (path == "/Stat")
                {
                    Stats[Get(form, "Key") ?? ""] = Get(form, "Value") ?? "";
                    return "ok";
                }
                CheckWeek();
                return Endpoint(path, form);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + path + ": " + e.Message);
                return Reply(1, null);
            }
        }
    }

    string Endpoint(string path, Dictionary<string, string> form)
    {
        string uid = Get(form, "uid");
        Player p;
        Clan c;
        switch (path)
        {
            case "/on_click_clan_button":
                p = GetOrCreate(uid);
                if (Get(form, "nickname") != null) p.Nickname = Get(form, "nickname");
                if (Get(form, "cup") != null) p.Cups = Int(form, "cup");
                if (Get(form, "skull") != null && !p.ResetPending) p.Skulls = Int(form, "skull");
                return ClanInfoReply(p);

            case "/create_clan":
            {
                p = Known(uid);
                string name = (Get(form, "clan_name") ?? "").Trim();
                if (p == null || name == "") return Reply(1, null);
                if (Clans.Values.Any(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase))) return Reply(2, null);
                if (p.ClanId != null) return Reply(1, null);
                string flag = Get(form, "flag");
                NewClan(name, p, Bool(Get(form, "is_private")), string.IsNullOrEmpty(flag) ? "1" : flag);
                p.Skulls = 0;
                return Reply(0, ClanObject(p));
            }

            case "/join_clan":
                p = Known(uid);
                Clans.TryGetValue((Get(form, "clan_id") ?? "").Trim(), out c);
                if (p == null || c == null) return Reply(1, null);
                if (p.ClanId != c.Id)
                {
                    if (c.Members.Count >= MaxMembers) return Reply(1, null);
                    Leave(p);
                    c.Members.Add(p.Uid);
                    p.ClanId = c.Id;
                    p.Skulls = 0;
                }
                return Reply(0, ClanObject(p));

            case "/get_clan_list_by_invite_code":
            {
                string code = (Get(form, "invite_code") ?? "").Trim();
                c = Clans.Values.FirstOrDefault(x => code != "" && string.Equals(x.InviteCode, code, StringComparison.OrdinalIgnoreCase));
                return Reply(0, c == null ? null : new List<object> { ClanRow(c) });
            }

            case "/set_clan_to_private":
            case "/unset_clan_to_private":
                p = Known(uid);
                c = ClanOf(p);
                if (c == null || c.Master != p.Uid) return Reply(1, null);
                c.Private = path == "/set_clan_to_private";
                return Reply(0, ClanObject(p));

            case "/quit_from_clan":
                p = Known(uid);
                if (p == null) return Reply(1, null);
                Leave(p);
                p.Skulls = 0;
                return ClanInfoReply(p);

            case "/add_cup":
                p = Known(uid);
                if (p == null) return Reply(1, null);
                if (Get(form, "cup_amt") != null) p.Cups = Int(form, "cup_amt");
                return Reply(0, null);

            case "/add_skull":
                p = Known(uid);
                if (p == null) return Reply(1, null);
                if (Get(form, "skull_amt") != null && !p.ResetPending) p.Skulls = Int(form, "skull_amt");
                return Reply(0, null);

            case "/set_nickname":
                p = Known(uid);
                if (p == null) return Reply(1, null);
                p.Nickname = Get(form, "nickname") ?? "";
                return Reply(0, null);

            case "/set_real_name":
            {
                string name = (Get(form, "real_name") ?? "").Trim();
                if (name == "") return Reply(1, null);
                if (Players.Values.Any(x => x.Uid != uid && string.Equals(x.RealName, name, StringComparison.OrdinalIgnoreCase))) return Reply(2, null);
                p = GetOrCreate(uid);
                p.RealName = name;
                return Reply(0, Obj("uid", p.Uid, "real_name", p.RealName));
            }

            case "/on_click_personal_rank_button":
                p = GetOrCreate(uid);
                if (Get(form, "cup") != null) p.Cups = Int(form, "cup");
                if (Get(form, "career") != null) p.Career = Math.Max(1, Math.Min(12, Int(form, "career")));
                if (Get(form, "cost_time") != null) p.CostTime = Math.Max(0, Int(form, "cost_time"));
                return Reply(0, PersonalRanks(p));

            case "/get_server_time":
                p = GetOrCreate(uid);
                return Reply(0, Obj("uid", p.Uid, "server_time", UnixNow(), "last_uptime", p.LastUptime));

            case "/set_online_status":
                p = GetOrCreate(uid);
                p.LastUptime = UnixNow();
                return Reply(0, Obj("uid", p.Uid));
        }
        return Reply(1, null);
    }

    // ---- Weekly skull settlement ----

    static long WeekStart(long now)
    {
        long day = now / 86400;                 // 1970-01-01 was a Thursday; weeks start Monday 00:00 UTC
        return (day - (day + 3) % 7) * 86400;
    }

    void CheckWeek()
    {
        long week = WeekStart(UnixNow());
        if (lastWeek == 0) lastWeek = week;
        else if (week > lastWeek)
        {
            lastWeek = week;
            Settle();
        }
    }

    // Ranks clans by their skulls, zeroes every member's skulls and flags each member for the
    // one-time need_to_reset_skull delivery. Clans without skulls get no rank (null).
    void Settle()
    {
        int rank = 0;
        foreach (Clan c in Clans.Values.OrderByDescending(SumSkulls).ThenBy(x => x.Order).ToList())
        {
            rank++;
            c.LastRanking = SumSkulls(c) > 0 ? rank : (int?)null;
            foreach (string uid in c.Members)
            {
                Player m = Players[uid];
                m.ResetPending = true;
                m.PendingRank = c.LastRanking;
                m.Skulls = 0;
            }
        }
    }

    // ---- Replies ----

    static string Reply(int status, object data)
    {
        return JsonSerializer.Serialize(Obj("status", status, "data", data), JsonOptions);
    }

    static Dictionary<string, object> Obj(params object[] kv)
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
        return d;
    }

    string ClanInfoReply(Player p)
    {
        Dictionary<string, object> clan = p.ClanId == null ? null : ClanObject(p);
        List<object> list = new List<object>();
        if (clan == null)
        {
            foreach (Clan c in Clans.Values.Where(x => !x.Private).OrderBy(x => x.Members.Count >= MaxMembers ? 1 : 0).ThenBy(x => rng.Next()).Take(5))
                list.Add(ClanRow(c));
        }
        return Reply(0, Obj("uid", p.Uid, "clan_info", clan, "clan_list", list));
    }

    object[] ClanRow(Clan c)
    {
        return new object[] { c.Id, c.Name, "", SumCups(c), SumSkulls(c), c.Members.Count, "", c.Flag };
    }

    // The full ClanObject for p's clan; delivers (and clears) p's pending skull reset.
    Dictionary<string, object> ClanObject(Player p)
    {
        Clan c = Clans[p.ClanId];
        bool reset = p.ResetPending;
        int? lastRanking = reset ? p.PendingRank : c.LastRanking;
        p.ResetPending = false;
        p.PendingRank = null;

        List<object> members = new List<object>();
        foreach (string uid in c.Members)
        {
            Player m = Players[uid];
            members.Add(new object[] { m.Uid, m.Nickname ?? "", m.Cups, m.Skulls });
        }
        Dictionary<string, object> skullRank = ClanRanks(c, SumSkulls);
        long now = UnixNow();
        skullRank["next_settle_time"] = WeekStart(now) + Week - now;

        return Obj("name", c.Name, "invite_code", c.InviteCode, "create", c.Create, "flag", c.Flag,
            "master", c.Master, "private", c.Private, "need_to_reset_skull", reset, "last_ranking", lastRanking,
            "members_info", members,
            "rank_info", Obj("skull_rank", skullRank, "cup_rank", ClanRanks(c, SumCups)));
    }

    // all_rank_info: the top 7 clans; my_clan_rank_info: up to 3 rows around c (above, c, below).
    Dictionary<string, object> ClanRanks(Clan c, Func<Clan, int> value)
    {
        List<Clan> ranked = Clans.Values.OrderByDescending(value).ThenBy(x => x.Order).ToList();
        Func<int, object> row = i => new object[] { ranked[i].Id, ranked[i].Name, value(ranked[i]), ranked[i].Flag, i + 1 };
        int at = ranked.IndexOf(c);
        int start = Math.Max(0, Math.Min(at - 1, ranked.Count - 3));
        List<object> all = Enumerable.Range(0, Math.Min(7, ranked.Count)).Select(row).ToList();
        List<object> mine = Enumerable.Range(start, Math.Min(3, ranked.Count - start)).Select(row).ToList();
        return Obj("all_rank_info", all, "my_clan_rank_info", mine);
    }

    // Players with a ruler name (and always the asking player): cups descending; career descending
    // then cost_time ascending. Top 100 plus the player's own row.
    Dictionary<string, object> PersonalRanks(Player p)
    {
        List<Player> ranked = Players.Values.Where(x => x == p || !string.IsNullOrEmpty(x.RealName)).ToList();
        List<Player> byCup = ranked.OrderByDescending(x => x.Cups).ThenBy(x => x.Order).ToList();
        List<Player> byCareer = ranked.OrderByDescending(x => x.Career).ThenBy(x => x.CostTime).ThenBy(x => x.Order).ToList();
        Func<int, object> cupRow = i => new object[] { byCup[i].Uid, byCup[i].RealName ?? "", byCup[i].Cups, i + 1 };
        Func<int, object> careerRow = i => new object[] { byCareer[i].Uid, byCareer[i].RealName ?? "", byCareer[i].Career, byCareer[i].CostTime, i + 1 };
        int top = Math.Min(100, ranked.Count);
        return Obj(
            "cup_rank", Obj("all_rank_info", Enumerable.Range(0, top).Select(cupRow).ToList(),
                "my_rank_info", new List<object> { cupRow(byCup.IndexOf(p)) }),
            "career_rank", Obj("all_rank_info", Enumerable.Range(0, top).Select(careerRow).ToList(),
                "my_rank_info", new List<object> { careerRow(byCareer.IndexOf(p)) }));
    }

    // ---- State helpers ----

    static string Get(Dictionary<string, string> form, string key)
    {
        string v;
        return form.TryGetValue(key, out v) ? v : null;
    }

    static int Int(Dictionary<string, string> form, string key)
    {
        long v;
        return long.TryParse((Get(form, key) ?? "").Trim(), out v) ? (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, v)) : 0;
    }

    static bool Bool(string s)
    {
        s = (s ?? "").Trim();
        return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
    }

    // A missing uid makes a new player; an unknown uid is created under that uid.
    Player GetOrCreate(string uid)
    {
        if (string.IsNullOrEmpty(uid))
        {
            int n = 10001 + Players.Count;
            while (Players.ContainsKey(n.ToString())) n++;
            uid = n.ToString();
        }
        Player p;
        if (!Players.TryGetValue(uid, out p))
        {
            p = new Player { Uid = uid, Order = ++order };
            Players[uid] = p;
        }
        return p;
    }

    // For the requests that always send uid: an empty uid is refused (null).
    Player Known(string uid)
    {
        return string.IsNullOrEmpty(uid) ? null : GetOrCreate(uid);
    }

    public Clan ClanOf(string uid)
    {
        Player p;
        lock (Lock) return Players.TryGetValue(uid ?? "", out p) ? ClanOf(p) : null;
    }

    Clan ClanOf(Player p)
    {
        Clan c = null;
        if (p != null && p.ClanId != null) Clans.TryGetValue(p.ClanId, out c);
        return c;
    }

    Clan NewClan(string name, Player master, bool isPrivate, string flag)
    {
        string code;
        do code = new string(Enumerable.Range(0, 6).Select(i => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[rng.Next(32)]).ToArray());
        while (Clans.Values.Any(x => x.InviteCode == code));
        int n = ++clanCount;
        Clan c = new Clan { Id = n.ToString(), Order = n, Name = name, InviteCode = code, Flag = flag, Private = isPrivate, Master = master.Uid, Create = UnixNow() };
        c.Members.Add(master.Uid);
        master.ClanId = c.Id;
        Clans[c.Id] = c;
        return c;
    }

    // Takes p out of its clan; the master role passes to the next member, an empty clan is deleted.
    void Leave(Player p)
    {
        Clan c = ClanOf(p);
        p.ClanId = null;
        if (c == null) return;
        c.Members.Remove(p.Uid);
        if (c.Members.Count == 0) Clans.Remove(c.Id);
        else if (c.Master == p.Uid) c.Master = c.Members[0];
    }

    int SumCups(Clan c) { return c.Members.Sum(uid => Players[uid].Cups); }
    int SumSkulls(Clan c) { return c.Members.Sum(uid => Players[uid].Skulls); }

    // ---- Seeding for tests ----

    public Player AddPlayer(string nickname = null, string realName = null, int cups = 0, int skulls = 0, int career = 1, int costTime = 0)
    {
        lock (Lock)
        {
            Player p = GetOrCreate(null);
            p.Nickname = nickname;
            p.RealName = realName;
            p.Cups = cups;
            p.Skulls = skulls;
            p.Career = career;
            p.CostTime = costTime;
            return p;
        }
    }

    // A clan of `members` new players (the first is the master), each with the given cups and skulls.
    public Clan AddClan(string name, int members = 1, bool isPrivate = false, string flag = "1", int cups = 0, int skulls = 0)
    {
        lock (Lock)
        {
            Clan c = null;
            for (int i = 1; i <= members; i++)
            {
                Player p = AddPlayer(name + " " + i, null, cups, skulls);
                if (c == null) c = NewClan(name, p, isPrivate, flag);
                else { c.Members.Add(p.Uid); p.ClanId = c.Id; }
            }
            return c;
        }
    }
}
