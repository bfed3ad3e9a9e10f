// Stand-in for the game's server (not in this repo): the routes the scripts post to, the avatar, the apk and the
// eCPM tier files, on 127.0.0.1 only. Values it hands out come from GameServer.json beside it.
// Settings: GAME_SERVER_PORT (8088), GAME_SERVER_STATE (state file, optional), GAME_SERVER_REVIEW=1 (promotion off),
// GAME_SERVER_APPVER (the "Appver" header: versions that must update, comma-separated).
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
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Program
{
    public static void Main()
    {
        int port = GameServerHost.Start(int.Parse(GameServerHost.Env("GAME_SERVER_PORT", "8088")));
        Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }
}

public static class GameServerHost
{
    class Fail : Exception { public readonly int Code; public Fail(int code, string msg) : base(msg) { Code = code; } }

    const string Png = "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAIAAACQkWg2AAAAFklEQVR42mOwmfWAJMQwqmFUw/DVAAA2UrYQ+vjqDgAAAABJRU5ErkJggg==";
    static readonly List<HttpListener> listeners = new List<HttpListener>();
    static readonly object gate = new object();
    static readonly Random rnd = new Random();
    static JObject conf;
    static JObject players = new JObject();     // token -> player; this is also the state file's content
    static string statePath;
    static DateTime stateTime;

