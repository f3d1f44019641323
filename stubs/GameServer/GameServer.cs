// Stand-in for the game's server (not the real one): an HTTP program on 127.0.0.1 that keeps its
// data in memory and answers each endpoint the client calls with SocketModel JSON, computed from
// the request and its state. The session is the account that last logged in.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using LitJson;

public class GameServer : IDisposable
{
    class Account
    {
        public int id;
        public string account;
        public string password;
    }

    class Reply
    {
        public int type;
        public int area;
        public int command;
        public object message;
    }

    /// <summary>The client version that this server accepts.</summary>
    public string version = "1.0.0";
    /// <summary>Added to the clock, so that time can pass for offline earnings.</summary>
    public TimeSpan clockOffset;

    /// <summary>Draws lottery items, rolls compose success and makes codes; a test may seed it.</summary>
    public Random random = new Random();
    readonly HttpListener listener = new HttpListener();
    readonly List<Account> accounts = new List<Account>();
    readonly List<UserDTO> users = new List<UserDTO>();
    readonly List<UserItemDTO> userItems = new List<UserItemDTO>();
    readonly List<BusinessItemDTO> offers = new List<BusinessItemDTO>();
    readonly ItemDTO[] items =
    {
        Item(1, "芯片", 1, 1, 100), Item(2, "面包", 2, 1, 100), Item(3, "手机", 1, 2, 300), Item(4, "咖啡", 2, 2, 300),
        Item(5, "电脑", 1, 3, 800), Item(6, "火锅", 2, 3, 800), Item(7, "机器人", 1, 4, 2000), Item(8, "满汉全席", 2, 4, 2000),
        Item(9, "量子计算机", 1, 5, 5000), Item(10, "御膳", 2, 5, 5000),
    };
    readonly ComposeDTO[] composes =
    {
        new ComposeDTO { id = 1, item1Id = 1, item2Id = 2, productId = 3, successRate = 100 },
        new ComposeDTO { id = 2, item1Id = 2, item2Id = 1, productId = 4, successRate = 0 },
        new ComposeDTO { id = 3, item1Id = 3, item2Id = 4, productId = 5, successRate = 60 },
        new ComposeDTO { id = 4, item1Id = 5, item2Id = 6, productId = 7, successRate = 40 },
    };
    readonly LotteryPoolDTO[] pools = { new LotteryPoolDTO { id = 1, level = 1 }, new LotteryPoolDTO { id = 2, level = 2 } };
    readonly LotteryItemDTO[] lotteryItems =
    {
        Chance(1, 1, 40, 1), Chance(2, 2, 40, 1), Chance(3, 3, 10, 1), Chance(4, 4, 10, 1),
        Chance(5, 3, 30, 2), Chance(6, 4, 30, 2), Chance(7, 5, 15, 2), Chance(8, 6, 15, 2), Chance(9, 7, 5, 2), Chance(10, 8, 5, 2),
    };
    int session;
    int nextId = 100;

