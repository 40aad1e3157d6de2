// Stand-in for the game server: plain, in memory, on 127.0.0.1, reached through the proxy setting; answers by the URL's last part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class Server
{
    class Player { public string openid, name; public int level = 1; }
    class Mail { public string itemId, owner, type, info, sender; }
    class SharedEgg { public string index, eggId, monsterId, generation, time; public bool taken; }

    static readonly object mLock = new object();
    static List<Player> mPlayers = new List<Player>();
    static Dictionary<string, string> mDevices = new Dictionary<string, string>();
    static List<Mail> mMails = new List<Mail>();
    static List<SharedEgg> mEggs = new List<SharedEgg>();
    static int mNext;

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : 8765).Wait();
    }

    static WebApplication mApp;

    /// <summary>Serves on 127.0.0.1:port until the process ends or Stop.</summary>
    public static Task Start(int port)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        mApp = builder.Build();
        mApp.Run(Answer);
        mApp.Urls.Add("http://127.0.0.1:" + port);
        mApp.StartAsync().Wait();
        return mApp.WaitForShutdownAsync();
    }

    /// <summary>The server goes down, as a server can.</summary>
    public static void Stop() { mApp.StopAsync().Wait(); }

    /// <summary>Forgets every player, device, mail and shared egg.</summary>
    public static void Reset()
    {
        lock (mLock) { mPlayers.Clear(); mDevices.Clear(); mMails.Clear(); mEggs.Clear(); mNext = 0; }
    }

    static async Task Answer(HttpContext context)
    {
        string last = context.Request.Path.Value.TrimEnd('/').Split('/').Last();
        string reply;
        if (last == "post_data.php")
        {
            IFormCollection form = await context.Request.ReadFormAsync();
            JsonObject post = JsonNode.Parse(form["post_hash"].ToString()).AsObject();
            lock (mLock) reply = (post.ContainsKey("player_id") ? OldCommand(post) : Command(post)).ToJsonString();
        }
        else if (last == "qq_device_login.php")
        {
            lock (mLock) reply = "bound " + BindDevice(context.Request.Query["device_id"]).openid;
        }
        else if (last == "40" || last == "100")
        {
            // A head image, asked for by its size.
            context.Response.ContentType = "image/png";
            await context.Response.Body.WriteAsync(BlankPng);
            return;
        }
        else
        {
            context.Response.StatusCode = 404;
            return;
        }
        await context.Response.WriteAsync(reply);
    }

    /// <summary>A device not yet bound gets a new player; a bound one keeps its player.</summary>
    static Player BindDevice(string device)
    {
        if (mDevices.TryGetValue(device, out string openid)) return ByOpenid(openid);
        Player player = NewPlayer();
        mDevices[device] = player.openid;
        return player;
    }

    static Player NewPlayer()
    {
        mNext++;
        Player player = new Player { openid = "openid" + mNext, name = "Player " + mNext };
        mPlayers.Add(player);
        return player;
    }

    static Player ByOpenid(string openid) { return mPlayers.FirstOrDefault(p => p.openid == openid); }

    static string Text(JsonNode node)
    {
        return node == null ? "" : node is JsonValue v && v.TryGetValue(out string s) ? s : node.ToJsonString();
    }

    static JsonObject PlayerInfo(Player p)
    {
        return new JsonObject { ["player_openid"] = p.openid, ["player_name"] = p.name, ["player_level"] = p.level };
    }

    static JsonArray MailList(string owner)
    {
        return new JsonArray(mMails.Where(m => m.owner == owner).Select(m => (JsonNode)new JsonObject
        {
            ["item_id"] = m.itemId, ["item_type"] = m.type, ["item_info"] = m.info, ["player_openid"] = m.sender
        }).ToArray());
    }

    static void AddMail(string owner, string type, string info, string sender)
    {
        mNext++;
        mMails.Add(new Mail { itemId = mNext.ToString(), owner = owner, type = type, info = info, sender = sender });
    }

    static string ShareEgg(JsonObject egg)
    {
        mNext++;
        mEggs.Add(new SharedEgg
        {
            index = mNext.ToString(), eggId = Text(egg["egg_id"]), monsterId = Text(egg["monster_id"]),
            generation = Text(egg["egg_generation"]), time = DateTime.Now.ToString("yyyy-MM-dd HH:mm")
        });
        return mNext.ToString();
    }

    /// <summary>Commands of the client that posts player_openid (OOWWW); its device check posts only device_id.</summary>
    static JsonObject Command(JsonObject post)
    {
        string command = Text(post["command"]);
        string openid = Text(post["player_openid"]);
        JsonObject reply = new JsonObject { ["command"] = command, ["res_code"] = 1, ["player_openid"] = openid };
        Player me = ByOpenid(openid);
        switch (command)
        {
            case "101":
                if (Text(post["login_type"]) == "2")
                {
                    JsonObject info = post["player_post_info"].AsObject();
                    me = me ?? NewPlayerWith(openid);
                    me.name = Text(info["player_name"]);
                }
                if (me == null) reply["res_code"] = 2;
                else reply["player_info"] = PlayerInfo(me);
                break;
            case "102":
                if (me != null) me.level = (int)post["player_level"].GetValue<double>();
                break;
            case "103":
                reply["friend_list"] = new JsonArray(mPlayers.Where(p => p != me).Select(p => (JsonNode)PlayerInfo(p)).ToArray());
                break;
            case "104":
                reply["player_openid"] = mDevices.TryGetValue(Text(post["device_id"]), out string bound) ? bound : "";
                break;
            case "201":
                reply["egg_index"] = ShareEgg(post["egg_info"].AsObject());
                break;
            case "202":
                AddMail(Text(post["friend_id"]), "2", post["money_info"].ToJsonString(), openid);
                break;
            case "210":
                reply["item_list"] = MailList(openid);
                break;
            case "211":
                reply["item_id"] = Text(post["item_id"]);
                reply["res_code"] = mMails.RemoveAll(m => m.owner == openid && m.itemId == Text(post["item_id"])) > 0 ? 1 : 2;
                break;
            case "214":
                AddMail(Text(post["friend_id"]), "1", Text(post["egg_info"]), openid);
                break;
            default:
                reply["res_code"] = 0;
                break;
        }
        return reply;
    }

    static Player NewPlayerWith(string openid)
    {
        Player player = NewPlayer();
        player.openid = openid;
        return player;
    }

    /// <summary>Commands of the older net client (GlobalModule.mNet), which posts player_id: the game calls its shared-egg list and recycle.</summary>
    static JsonObject OldCommand(JsonObject post)
    {
        string command = Text(post["command"]);
        string playerId = Text(post["player_id"]);
        if (playerId == "0" || playerId == "") playerId = "P" + ++mNext;
        JsonObject reply = new JsonObject { ["command"] = command, ["res_code"] = 1, ["player_id"] = playerId };
        switch (command)
        {
            case "212":
                reply["egg_list"] = new JsonArray(mEggs.Where(e => !e.taken).Select(e => (JsonNode)new JsonObject
                {
                    ["egg_index"] = e.index, ["egg_id"] = e.eggId, ["monster_id"] = e.monsterId,
                    ["egg_generation"] = e.generation, ["share_time"] = e.time
                }).ToArray()).ToJsonString();
                break;
            case "213":
                SharedEgg egg = mEggs.FirstOrDefault(e => e.index == Text(post["egg_index"]) && !e.taken);
                if (egg != null) egg.taken = true;
                reply["res_code"] = egg != null ? 1 : 2;
                reply["egg_index"] = Text(post["egg_index"]);
                break;
            default:
                reply["res_code"] = 0;
                break;
        }
        return reply;
    }

    /// <summary>A blank 1x1 PNG: the head image of every player.</summary>
    static readonly byte[] BlankPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
}
