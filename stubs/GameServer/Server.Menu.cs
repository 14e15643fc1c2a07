// Stand-in for the game server (see GameServer.cs): characters made and deleted, gift codes, the
// inbox (messages, gifts, friend requests), the chat log and Google sign-in. data/menu.json holds
// the gift codes, a Google-linked account (password "secret"), every inbox's first letters and the
// chat's first lines; it is read on the first of these requests.
using System;
using System.Collections.Generic;

public partial class ServerAccount
{
    public HashSet<string> UsedCodes = new HashSet<string>();
    /// <summary>Null until the inbox is first asked for. Each letter keeps its time in "at".</summary>
    public List<JSONObject> Messages, Gifts, FriendRequests;
    public DateTime InboxRead = DateTime.MinValue;
    /// <summary>Own character id to the ids of its friends.</summary>
    public Dictionary<string, List<string>> Friends = new Dictionary<string, List<string>>();
}

public partial class GameServer
{
    JSONObject menu;
    public readonly List<JSONObject> ChatLog = new List<JSONObject>();

    /// <summary>menu.json, read once; its accounts join the server then.</summary>
    JSONObject Menu()
    {
        if (menu != null) return menu;
        menu = Config("menu.json");
        foreach (JSONObject a in menu["accounts"].list)
        {
            ServerAccount account = NewAccount(false);
            account.Password = "secret";
            account.GoogleId = a["google_id"].str;
            foreach (JSONObject c in a["characters"].list)
            {
                JSONObject character = NewCharacter(c["name"].str, c["class"].str);
                character.SetField("exp", c["exp"].f);
                account.Characters.Add(character);
            }
        }
        ServerAccount owner;
        foreach (JSONObject line in menu["chat"].list) Chat(Named(line["name"].str, out owner), line["message"].str, line["color"].str);
        return menu;
    }

    public JSONObject Named(string name, out ServerAccount owner)
    {
        owner = Accounts.Find(a => a.Characters.Exists(c => c["name"].str == name));
        return owner == null ? null : owner.Characters.Find(c => c["name"].str == name);
    }

    public void Chat(JSONObject character, string message, string color)
    {
        JSONObject line = new JSONObject();
        line.AddField("character_id", character["id"].str);
        line.AddField("character_name", character["name"].str);
        line.AddField("message", message);
        line.AddField("color", color);
        ChatLog.Add(line);
    }

    [Route("character/create")]
    JSONObject CreateCharacter(ServerRequest r)
    {
        JSONObject classes = Config("character_class_info.json"), answer = Ok();
        string name = r["name"].Trim(), classKey = classes.keys.Find(k => classes[k]["id"].str == r["class_id"]);
        ServerAccount owner;
        Menu();
        if (classKey == null) return Fail("No such class");
        if (name.Length < 3 || name.Length > 12) return Fail("A name has 3 to 12 characters");
        if (Named(name, out owner) != null) return Fail("That name is taken");
        JSONObject character = NewCharacter(name, classKey);
        r.User.Characters.Add(character);
        Chat(character, "joined the game", "ffffff");
        answer.AddField("character", character);
        return answer;
    }

    [Route("character/delete")]
    JSONObject DeleteCharacter(ServerRequest r)
    {
        // A guest has no password to check (the game refuses an empty field before asking).
        if (r.User.Password != string.Empty && r["password"] != r.User.Password) return Fail("Wrong password");
        JSONObject character = Character(r.User, r["character_id"]);
        if (character == null) return Fail("No such character");
        r.User.Characters.Remove(character);
        return Ok();
    }

    /// <summary>Adds a gift's or a code's gold, gem and honor to the account; the answer tells the amounts.</summary>
    static JSONObject Give(ServerAccount account, JSONObject gift)
    {
        JSONObject answer = Ok();
        int gold = gift.HasField("gold") ? (int)gift["gold"].f : 0, gem = gift.HasField("gem") ? (int)gift["gem"].f : 0, honor = gift.HasField("honor") ? (int)gift["honor"].f : 0;
        account.Gold += gold; account.Gem += gem; account.Honor += honor;
        answer.AddField("gold", gold); answer.AddField("gem", gem); answer.AddField("honor", honor);
        return answer;
    }

