// Stand-in for the game server: not a rebuilt server, but an in-process one that keeps accounts and
// characters in memory (and in a state file when given one, see Server.State.cs) and answers each
// request ServerHelper makes with JSON of the shape the game reads, computed from that state
// ("status", and "errors" on a refusal). It serves the config files
// from its data folder (setting GAME_SERVER_DATA, else GameServerData beside the program), listed in
// settings.json with the game version and events. No anti-cheat, no payments, no real Google accounts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>Marks a server handler for a request path.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class RouteAttribute : Attribute
{
    public readonly string Path;
    /// <summary>False for the requests made before there is an account (login, guest sign-up).</summary>
    public bool Auth = true;
    public RouteAttribute(string path) { Path = path; }
}

/// <summary>One request: its form fields and the account its token names.</summary>
public class ServerRequest
{
    public Dictionary<string, string> Form;
    public ServerAccount User;
    public string this[string key] { get { string v; return Form.TryGetValue(key, out v) ? v : string.Empty; } }
    /// <summary>The quest list sent along, each entry naming a quest_id.</summary>
    public JSONObject Quests { get { return Form.ContainsKey("quests") ? new JSONObject(Form["quests"]) : JSONObject.arr; } }
}

public partial class ServerAccount
{
    public string Id, Email, Token, Password = string.Empty, GoogleId;
    public bool IsGuest, Rated;
    public int Gold = 1000, Gem = 20, Honor;
    public int LoginGiftDay = 1;
    public DateTime LastGiftDay = DateTime.MinValue;
    public List<JSONObject> Characters = new List<JSONObject>();
}

public partial class GameServer
{
    public readonly string DataFolder;
    public readonly JSONObject Settings;
    public readonly List<ServerAccount> Accounts = new List<ServerAccount>();
    readonly Dictionary<string, MethodInfo> routes = new Dictionary<string, MethodInfo>();
    int nextId = 1;

    public static string DefaultDataFolder
    {
        get
        {
            string folder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            return string.IsNullOrEmpty(folder) ? Path.Combine(AppContext.BaseDirectory, "GameServerData") : folder;
        }
    }

