// Stand-in for the game server's map, quest, login gift and rating requests. Quests are read from
// data/quests.json; each account keeps its quest counts and claimed quests (daily ones per day):
// the kills a stage finish reports, and for gold and gem quests the most gold or gems it has owned.
using System;
using System.Collections.Generic;

public partial class ServerAccount
{
    /// <summary>Set by whatever records an unread arena report, and a free shop box to open (a new account has one).</summary>
    public bool ArenaReportUnread, FreeBox = true;
    /// <summary>Progress of the quests: kills reported, the most gold or gems owned.</summary>
    public Dictionary<string, int> QuestCount = new Dictionary<string, int>();
    public HashSet<string> QuestsClaimed = new HashSet<string>();
}

public partial class GameServer
{
    public const int RateGems = 10;

    [Route("map/notification")]
    JSONObject MapNotification(ServerRequest r)
    {
        JSONObject answer = Ok();
        answer.AddField("arena_notification", r.User.ArenaReportUnread);
        answer.AddField("box_free", r.User.FreeBox);
        return answer;
    }

    JSONObject QuestConfigs(bool daily) { return Config("quests.json")[daily ? "daily_quests" : "quests"]; }

    static string ClaimKey(JSONObject quest, bool daily) { return quest["id"].str + (daily ? DateTime.UtcNow.ToString("@yyyyMMdd") : string.Empty); }

    /// <summary>How far the account is in a quest, at most its unit; a gold or gem quest keeps the most it has reached.</summary>
    public int QuestProgressOf(ServerAccount account, JSONObject quest)
    {
        string id = quest["id"].str, type = quest.HasField("type") ? quest["type"].str : string.Empty;
        int progress;
        if (!account.QuestCount.TryGetValue(id, out progress)) progress = quest.HasField("progress") ? (int)quest["progress"].f : 0;
        if (type == "HAS_GOLD" || type == "HAS_GEM") account.QuestCount[id] = progress = Math.Max(progress, type == "HAS_GOLD" ? account.Gold : account.Gem);
        return Math.Min(progress, (int)quest["unit"].f);
    }

    /// <summary>After each request: the gold and gem quests note what the account owns now.</summary>
    void NoteQuestProgress(ServerAccount account)
    {
        foreach (JSONObject q in QuestConfigs(false).list) QuestProgressOf(account, q);
    }

    /// <summary>A stage finish's kills ("progress" of each quest sent) added to the account; answers the new totals.</summary>
    JSONObject AddKills(ServerRequest r)
    {
        foreach (JSONObject sent in r.Quests.list)
        {
            int count;
            r.User.QuestCount.TryGetValue(sent["quest_id"].str, out count);
            r.User.QuestCount[sent["quest_id"].str] = count + (int)sent["progress"].f;
        }
        return QuestProgress(r);
    }

    /// <summary>The quest config with the account's progress and state, as ModelQuest and ModelDailyQuest read it.</summary>
    JSONObject WithState(ServerAccount account, JSONObject quest, bool daily)
    {
        int progress = QuestProgressOf(account, quest);
        string state = account.QuestsClaimed.Contains(ClaimKey(quest, daily)) ? "Rewarded" : progress >= (int)quest["unit"].f ? "Completed"
            : !daily ? "In progress" : progress > 0 ? "Incompleted" : "Initial";
        quest.SetField("progress", progress);
        quest.SetField("state", state);
        return quest;
    }

    [Route("quest/list")]
    JSONObject QuestList(ServerRequest r)
    {
        JSONObject answer = Ok(), quests = JSONObject.arr, daily = JSONObject.arr;
        foreach (JSONObject q in QuestConfigs(false).list) quests.Add(WithState(r.User, q, false));
        foreach (JSONObject q in QuestConfigs(true).list) daily.Add(WithState(r.User, q, true));
        answer.AddField("quests", quests);
        answer.AddField("daily_quests", daily);
        return answer;
    }