    [Route("giftcode")]
    JSONObject GiftCode(ServerRequest r)
    {
        string code = r["code"].Trim().ToUpperInvariant();
        JSONObject gift = Menu()["gift_codes"][code];
        if (gift == null) return Fail("Invalid gift code");
        if (!r.User.UsedCodes.Add(code)) return Fail("This gift code has been used");
        JSONObject answer = Give(r.User, gift);
        answer.AddField("quest_progress", QuestProgress(r));
        return answer;
    }

    /// <summary>The account's inbox, filled from menu.json the first time: friend requests go to its first character.</summary>
    void Inbox(ServerAccount account)
    {
        if (account.Gifts != null) return;
        account.Messages = new List<JSONObject>();
        account.Gifts = new List<JSONObject>();
        account.FriendRequests = new List<JSONObject>();
        foreach (JSONObject m in Menu()["messages"].list) account.Messages.Add(Letter(m));
        foreach (JSONObject g in Menu()["gifts"].list)
        {
            JSONObject gift = Letter(g);
            gift.AddField("id", NewId("g"));
            account.Gifts.Add(gift);
        }
        ServerAccount owner;
        foreach (JSONObject n in Menu()["friend_requests"].list)
        {
            JSONObject from = Named(n.str, out owner);
            if (from != null && owner != account && account.Characters.Count > 0) RequestFriend(from, account, account.Characters[0]);
        }
    }

    static JSONObject Letter(JSONObject data)
    {
        JSONObject letter = new JSONObject(data.ToString());
        letter.AddField("at", DateTime.UtcNow.AddMinutes(-(data.HasField("minutes_ago") ? data["minutes_ago"].f : 0)).ToString("o"));
        return letter;
    }

    /// <summary>A friend request from a character to another account's character, in its inbox.</summary>
    public void RequestFriend(JSONObject from, ServerAccount toOwner, JSONObject to)
    {
        Inbox(toOwner);
        JSONObject request = Letter(new JSONObject());
        request.AddField("request_id", from["id"].str);
        request.AddField("request_name", from["name"].str);
        request.AddField("own_character_id", to["id"].str);
        request.AddField("own_character_name", to["name"].str);
        toOwner.FriendRequests.Add(request);
    }

    static DateTime At(JSONObject letter) { return DateTime.Parse(letter["at"].str, null, System.Globalization.DateTimeStyles.RoundtripKind); }

    [Route("notice/notification")]
    JSONObject NoticeNotification(ServerRequest r)
    {
        Inbox(r.User);
        Predicate<JSONObject> unread = l => At(l) > r.User.InboxRead;
        JSONObject answer = Ok();
        answer.AddField("mail_noti", r.User.Messages.Exists(unread) || r.User.Gifts.Exists(unread) || r.User.FriendRequests.Exists(unread));
        return answer;
    }

    /// <summary>The whole inbox, oldest first, each letter with how long ago it came.</summary>
    [Route("notice/all")]
    JSONObject AllNotice(ServerRequest r)
    {
        Inbox(r.User);
        r.User.InboxRead = DateTime.UtcNow;
        JSONObject answer = Ok();
        string[] names = { "messages", "gifts", "friend_request" };
        List<JSONObject>[] lists = { r.User.Messages, r.User.Gifts, r.User.FriendRequests };
        for (int i = 0; i < 3; i++)
        {
            JSONObject list = JSONObject.arr;
            foreach (JSONObject letter in lists[i])
            {
                TimeSpan ago = DateTime.UtcNow - At(letter);
                int n = (int)(ago.TotalHours >= 24 ? ago.TotalDays : ago.TotalMinutes >= 60 ? ago.TotalHours : ago.TotalMinutes);
                letter.SetField("delta_time", n + (ago.TotalHours >= 24 ? " day" : ago.TotalMinutes >= 60 ? " hour" : " minute") + (n == 1 ? " ago" : "s ago"));
                list.Add(letter);
            }
            answer.AddField(names[i], list);
        }
        return answer;
    }