    /// <summary>A server on its data folder; with a state file that exists, its state is read back instead of seeded.</summary>
    public GameServer(string dataFolder = null, string stateFile = null)
    {
        DataFolder = dataFolder ?? DefaultDataFolder;
        StateFile = stateFile;
        Settings = Config("settings.json");
        foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            RouteAttribute route = m.GetCustomAttribute<RouteAttribute>();
            if (route != null) routes[route.Path] = m;
        }
        if (StateFile != null && File.Exists(StateFile)) LoadState();
        else Seed();
    }

    public JSONObject Config(string file) { return new JSONObject(File.ReadAllText(Path.Combine(DataFolder, file))); }
    public string NewId(string prefix) { return prefix + (nextId++); }

    /// <summary>What WWW hands over: null for an address that is not this server's.</summary>
    public WWWResponse Handle(string url, Dictionary<string, string> form)
    {
        string prefix = Constants.SERVER_URL + "/";
        if (!url.StartsWith(prefix)) return null;
        string path = url.Substring(prefix.Length);
        if (form == null) return Get(path);

        MethodInfo handler;
        if (!routes.TryGetValue(path, out handler)) return new WWWResponse(404, "Not Found");
        ServerRequest request = new ServerRequest { Form = form };
        request.User = Accounts.Find(a => a.Token == request["token"] && a.Token != string.Empty);
        JSONObject answer = handler.GetCustomAttribute<RouteAttribute>().Auth && request.User == null
            ? Fail("Please log in again")
            : (JSONObject)handler.Invoke(this, new object[] { request });
        if (request.User != null) NoteQuestProgress(request.User);
        if (StateFile != null) SaveState();
        return new WWWResponse(200, answer.ToString());
    }

    /// <summary>The config list with each file's MD5, the config files themselves and the main menu banner (banner.jpg).</summary>
    WWWResponse Get(string path)
    {
        if (path == "_config_files")
        {
            JSONObject list = JSONObject.arr;
            foreach (JSONObject file in Settings["files"].list)
            {
                JSONObject entry = new JSONObject();
                entry.AddField("url", file.str);
                string local = Path.Combine(DataFolder, file.str);
                entry.AddField("md5", File.Exists(local) ? Md5(File.ReadAllBytes(local)) : string.Empty);
                list.Add(entry);
            }
            JSONObject answer = new JSONObject();
            answer.AddField("game_version", Settings["game_version"]);
            if (Settings.HasField("event")) answer.AddField("event", Settings["event"]);
            answer.AddField("settings", list);
            return new WWWResponse(200, answer.ToString());
        }
        foreach (JSONObject file in Settings["files"].list)
            if ((file.str == path || path == "banner.jpg") && File.Exists(Path.Combine(DataFolder, path)))
                return new WWWResponse { Body = File.ReadAllBytes(Path.Combine(DataFolder, path)) };
        return new WWWResponse(404, "Not Found");
    }

    static string Md5(byte[] data)
    {
        using (MD5 md5 = MD5.Create())
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in md5.ComputeHash(data)) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }

    public static JSONObject Ok()
    {
        JSONObject answer = new JSONObject();
        answer.AddField("status", "success");
        return answer;
    }

    public static JSONObject Fail(string error)
    {
        JSONObject answer = new JSONObject();
        answer.AddField("status", "fail");
        answer.AddField("errors", error);
        return answer;
    }

    public ServerAccount NewAccount(bool guest)
    {
        ServerAccount account = new ServerAccount { Id = NewId("u"), IsGuest = guest, Token = Guid.NewGuid().ToString("N") };
        account.Email = guest ? account.Id + "@guest" : account.Id + "@mail";
        // Seeded players stay last, so the first account signed up is Accounts[0].
        Accounts.Insert(Accounts.Count - seeded, account);
        return account;
    }

    public JSONObject Character(ServerAccount account, string characterID)
    {
        return account.Characters.Find(c => c["id"].str == characterID);
    }

    /// <summary>The character and the account that owns it, from any account.</summary>
    public JSONObject FindCharacter(string characterID, out ServerAccount owner)
    {
        foreach (ServerAccount account in Accounts)
        {
            JSONObject character = Character(account, characterID);
            if (character != null) { owner = account; return character; }
        }
        owner = null;
        return null;
    }

    public static int Level(JSONObject expTable, float exp)
    {
        for (int i = 0; i < expTable.Count; i++) if (exp < expTable[i].f) return i;
        return expTable.Count - 1;
    }

    /// <summary>
    /// A new level-1 character of a class (lower-case name), in the shape the game reads: the
    /// class's skills (active ones equipped), a starter weapon and armor equipped, a default avatar.
    /// </summary>
    public JSONObject NewCharacter(string name, string classKey)
    {
        JSONObject c = new JSONObject();
        c.AddField("id", NewId("c"));
        c.AddField("name", name);
        c.AddField("exp", 0);
        JSONObject classType = new JSONObject();
        classType.AddField("en", char.ToUpper(classKey[0]) + classKey.Substring(1));
        c.AddField("class_type", classType);
        DateTime now = DateTime.UtcNow;
        JSONObject full = new JSONObject();
        full.AddField("year", now.Year); full.AddField("month", now.Month); full.AddField("day", now.Day);
        full.AddField("hour", now.Hour); full.AddField("min", now.Minute); full.AddField("sec", now.Second);
        c.AddField("energy_will_be_full_at", full);
        c.AddField("bonus_energy", 0);
        c.AddField("energy_turn_available", Constants.ENERGY_BUY_TURN);
        c.AddField("rank", 100 + nextId);
        c.AddField("rank_game_played", 0);
        c.AddField("rank_game_available", 5);
        c.AddField("item_slots", 20);

        JSONObject skills = new JSONObject();
        JSONObject active = JSONObject.arr, passive = JSONObject.arr;
        JSONObject skillConfigs = Config("skills_info.json");
        int order = 1;
        foreach (JSONObject s in skillConfigs["active_skills"].list)
        {
            if (s["class"].str != classKey) continue;
            JSONObject skill = new JSONObject();
            skill.AddField("id", NewId("cs")); skill.AddField("type_id", s["id"].str);
            skill.AddField("level", 1); skill.AddField("order", order++);
            active.Add(skill);
        }
        foreach (JSONObject s in skillConfigs["passive_skills"].list)
        {
            JSONObject skill = new JSONObject();
            skill.AddField("id", NewId("cp")); skill.AddField("type_id", s["id"].str); skill.AddField("level", 1);
            passive.Add(skill);
        }
        skills.AddField("active", active);
        skills.AddField("passive", passive);
        c.AddField("skills", skills);

        JSONObject items = JSONObject.arr;
        foreach (JSONObject type in Config("item_type.json").list)
        {
            bool weapon = type["item_type"].str == "weapon";
            if ((weapon && type["character_class"].str != classKey) || (type["item_type"].str != "armor" && !weapon)) continue;
            bool taken = false;
            foreach (JSONObject it in items.list) if (ItemTypeOf(it)["item_type"].str == type["item_type"].str) taken = true;
            if (!taken) items.Add(NewItem(type["id"].str, 1, true));
        }
        c.AddField("items", items);

        JSONObject avatars = JSONObject.arr;
        JSONObject avatar = new JSONObject();
        avatar.AddField("id", NewId("av"));
        JSONObject avatarName = new JSONObject();
        avatarName.AddField("en", "Default " + classType["en"].str);
        avatar.AddField("name", avatarName);
        avatar.AddField("is_defaut_avatar", true);
        avatar.AddField("is_equipped", true);
        avatar.AddField("character_class", classKey);
        avatar.AddField("sell_price", 0);
        avatar.AddField("sell_currency", "gold");
        avatar.AddField("effects", JSONObject.arr);
        avatars.Add(avatar);
        c.AddField("avatars", avatars);
        c.AddField("materials", JSONObject.arr);
        c.AddField("soul_stones", JSONObject.arr);
        c.AddField("character_scene_modes", JSONObject.arr);
        return c;
    }

    public JSONObject NewItem(string typeID, int star, bool equipped)
    {
        JSONObject item = new JSONObject();
        item.AddField("id", NewId("i"));
        item.AddField("item_type_id", typeID);
        item.AddField("is_equipped", equipped);
        item.AddField("star", star);
        item.AddField("exp", 0);
        item.AddField("no_required_level", false);
        item.AddField("item_effects", JSONObject.arr);
        return item;
    }

    public JSONObject ItemTypeOf(JSONObject item)
    {
        foreach (JSONObject type in Config("item_type.json").list)
            if (type["id"].str == item["item_type_id"].str) return type;
        return null;
    }

    int seeded;

    /// <summary>Seed players from players.json, when the data folder has one: [{name, class, exp}].</summary>
    void Seed()
    {
        if (!File.Exists(Path.Combine(DataFolder, "players.json"))) return;
        foreach (JSONObject p in Config("players.json").list)
        {
            ServerAccount account = NewAccount(false);
            account.Password = "secret";
            JSONObject character = NewCharacter(p["name"].str, p["class"].str);
            character.SetField("exp", p["exp"].f);
            account.Characters.Add(character);
        }
        seeded = Accounts.Count;
    }

    JSONObject LoginAnswer(ServerAccount account)
    {
        JSONObject answer = Ok();
        JSONObject user = new JSONObject();
        user.AddField("id", account.Id);
        user.AddField("email", account.Email);
        user.AddField("token", account.Token);
        user.AddField("is_guest", account.IsGuest);
        user.AddField("gold", account.Gold);
        user.AddField("gem", account.Gem);
        user.AddField("honor", account.Honor);
        user.AddField("can_receive_login_gift", account.LastGiftDay != DateTime.UtcNow.Date);
        user.AddField("login_gift_day", account.LoginGiftDay);
        user.AddField("rated", account.Rated);
        answer.AddField("user", user);
        answer.AddField("server_time", DateTime.UtcNow.ToString("o"));
        JSONObject characters = JSONObject.arr;
        foreach (JSONObject c in account.Characters) characters.Add(c);
        answer.AddField("characters", characters);
        return answer;
    }

    [Route("register_guest", Auth = false)]
    JSONObject RegisterGuest(ServerRequest r) { return LoginAnswer(NewAccount(true)); }

    [Route("login", Auth = false)]
    JSONObject Login(ServerRequest r)
    {
        ServerAccount account = Accounts.Find(a => a.Email == r["email"] && a.Token == r["login_token"]);
        return account == null ? Fail("Wrong email or token") : LoginAnswer(account);
    }
}