    /// <summary>The answer's "quest_progress": {quest_id, progress} for each quest the request sent.</summary>
    public JSONObject QuestProgress(ServerRequest r)
    {
        JSONObject list = JSONObject.arr;
        foreach (JSONObject sent in r.Quests.list)
        {
            JSONObject quest = QuestConfigs(false).list.Find(q => q["id"].str == sent["quest_id"].str);
            if (quest == null) continue;
            JSONObject entry = new JSONObject();
            entry.AddField("quest_id", quest["id"].str);
            entry.AddField("progress", QuestProgressOf(r.User, quest));
            list.Add(entry);
        }
        return list;
    }

    void AddCurrency(ServerAccount account, string type, int amount)
    {
        if (type == "gold") account.Gold += amount;
        else if (type == "gem") account.Gem += amount;
        else if (type == "honor") account.Honor += amount;
    }

    /// <summary>A completed quest's reward: {type, amount}, added to the account.</summary>
    JSONObject Claim(ServerRequest r, bool daily)
    {
        JSONObject quest = QuestConfigs(daily).list.Find(q => q["id"].str == r["quest_id"]);
        if (quest == null) return Fail("Quest not found");
        string state = WithState(r.User, quest, daily)["state"].str;
        if (state == "Rewarded") return Fail("Reward already claimed");
        if (state != "Completed") return Fail("Quest not completed yet");
        r.User.QuestsClaimed.Add(ClaimKey(quest, daily));
        AddCurrency(r.User, quest["reward_unit"].str, (int)quest["reward"].f);
        JSONObject answer = Ok();
        answer.AddField("type", quest["reward_unit"].str);
        answer.AddField("amount", quest["reward"].f);
        answer.AddField("quest_progress", QuestProgress(r));
        return answer;
    }

    [Route("quest/claim")]
    JSONObject ClaimQuest(ServerRequest r) { return Claim(r, false); }

    [Route("quest/claim_daily")]
    JSONObject ClaimDailyQuest(ServerRequest r) { return Claim(r, true); }

    /// <summary>
    /// Today's gift (all_items' login_gift of the account's day), once a day: gold, gem or honor
    /// as an amount, materials and soul stones as the new items, added to the character.
    /// </summary>
    [Route("login_gift")]
    JSONObject LoginGift(ServerRequest r)
    {
        ServerAccount account = r.User;
        if (account.LastGiftDay == DateTime.UtcNow.Date) return Fail("You have already received today's gift");
        JSONObject items = Config("all_items.json"), gifts = items["login_gift"];
        JSONObject gift = gifts.list.Find(g => (int)g["day"].f == account.LoginGiftDay), character = Character(account, r["character_id"]);
        if (gift == null || character == null) return Fail("No gift today");
        account.LastGiftDay = DateTime.UtcNow.Date;
        account.LoginGiftDay = account.LoginGiftDay % gifts.Count + 1;

        string type = gift["type"].str;
        int amount = (int)gift["amount"].f;
        JSONObject answer = Ok();
        if (type == "material" || type == "stone")
        {
            JSONObject added = JSONObject.arr;
            for (int i = 0; i < amount; i++)
            {
                JSONObject item = new JSONObject(type == "stone" ? "{}" : items["material"].list.Find(m => m["name"]["en"].str == gift["name"]["en"].str).ToString());
                item.SetField("id", NewId(type == "stone" ? "ss" : "m"));
                character[type == "stone" ? "soul_stones" : "materials"].Add(item);
                added.Add(item);
            }
            answer.AddField(type, added);
        }
        else
        {
            AddCurrency(account, type, amount);
            answer.AddField(type, amount);
        }
        answer.AddField("quest_progress", QuestProgress(r));
        return answer;
    }

    /// <summary>The rating reward, once: the account's new gem total.</summary>
    [Route("rate")]
    JSONObject Rate(ServerRequest r)
    {
        if (r.User.Rated) return Fail("You have already rated the game");
        r.User.Rated = true;
        r.User.Gem += RateGems;
        JSONObject answer = Ok();
        answer.AddField("gem", r.User.Gem);
        return answer;
    }
}