    public GameServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        accounts.Add(new Account { id = 1, account = "13800000000", password = "123456" });
        users.Add(new UserDTO { id = 1, accountId = 1, name = "对手", companyName = "对手公司", level = 2, money = 50000, node4Id = -1, node5Id = -1, lastLogin = Now() });
        offers.Add(new BusinessItemDTO { id = 1, user1Id = 1, itemId = 5, amount = 3, price = 800 });
    }

    public static void Main(string[] args)
    {
        var server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 8888);
        server.Start();
        Console.WriteLine("Game server stand-in on " + server.listener.Prefixes.First());
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        Task.Run(Serve);
    }

    public void Dispose() => listener.Close();

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            Handle(context);
        }
    }

    void Handle(HttpListenerContext context)
    {
        var args = HttpUtility.ParseQueryString(context.Request.Url.Query);
        using (var reader = new StreamReader(context.Request.InputStream))
            args.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
        string body;
        try
        {
            lock (accounts)
            {
                var message = Answer(context.Request.Url.AbsolutePath, args);
                context.Response.StatusCode = message == null ? 404 : 200;
                body = message == null ? "" : JsonMapper.ToJson(new Reply { message = message });
            }
        }
        catch (Exception e)
        {
            context.Response.StatusCode = 500;
            body = e.Message;
        }
        using (var writer = new StreamWriter(context.Response.OutputStream))
            writer.Write(body);
    }

    object Answer(string path, NameValueCollection args)
    {
        var user = users.FirstOrDefault(u => session != 0 && u.accountId == session);
        int Arg(string name) => int.Parse(args[name]);
        switch (path)
        {
            case "/CheckServerVersion": return args["version"] == version;
            case "/": return user != null;
            case "/RegisterAccount":
                return accounts.Any(a => a.account == args["phone"]) ? "" : random.Next(100000, 1000000).ToString();
            case "/CheckCode":
                if (args["code"] != args["checkCode"] || accounts.Any(a => a.account == args["phone"])) return false;
                accounts.Add(new Account { id = nextId++, account = args["phone"], password = args["password"] });
                return true;
            case "/LoginAccount":
                var account = accounts.FirstOrDefault(a => a.account == args["account"] && a.password == args["password"]);
                if (account == null) return 0;
                session = account.id;
                return account.id;
            case "/LoginUser":
                var found = users.FirstOrDefault(u => u.accountId == Arg("accountId"));
                if (found == null) return 0;
                found.lastLogin = Now();
                return found.id;
            case "/RegisterUser":
                if (string.IsNullOrEmpty(args["name"]) || string.IsNullOrEmpty(args["companyName"]) ||
                    users.Any(u => u.name == args["name"] || u.accountId == Arg("accountId"))) return 0;
                var created = new UserDTO { id = nextId++, accountId = Arg("accountId"), name = args["name"], companyName = args["companyName"], level = 1, money = 10000, node4Id = -1, node5Id = -1, lastLogin = Now() };
                users.Add(created);
                return created.id;
            case "/GetUserData": return JsonMapper.ToJson(user);
            case "/SetMoney":
                user.money = Arg("money");
                return JsonMapper.ToJson(user);
            case "/GetLotteryPoolData": return JsonMapper.ToJson(Pool(Arg("level")));
            case "/GetAllItemData": return JsonMapper.ToJson(items);
            case "/GetItemData": return JsonMapper.ToJson(items.First(i => i.id == Arg("itemId")));
            case "/GetComposeData": return JsonMapper.ToJson(composes);
            case "/GetLotteryItemData": return JsonMapper.ToJson(lotteryItems.Where(l => l.lotteryPoolId == Arg("lotteryPoolId")).ToArray());
            case "/GetUserItemData":
                var owned = userItems.Where(i => i.userId == user.id).ToArray();
                return owned.Length == 0 ? "" : JsonMapper.ToJson(owned);
            case "/HeartBeat": return session == 0 ? "" : accounts.First(a => a.id == session).account;
            case "/LoginUserOut":
                bool loggedIn = session != 0;
                session = 0;
                return loggedIn;
            case "/UseUserItem":
                var userItem = userItems.FirstOrDefault(i => i.id == Arg("userItemId") && i.userId == user.id);
                if (Node(user, Arg("node")) == 0 && userItem != null)
                {
                    SetNode(user, Arg("node"), userItem.itemId);
                    Take(user, userItem.itemId);
                }
                return JsonMapper.ToJson(user);
            case "/RemoveNode":
                if (Node(user, Arg("node")) > 0)
                {
                    Give(user, Node(user, Arg("node")));
                    SetNode(user, Arg("node"), 0);
                }
                return JsonMapper.ToJson(user);
            case "/GetOfflineMoney":
                int seconds = (int)(DateTime.Parse(Now(), CultureInfo.InvariantCulture) - DateTime.Parse(user.lastLogin, CultureInfo.InvariantCulture)).TotalSeconds;
                int money = Enumerable.Range(0, 5).Where(n => Node(user, n) > 0).Sum(n => 30 * (items.First(i => i.id == Node(user, n)).rarity + 1) / 3) * seconds;
                user.money += money;
                user.lastLogin = Now();
                return money == 0 ? "" : money.ToString();
            case "/Compose":
                var compose = composes.First(c => c.productId == Arg("itemId"));
                int cost = items.First(i => i.id == compose.item1Id).price + items.First(i => i.id == compose.item2Id).price;
                if (user.money < cost || !Take(user, compose.item1Id)) return "";
                if (!Take(user, compose.item2Id))
                {
                    Give(user, compose.item1Id);
                    return "";
                }
                user.money -= cost;
                if (random.Next(100) >= compose.successRate) return "";
                Give(user, compose.productId);
                return JsonMapper.ToJson(items.First(i => i.id == compose.productId));
            case "/GetLottery":
                if (Arg("amount") <= 0) return "";
                var pool = Pool(user.level);
                var chances = lotteryItems.Where(l => l.lotteryPoolId == pool.id).ToArray();
                var drawn = new int[Arg("amount")];
                for (int n = 0; n < drawn.Length; n++)
                {
                    int roll = random.Next(chances.Sum(c => c.probability));
                    drawn[n] = chances.First(c => (roll -= c.probability) < 0).itemId;
                    Give(user, drawn[n]);
                }
                user.exp += drawn.Length * pool.id * 500;
                while (user.exp >= user.level * user.level * user.level * user.level * 5000)
                {
                    user.level++;
                    int locked = Enumerable.Range(0, 5).FirstOrDefault(n => Node(user, n) == -1, -1);
                    if (locked >= 0) SetNode(user, locked, 0);
                }
                return JsonMapper.ToJson(drawn);
            case "/GetRankingData": return JsonMapper.ToJson(users.OrderByDescending(u => u.money).ToArray());
            case "/GetBusinessItemData": return Offers(o => o.user1Id == user.id);
            case "/GetMarketBusinessItemData": return Offers(o => o.user1Id != user.id);
            case "/AddBusinessItemData":
                offers.Add(new BusinessItemDTO { id = nextId++, user1Id = user.id, itemId = Arg("itemId"), amount = Arg("amount"), price = Arg("price") });
                return true;
            default: return null;
        }
    }

    string Now() => (DateTime.Now + clockOffset).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    LotteryPoolDTO Pool(int level) => pools.Where(p => p.level <= level).OrderBy(p => p.level).Last();

    string Offers(Func<BusinessItemDTO, bool> which)
    {
        var list = offers.Where(which).ToArray();
        return list.Length == 0 ? "" : JsonMapper.ToJson(list);
    }

    static int Node(UserDTO user, int node) => (int)typeof(UserDTO).GetField("node" + (node + 1) + "Id").GetValue(user);

    static void SetNode(UserDTO user, int node, int value) => typeof(UserDTO).GetField("node" + (node + 1) + "Id").SetValue(user, value);

    void Give(UserDTO user, int itemId)
    {
        var owned = userItems.FirstOrDefault(i => i.userId == user.id && i.itemId == itemId);
        if (owned != null) owned.amount++;
        else userItems.Add(new UserItemDTO { id = nextId++, userId = user.id, itemId = itemId, amount = 1 });
    }

    bool Take(UserDTO user, int itemId)
    {
        var owned = userItems.FirstOrDefault(i => i.userId == user.id && i.itemId == itemId);
        if (owned == null) return false;
        if (--owned.amount == 0) userItems.Remove(owned);
        return true;
    }

    static ItemDTO Item(int id, string name, int type, int rarity, int price) =>
        new ItemDTO { id = id, name = name, type = type, rarity = rarity, price = price, description = name, image = "Item" + id };

    static LotteryItemDTO Chance(int id, int itemId, int probability, int poolId) =>
        new LotteryItemDTO { id = id, itemId = itemId, probability = probability, lotteryPoolId = poolId };
}
