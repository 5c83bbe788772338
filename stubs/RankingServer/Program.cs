// A stand-in for the game's ranking server: a small HTTP program on 127.0.0.1 that answers the ops
// HttpManager sends through Http.Send (form fields "op" and "data", data a JSON text) with
// {"err": 0 or an error code, "data": {...}}, keeping its users and their ranking in memory.
// Start: dotnet run --project stubs/RankingServer [port]   (or env RANKING_PORT; default 18080),
// then point the game at it with env RANKING_HOST=http://127.0.0.1:PORT/
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

class User {
    public int userId, equipLogo, supportNum, supportPoints, dev;
    public string userName = "", userDps = "";
    public double score;   // best score as a number, parsed from the text the client sends
}

static class Program {
    const int ErrBadOp = 1, ErrBadData = 2, ErrUnknownUser = 3, ErrNotEnoughPoints = 4, ErrNotPaid = 5;
    const int ExchangeSupportCount = 30, TopCount = 10;
    static readonly Dictionary<int, User> users = new Dictionary<int, User>();
    static int nextId = 1;
    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static void Main(string[] args) {
        string port = args.Length > 0 ? args[0] : (Environment.GetEnvironmentVariable("RANKING_PORT") ?? "18080");
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
        while (true) {
            HttpListenerContext ctx = listener.GetContext();
            string body;
            using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            Dictionary<string, string> form = ParseForm(ctx.Request.Url.Query.TrimStart('?'));
            foreach (KeyValuePair<string, string> kv in ParseForm(body)) form[kv.Key] = kv.Value;
            byte[] answer = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Handle(form), jsonOptions));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = answer.Length;
            ctx.Response.OutputStream.Write(answer, 0, answer.Length);
            ctx.Response.Close();
        }
    }

    static Dictionary<string, string> ParseForm(string text) {
        Dictionary<string, string> d = new Dictionary<string, string>();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            d[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return d;
    }

    static Dictionary<string, object> Answer(int err, Dictionary<string, object> data) {
        return new Dictionary<string, object> { { "err", err }, { "data", data ?? new Dictionary<string, object>() } };
    }

    static Dictionary<string, object> Handle(Dictionary<string, string> form) {
        string opText, dataText;
        int op;
        if (!form.TryGetValue("op", out opText) || !int.TryParse(opText, out op)) return Answer(ErrBadOp, null);
        JsonElement data;
        try {
            data = JsonDocument.Parse(form.TryGetValue("data", out dataText) && dataText != "" ? dataText : "{}").RootElement;
            if (data.ValueKind != JsonValueKind.Object) return Answer(ErrBadData, null);
        } catch (JsonException) { return Answer(ErrBadData, null); }

        User me;
        switch (op) {
            case 1: // ranking add: a first-time (or unknown) user gets a new id; the best score only rises
                if (!users.TryGetValue(Int(data, "userId"), out me)) {
                    me = new User { userId = nextId++ };
                    users[me.userId] = me;
                }
                me.userName = Text(data, "userName");
                me.equipLogo = Int(data, "equipLogo");
                double score = Score(Text(data, "bestScore"));
                if (score >= me.score) { me.score = score; me.userDps = Text(data, "userDps"); }
                return Answer(0, new Dictionary<string, object> {
                    { "userIndex", IndexOf(me) }, { "userId", me.userId }, { "scoreRank", Rows() } });
            case 2: // ranking sync
                if (!users.TryGetValue(Int(data, "userId"), out me)) return Answer(ErrUnknownUser, null);
                return Answer(0, new Dictionary<string, object> {
                    { "userId", me.userId }, { "userIndex", IndexOf(me) }, { "supportPoints", me.supportPoints }, { "scoreRank", Rows() } });
            case 5: { // support: the supported user's count and the supporter's points rise by one
                User other;
                if (!users.TryGetValue(Int(data, "userId"), out me) || !users.TryGetValue(Int(data, "beSupportedUserId"), out other))
                    return Answer(ErrUnknownUser, null);
                other.supportNum++;
                me.supportPoints++;
                me.dev = Int(data, "dev");
                return Answer(0, new Dictionary<string, object> {
                    { "userId", me.userId }, { "beSupportedUserId", other.userId }, { "supportPoints", me.supportPoints } });
            }
            case 6: { // exchange: each exchange spends ExchangeSupportCount points
                if (!users.TryGetValue(Int(data, "userId"), out me)) return Answer(ErrUnknownUser, null);
                int cost = Int(data, "exchange") * ExchangeSupportCount;
                if (cost <= 0 || cost > me.supportPoints) return Answer(ErrNotEnoughPoints, null);
                me.supportPoints -= cost;
                return Answer(0, new Dictionary<string, object> { { "userId", me.userId }, { "supportPoints", me.supportPoints } });
            }
            case 11: // receipt: a stand-in verifies no purchase, so every receipt is unpaid
                return Answer(ErrNotPaid, null);
            default:
                return Answer(ErrBadOp, null);
        }
    }

    static List<User> Ranking() { return users.Values.OrderByDescending(u => u.score).ThenBy(u => u.userId).ToList(); }

    static int IndexOf(User me) { return Ranking().IndexOf(me); }

    static List<Dictionary<string, object>> Rows() {
        return Ranking().Take(TopCount).Select(u => {
            Dictionary<string, object> row = new Dictionary<string, object> {
                { "userId", u.userId }, { "userName", u.userName }, { "userDps", u.userDps }, { "equipLogo", u.equipLogo },
                { "bestScore", (int)Math.Min(u.score, int.MaxValue) }, { "supportNum", u.supportNum } };
            if (u.dev > 0) row["dev"] = u.dev;   // the client reads a missing dev as its default
            return row;
        }).ToList();
    }

    static string Text(JsonElement o, string name) {
        JsonElement v;
        if (!o.TryGetProperty(name, out v) || v.ValueKind == JsonValueKind.Null) return "";
        return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
    }

    static int Int(JsonElement o, string name) {
        double d;
        return double.TryParse(Text(o, name), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
    }

    // The score arrives as the client's gold text: digits, or a number with a unit ("1.25k", "3.10aa").
    static double Score(string text) {
        string[] units = { "", "k", "m", "b", "t", "aa", "bb", "cc" };
        text = text.Trim().Replace(',', '.');
        int split = text.Length;
        while (split > 0 && char.IsLetter(text[split - 1])) split--;
        int unit = Array.IndexOf(units, text.Substring(split).ToLowerInvariant());
        double n;
        if (unit < 0 || !double.TryParse(text.Substring(0, split), NumberStyles.Float, CultureInfo.InvariantCulture, out n)) return 0;
        return Math.Round(n * Math.Pow(1000, unit));
    }
}
