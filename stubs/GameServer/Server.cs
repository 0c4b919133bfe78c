// Stand-in for the game's server and the ad server (not the real ones): in-memory players, JSON API and ads over HttpListener.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public class Server
{
    enum Err { CANT_GET_AUTH, ACCOUNT_NOT_FOUND, CANT_GET_PRODUCTS, ITEM_NOT_FOUND, NOT_ENOUGHT_CURRENCY, DATA_CANT_STORED,
        TROPHY_ALREADY_UNLOCK, INVALID_SOCIAL_KEY, CANT_LINK_ACCOUNT, PURCHASE_REJECTED, TRANSACTION_ALREADY_VERIFIED }

    class ApiError(int status, Err code) : Exception { public int Status = status; public Err Code = code; }

    class Player
    {
        public string Id, Name, Token;
        public int Rank;
        public long Soft, Hard;
        public bool NoAds, BlockMode, AllStarsMode;
        public List<string> Trophies = new();
        public List<JsonObject> Linked = new();
        public HashSet<string> Owned = new();
        public Dictionary<int, string> Equipped = new();
    }

    const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";
    static readonly string[] AuthFree = { "register", "login", "game/settings" };
    static readonly string[] Apis = { "register", "login", "link", "buy/item", "trans", "trophy/add", "equip/item", "verify/iap", "game/settings", "analytic" };

    readonly object _lock = new();
    readonly Dictionary<string, Player> _players = new();
    readonly HashSet<string> _verified = new();
    JsonArray _storeItems, _iapItems, _ads;
    HttpListener _listener;
    int _guestCounter;

    public int Port { get; private set; }
    public List<string> AnalyticLogs { get; } = new();
    public List<string> AdClicks { get; } = new();
    public List<string> Requests { get; } = new();

    public int Start(int port = 0)
    {
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), null,
            new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        _storeItems = data["StoreItems"].AsArray();
        _iapItems = data["IAPItems"].AsArray();
        _ads = data["Ads"].AsArray();
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        _listener = new HttpListener();
        _listener.Prefixes.Add($"http://*:{port}/");
        _listener.Start();
        Port = port;
        var listener = _listener;
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch { break; }
                _ = Task.Run(() => Handle(ctx));
            }
        });
        return port;
    }

    public void Stop()
    {
        try { _listener?.Stop(); _listener?.Close(); } catch (ObjectDisposedException) { }
        _listener = null;
    }

    void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        int status = 200;
        string type = "application/json", text = "";
        byte[] bytes = null;
        try
        {
            var path = req.Url.AbsolutePath.TrimStart('/');
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            lock (_lock)
            {
                Requests.Add(path);
                if (req.HttpMethod == "GET" && path.StartsWith("advertise/img/"))
                {
                    var file = path.Substring("advertise/img/".Length);
                    if (file.Length > 0 && _ads.Any(a => Str(a, "icon") == file || Str(a, "banner") == file))
                    { bytes = Convert.FromBase64String(BlankPng); type = "image/png"; }
                    else status = 404;
                }
                else if (req.HttpMethod != "POST" || !(path == "advertise/advertise.php" || Apis.Contains(path))) status = 404;
                else if (path == "advertise/advertise.php") text = Advertise(body);
                else
                {
                    var token = req.Headers["Authorization"];
                    var player = _players.Values.FirstOrDefault(p => token != null && p.Token == token);
                    if (player == null && !AuthFree.Contains(path)) throw new ApiError(401, Err.CANT_GET_AUTH);
                    JsonNode json;
                    try { json = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) ?? new JsonObject(); }
                    catch (JsonException) { throw new ApiError(400, Err.DATA_CANT_STORED); }
                    text = Api(path, json, body, player);
                }
            }
        }
        catch (ApiError e) { status = e.Status; text = new JsonObject { ["ErrorCode"] = (int)e.Code }.ToJsonString(); }
        catch (Exception e) { status = 500; text = new JsonObject { ["Error"] = e.Message }.ToJsonString(); }
        try
        {
            bytes ??= Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes);
            ctx.Response.Close();
        }
        catch (Exception) { /* client went away */ }
    }

    string Api(string path, JsonNode b, string raw, Player me)
    {
        switch (path)
        {
            case "register":
            {
                var local = b["LocalPlayerData"];
                var f = b["GameFeatures"];
                var p = new Player
                {
                    Id = Guid.NewGuid().ToString("N"), Name = "Guest" + ++_guestCounter,
                    Rank = (int)Num(local, "_rank"), Soft = Num(local, "_softCurrencyAmount"), Hard = Num(local, "_hardCurrencyAmount"),
                    Trophies = Strings(b["AchievedTrophyIDs"]).Distinct().ToList(), Owned = Strings(b["PurchasedItemIDs"]).ToHashSet(),
                    NoAds = Bool(f, "NoAds"), BlockMode = Bool(f, "BlockMode"), AllStarsMode = Bool(f, "AllStarsMode"),
                };
                _players[p.Id] = p;
                var answer = LoginAnswer(p);
                answer["Id"] = p.Id;
                return answer.ToJsonString();
            }
            case "login":
            {
                var id = Str(b, "Id");
                if (id == null || !_players.TryGetValue(id, out var p)) throw new ApiError(404, Err.ACCOUNT_NOT_FOUND);
                return LoginAnswer(p).ToJsonString();
            }
            case "link":
            {
                var acc = b["AccountInfo"];
                var social = Str(acc, "_socialId");
                if (string.IsNullOrEmpty(social)) throw new ApiError(400, Err.INVALID_SOCIAL_KEY);
                var other = _players.Values.FirstOrDefault(p => p != me && p.Linked.Any(l => Str(l, "_socialId") == social));
                if (other == null && !me.Linked.Any(l => Str(l, "_socialId") == social))
                    me.Linked.Add(new JsonObject { ["_socialId"] = social, ["_name"] = Str(acc, "_name") ?? "", ["_platform"] = Str(acc, "_platform") ?? "" });
                return new JsonObject
                {
                    ["OldPlayer"] = other == null ? null : new JsonObject { ["Id"] = other.Id, ["Player"] = PlayerJson(other) },
                    ["CurrentPlayer"] = new JsonObject { ["Id"] = me.Id, ["Player"] = PlayerJson(me) },
                }.ToJsonString();
            }
            case "buy/item":
            {
                var id = Str(b, "Id");
                var item = FindStoreItem(id);
                long price = Num(item, "_price");
                bool hard = Num(item, "_priceType") != 0;
                if ((hard ? me.Hard : me.Soft) < price) throw new ApiError(400, Err.NOT_ENOUGHT_CURRENCY);
                if (hard) me.Hard -= price; else me.Soft -= price;
                me.Owned.Add(id);
                return new JsonObject { ["Id"] = id }.ToJsonString();
            }
            case "trans":
            {
                long soft = me.Soft + Num(b, "SoftCurrencyAmount"), hard = me.Hard + Num(b, "HardCurrencyAmount");
                if (soft < 0 || hard < 0) throw new ApiError(400, Err.NOT_ENOUGHT_CURRENCY);
                me.Soft = soft;
                me.Hard = hard;
                return new JsonObject { ["FinalSoftCurrencyAmount"] = soft, ["FinalHardCurrencyAmount"] = hard }.ToJsonString();
            }
            case "trophy/add":
            {
                var id = Str(b, "Id") ?? "";
                long value = Num(b, "Value");
                if (me.Trophies.Contains(id)) throw new ApiError(409, Err.TROPHY_ALREADY_UNLOCK);
                me.Trophies.Add(id);
                me.Soft += value;
                return new JsonObject { ["Id"] = id, ["Value"] = value }.ToJsonString();
            }
            case "equip/item":
                FindStoreItem(Str(b, "ItemId"));
                me.Equipped[(int)Num(b, "ItemType")] = Str(b, "ItemId");
                return raw;
            case "verify/iap":
            {
                var productId = Str(b, "ProductId");
                JsonNode receipt;
                try { receipt = JsonNode.Parse(Str(b, "Receipt") ?? ""); } catch (JsonException) { receipt = null; }
                var transaction = Str(receipt, "TransactionID");
                if (receipt is not JsonObject || string.IsNullOrEmpty(transaction) || Str(receipt, "ProductId") != productId)
                    throw new ApiError(400, Err.PURCHASE_REJECTED);
                if (_verified.Contains(transaction)) throw new ApiError(409, Err.TRANSACTION_ALREADY_VERIFIED);
                var iap = _iapItems.FirstOrDefault(i => Str(i, "_productId") == productId) ?? throw new ApiError(404, Err.ITEM_NOT_FOUND);
                me.Soft += Num(iap, "_softCurrencyAmount");
                me.Hard += Num(iap, "_hardCurrencyAmount");
                long kind = Num(iap, "_type");
                if (Bool(iap, "_noAds") || kind == 8) me.NoAds = true;
                var items = new JsonArray();
                if (kind is 2 or 3 or 4) { me.Owned.Add(Str(iap, "_id")); items.Add(Str(iap, "_id")); }
                _verified.Add(transaction);
                return new JsonObject
                {
                    ["Player"] = PlayerJson(me), ["GameFeatures"] = Features(me), ["Items"] = items, ["ProductIds"] = new JsonArray(productId),
                }.ToJsonString();
            }
            case "game/settings":
                return new JsonObject { ["Platform"] = Num(b, "Platform"), ["Version"] = Str(b, "Version"), ["StoreItemCount"] = _storeItems.Count }.ToJsonString();
            default: // analytic
                AnalyticLogs.Add(raw);
                return raw;
        }
    }

    string Advertise(string body)
    {
        var form = System.Web.HttpUtility.ParseQueryString(body);
        var clicked = form["ad_id"];
        if (clicked != null) { AdClicks.Add(clicked); return ""; }
        JsonObject seen = null;
        try { seen = JsonNode.Parse(form["old"] ?? "") as JsonObject; } catch (JsonException) { }
        var ad = _ads.FirstOrDefault(a => seen == null || !seen.ContainsKey(Str(a, "id")));
        return ad?.ToJsonString() ?? "";
    }

    JsonObject LoginAnswer(Player p)
    {
        p.Token = Guid.NewGuid().ToString("N");
        var store = new JsonArray();
        foreach (var item in _storeItems)
        {
            var copy = item.DeepClone();
            if (p.Owned.Contains(Str(item, "_id"))) copy["_locked"] = false;
            store.Add(copy);
        }
        return new JsonObject
        {
            ["Token"] = p.Token, ["Player"] = PlayerJson(p), ["GameFeatures"] = Features(p),
            ["StoreItems"] = store, ["IAPItems"] = _iapItems.DeepClone(),
        };
    }

    static JsonObject PlayerJson(Player p) => new()
    {
        ["_id"] = p.Id, ["_name"] = p.Name, ["_rank"] = p.Rank, ["_softCurrencyAmount"] = p.Soft, ["_hardCurrencyAmount"] = p.Hard,
        ["_trophies"] = new JsonArray(p.Trophies.Select(t => (JsonNode)t).ToArray()),
        ["_linkedAccounts"] = new JsonArray(p.Linked.Select(l => l.DeepClone()).ToArray()),
    };

    static JsonObject Features(Player p) => new() { ["NoAds"] = p.NoAds, ["BlockMode"] = p.BlockMode, ["AllStarsMode"] = p.AllStarsMode };

    JsonNode FindStoreItem(string id) =>
        _storeItems.FirstOrDefault(i => id != null && Str(i, "_id") == id) ?? throw new ApiError(404, Err.ITEM_NOT_FOUND);

    static string Str(JsonNode n, string key) =>
        n is JsonObject o && o[key] is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : null;

    static long Num(JsonNode n, string key)
    {
        if (n is not JsonObject o || o[key] is not JsonValue v) return 0;
        if (v.TryGetValue<long>(out var l)) return l;
        if (v.TryGetValue<double>(out var d)) return (long)d;
        return v.TryGetValue<string>(out var s) && long.TryParse(s, out l) ? l : 0;
    }

    static bool Bool(JsonNode n, string key) => n is JsonObject o && o[key] is JsonValue v && v.TryGetValue<bool>(out var x) && x;

    static IEnumerable<string> Strings(JsonNode n) =>
        n is JsonArray a ? a.OfType<JsonValue>().Select(v => v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : Enumerable.Empty<string>();
}