    /// <summary>Listens on 127.0.0.1:port (0 = a free port) and returns the port. The first start loads config and state.</summary>
    public static int Start(int port = 0)
    {
        lock (gate)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            if (listeners.Count == 0)
            {
                conf = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer.json")));
                players = new JObject();
                statePath = Env("GAME_SERVER_STATE", "");
                stateTime = default;
                LoadState();
            }
            var l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Start();
            listeners.Add(l);
            Task.Run(async () =>
            {
                while (l.IsListening)
                {
                    HttpListenerContext c;
                    try { c = await l.GetContextAsync(); } catch { break; }
                    _ = Task.Run(() => Serve(c));
                }
            });
            return port;
        }
    }

    public static void Stop()
    {
        lock (gate)
        {
            foreach (var l in listeners) l.Close();
            listeners.Clear();
        }
    }

    public static string Env(string name, string def)
    {
        string v = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(v) ? def : v;
    }

    static void Serve(HttpListenerContext c)
    {
        var res = c.Response;
        string path = c.Request.Url.AbsolutePath.Trim('/'), host = "http://" + c.Request.Url.Authority + "/", type = "application/json;charset=utf-8";
        byte[] body;
        try
        {
            if (c.Request.HttpMethod == "GET")
            {
                body = Get(path, host, ref type);
                if (body == null) { res.StatusCode = 404; body = Encoding.UTF8.GetBytes("not found"); }
            }
            else
            {
                string text = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JObject answer;
                lock (gate) { LoadState(); answer = Post(path, text, c.Request.Headers["X-Auth-Token"], host); SaveState(); }
                Console.WriteLine("POST /" + path + " -> " + answer["code"]);
                body = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            }
        }
        catch (Exception e)
        {
            res.StatusCode = 500;
            body = Encoding.UTF8.GetBytes(e.Message);
        }
        res.AddHeader("Appver", Env("GAME_SERVER_APPVER", ""));
        res.ContentType = type;
        res.ContentLength64 = body.Length;
        try { res.OutputStream.Write(body, 0, body.Length); res.Close(); } catch { }
    }

    static byte[] Get(string path, string host, ref string type)
    {
        if (path == "apk/app.apk") { type = "application/vnd.android.package-archive"; return Encoding.UTF8.GetBytes("stand-in apk from the game's server stand-in\n"); }
        if (path == "avatar.png") { type = "image/png"; return Convert.FromBase64String(Png); }
        var tier = conf["ecpm"][Path.GetFileNameWithoutExtension(path)];
        return path.EndsWith(".json") && tier != null ? Encoding.UTF8.GetBytes(tier.ToString(Formatting.None)) : null;
    }

    static JObject Post(string route, string text, string token, string host)
    {
        try
        {
            JObject q;
            try { q = string.IsNullOrWhiteSpace(text) || text.Trim() == "null" ? new JObject() : JObject.Parse(text); }
            catch (JsonException) { throw new Fail(200002, "参数错误"); }
            if (!routes.TryGetValue(route, out var handler)) throw new Fail(200404, "接口不存在: " + route);
            JObject p = null;
            if (route != "user/register")
            {
                p = string.IsNullOrEmpty(token) ? null : players[token] as JObject;
                if (p == null) throw new Fail(200009, "用户已过期，请重新登录");
                if ((string)p["day"] != Today()) { p["day"] = Today(); p["reward_today_count"] = 0; }
            }
            return new JObject { ["code"] = 200000, ["msg"] = "success", ["data"] = handler(q, p, host) };
        }
        catch (Fail f)
        {
            return new JObject { ["code"] = f.Code, ["msg"] = f.Message, ["data"] = new JObject() };
        }
    }

    static readonly Dictionary<string, Func<JObject, JObject, string, JObject>> routes = new Dictionary<string, Func<JObject, JObject, string, JObject>>
    {
        ["user/register"] = (q, p, host) =>
        {
            string token = Guid.NewGuid().ToString("N");
            players[token] = new JObject
            {
                ["token"] = token, ["aid"] = token.Substring(0, 10), ["nickname"] = (string)conf["nickname"] + token.Substring(0, 4),
                ["group"] = conf["group"], ["create_time"] = DateTimeOffset.Now.ToUnixTimeMilliseconds(), ["wechat_binded"] = false,
                ["first_ecpm"] = 0, ["inited"] = false, ["packet"] = 0, ["fake_packet"] = 0, ["t_p_count"] = 0,
                ["reward_total_count"] = 0, ["reward_today_count"] = 0, ["day"] = Today(), ["super_day"] = "",
                ["game_data"] = new JObject(), ["device"] = q, ["ad_events"] = new JArray()
            };
            return new JObject { ["token"] = token };
        },
        ["user/wxbind"] = (q, p, host) =>
        {
            if (string.IsNullOrEmpty((string)q["code"])) throw new Fail(200002, "微信授权失败");
            p["wechat_binded"] = true;
            return new JObject
            {
                ["avatar"] = host + "avatar.png", ["nickname"] = p["nickname"], ["token"] = p["token"], ["aid"] = p["aid"], ["group"] = p["group"],
                ["create_time"] = p["create_time"].ToString(), ["promotion"] = Promotion(), ["wechat_binded"] = true
            };
        },
        ["user/login"] = (q, p, host) => new JObject
        {
            ["group"] = p["group"], ["aid"] = p["aid"], ["create_time"] = p["create_time"].ToString(), ["promotion"] = Promotion(),
            ["wechat_binded"] = p["wechat_binded"], ["first_ecpm"] = p["first_ecpm"],
            ["create_days"] = (DateTimeOffset.Now.ToUnixTimeMilliseconds() - (long)p["create_time"]) / 86400000,
            ["t_p_count"] = p["t_p_count"], ["reward_total_count"] = p["reward_total_count"], ["reward_today_count"] = p["reward_today_count"],
            ["remain_packet"] = p["packet"], ["remain_fake_packet"] = p["fake_packet"], ["game_data"] = p["game_data"]
        },
        ["user/open"] = (q, p, host) => { p["last_open"] = Today(); return new JObject(); },
        ["user/init"] = (q, p, host) =>
        {
            // The new player's first grant, once; later calls grant nothing.
            int packet = 0, fake = 0;
            if (!(bool)p["inited"])
            {
                p["inited"] = true;
                p["first_ecpm"] = (int?)q["ecpm"] ?? 0;
                packet = Draw(conf["new_player"]["packet"]);
                fake = Draw(conf["new_player"]["fake_packet"]);
                Add(p, packet, fake);
            }
            return new JObject { ["remain_packet"] = packet, ["remain_fake_packet"] = fake };
        },
        ["user/realName"] = (q, p, host) =>
        {
            string name = (string)q["name"], id = (string)q["id_card"];
            if (name == null || !Regex.IsMatch(name, @"^[\u4e00-\u9fa5·]{2,20}$") || !IdCardOk(id)) throw new Fail(200010, "姓名或身份证号码不正确");
            p["real_name"] = new JObject { ["name"] = name, ["id_card"] = id };
            return new JObject();
        },
        ["game/getConf"] = (q, p, host) =>
        {
            var c = (JObject)conf["conf"].DeepClone();
            c["bubbles"] = c["bubbles"].ToString(Formatting.None);     // InitData strips the quotes around "[…]"
            return new JObject
            {
                ["conf"] = c, ["finger_tap"] = string.Join(".", conf["finger_tap"]), ["wheel_term"] = string.Join(",", conf["wheel_term"]),
                ["ratio"] = string.Join(",", conf["ratio"].Select(r => ((double)r).ToString(CultureInfo.InvariantCulture))), ["bdConfig"] = conf["bdConfig"].ToString(Formatting.None), ["ver_url"] = host + "apk/app.apk"
            };
        },
        ["game/patchData"] = (q, p, host) =>
        {
            if (!(q["set"] is JObject set)) throw new Fail(200002, "参数错误");
            var data = (JObject)p["game_data"];
            foreach (var kv in set)
                data[kv.Key] = kv.Value.Type == JTokenType.String && long.TryParse((string)kv.Value, out long n) ? n : kv.Value;
            return data;
        },
        ["ad/reward"] = (q, p, host) => Video("reward", q, p),
        ["ad/rewardItem"] = (q, p, host) => Video("rewardItem", q, p),
        ["ad/rewardSuper"] = (q, p, host) => Video("rewardSuper", q, p),
        ["ad/superPacket"] = (q, p, host) => (string)p["super_day"] == Today() ? new JObject()
            : new JObject { ["finish_count"] = p["reward_today_count"], ["count"] = conf["conf"]["super_hb_count"] },
        ["ad/packet"] = (q, p, host) => { Add(p, Amount(q), 0); return new JObject { ["remain_packet"] = p["packet"] }; },
        ["ad/fpacket"] = (q, p, host) => { Add(p, 0, Amount(q)); return new JObject { ["remain_fake_packet"] = p["fake_packet"] }; },
        ["ad/adevent"] = (q, p, host) =>
        {
            var events = (JArray)p["ad_events"];
            events.Add(q);
            if (events.Count > 100) events.RemoveAt(0);
            return new JObject();
        },
    };

    // ad/reward, ad/rewardItem, ad/rewardSuper: a watched video, paid from the route's ranges (the wheel inside a wheel_term slot).
    static JObject Video(string kind, JObject q, JObject p)
    {
        var c = conf["conf"];
        if ((int)p["reward_today_count"] >= (int)c["reward_ad_limit"]) throw new Fail(200007, "视频观看已达上限，请明天再播！");
        if (kind == "rewardSuper")
        {
            if ((string)p["super_day"] == Today()) throw new Fail(200011, "今日超级红包已领取");
            if ((int)p["reward_today_count"] < (int)c["super_hb_count"]) throw new Fail(200011, "观看激励视频次数不够");
            p["super_day"] = Today();
        }
        var range = conf["rewards"][kind];
        int reward = Draw(range["reward"]), fake = Draw(range["fake_packet"]);
        if ((string)q["pos_type"] == "wheel")
        {
            var slot = ((string)conf["wheel_term"][rnd.Next(((JArray)conf["wheel_term"]).Count)]).Split('-');
            reward = rnd.Next(int.Parse(slot[0]), int.Parse(slot[1]) + 1);
        }
        Add(p, reward, fake);
        p["reward_today_count"] = (int)p["reward_today_count"] + 1;
        p["reward_total_count"] = (int)p["reward_total_count"] + 1;
        return new JObject { ["reward"] = reward, ["fake_packet"] = fake, ["remain_packet"] = p["packet"], ["remain_fake_packet"] = p["fake_packet"] };
    }

    static int Amount(JObject q)
    {
        int? n = (int?)q["packet"];
        if (n == null || n < 0 || n > (int)conf["packet_max"]) throw new Fail(200002, "参数错误");
        return n.Value;
    }

    static void Add(JObject p, int packet, int fake)
    {
        p["packet"] = (int)p["packet"] + packet;
        p["fake_packet"] = (int)p["fake_packet"] + fake;
    }

    static int Draw(JToken range) => rnd.Next((int)range[0], (int)range[1] + 1);
    static bool Promotion() => Env("GAME_SERVER_REVIEW", "") != "1";
    static string Today() => DateTime.Now.ToString("yyyy-MM-dd");

    // 18 characters, a real birth date and the GB 11643 check character.
    static bool IdCardOk(string id)
    {
        if (id == null || !Regex.IsMatch(id, @"^\d{17}[\dXx]$")) return false;
        if (!DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _)) return false;
        int[] w = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        int s = 0;
        for (int i = 0; i < 17; i++) s += (id[i] - '0') * w[i];
        return "10X98765432"[s % 11] == char.ToUpperInvariant(id[17]);
    }

    // The state file (GAME_SERVER_STATE) is read again whenever someone else changed it, and written after each POST.
    static void LoadState()
    {
        if (statePath == "" || !File.Exists(statePath) || File.GetLastWriteTimeUtc(statePath) == stateTime) return;
        string text = File.ReadAllText(statePath);
        players = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
        stateTime = File.GetLastWriteTimeUtc(statePath);
    }

    static void SaveState()
    {
        if (statePath == "") return;
        File.WriteAllText(statePath, players.ToString(Formatting.Indented));
        stateTime = File.GetLastWriteTimeUtc(statePath);
    }
}