    [Route("notice/receive_gift")]
    JSONObject ReceiveGift(ServerRequest r)
    {
        Inbox(r.User);
        JSONObject gift = r.User.Gifts.Find(g => g["id"].str == r["gift_id"]);
        if (gift == null) return Fail("This gift has been received");
        r.User.Gifts.Remove(gift);
        return Give(r.User, gift);
    }

    [Route("friend/accept")]
    JSONObject AcceptFriend(ServerRequest r) { return AnswerFriend(r, true); }

    [Route("friend/decline")]
    JSONObject DeclineFriend(ServerRequest r) { return AnswerFriend(r, false); }

    JSONObject AnswerFriend(ServerRequest r, bool accept)
    {
        Inbox(r.User);
        JSONObject request = r.User.FriendRequests.Find(q => q["request_id"].str == r["friend_id"] && q["own_character_id"].str == r["character_id"]);
        if (request == null) return Fail("No such friend request");
        r.User.FriendRequests.Remove(request);
        ServerAccount other;
        if (accept && FindCharacter(r["friend_id"], out other) != null)
        {
            Befriend(r.User, r["character_id"], r["friend_id"]);
            Befriend(other, r["friend_id"], r["character_id"]);
        }
        return Ok();
    }

    static void Befriend(ServerAccount account, string own, string friend)
    {
        List<string> friends;
        if (!account.Friends.TryGetValue(own, out friends)) account.Friends[own] = friends = new List<string>();
        if (!friends.Contains(friend)) friends.Add(friend);
    }

    /// <summary>The chat's lines, oldest first: a list, not an object with a status.</summary>
    [Route("chat/log")]
    JSONObject ChatLogAnswer(ServerRequest r)
    {
        JSONObject log = JSONObject.arr;
        Menu();
        foreach (JSONObject line in ChatLog) log.Add(line);
        return log;
    }

    /// <summary>
    /// Links the Google id to the account; when it already holds another account's characters, a
    /// conflict: those characters, for the player to choose whose data stays.
    /// </summary>
    [Route("google/login")]
    JSONObject LoginGoogle(ServerRequest r)
    {
        string googleID = r["google_id"];
        Menu();
        if (googleID == string.Empty) return Fail("No Google account");
        ServerAccount holder = Accounts.Find(a => a.GoogleId == googleID);
        JSONObject answer = Ok();
        bool conflict = holder != null && holder != r.User && holder.Characters.Count > 0;
        answer.AddField("conflict", conflict);
        if (!conflict)
        {
            if (holder != null) holder.GoogleId = null;
            r.User.GoogleId = googleID;
            return answer;
        }
        answer.AddField("old_user_id", r.User.Id);
        JSONObject characters = JSONObject.arr, expTable = Config("character_class_level.json");
        foreach (JSONObject c in holder.Characters)
        {
            JSONObject entry = new JSONObject();
            entry.AddField("name", c["name"].str);
            entry.AddField("level", Level(expTable, c["exp"].f));
            characters.Add(entry);
        }
        answer.AddField("user", characters);
        return answer;
    }

    /// <summary>The chosen account ("local": the one that asked, "server": the Google one) keeps the Google id and logs in.</summary>
    [Route("google/choose")]
    JSONObject ChooseGoogleData(ServerRequest r)
    {
        ServerAccount holder = Accounts.Find(a => a.GoogleId == r["google_id"] && r["google_id"] != string.Empty);
        ServerAccount local = Accounts.Find(a => a.Id == r["old_user_id"]);
        if (holder == null || local == null) return Fail("No such account");
        ServerAccount chosen = r["use_data"] == "server" ? holder : local;
        holder.GoogleId = null;
        chosen.GoogleId = r["google_id"];
        JSONObject answer = Ok();
        answer.AddField("email", chosen.Email);
        answer.AddField("token", chosen.Token);
        return answer;
    }
}
