// Stand-in for the game server (see GameServer.cs): the co-op boss cave (the highest boss stage a
// character reached, and its party of allies: other accounts' characters), the co-op finish and
// friend requests.
using System.Collections.Generic;
using System.Linq;

public partial class ServerAccount
{
    /// <summary>Own character id to the id of the highest boss stage it reached (none before its first win).</summary>
    public Dictionary<string, string> BossStage = new Dictionary<string, string>();
}

public partial class GameServer
{
    [Route("boss_cave")]
    JSONObject BossCave(ServerRequest r)
    {
        JSONObject character = Character(r.User, r["character_id"]);
        if (character == null) return Fail("No such character");
        JSONObject answer = Ok();
        string stage;
        if (r.User.BossStage.TryGetValue(character["id"].str, out stage)) answer.AddField("max_boss_stage", stage);
        JSONObject allies = JSONObject.arr;
        foreach (JSONObject ally in Allies(r.User)) allies.Add(ally);
        answer.AddField("allies", allies);
        answer.AddField("boost_health", 0);
        answer.AddField("boost_attack", 0);
        return answer;
    }

    /// <summary>
    /// Two characters of other accounts, one of each class where there are both; with no other
    /// account holding a character, menu.json's accounts join first.
    /// </summary>
    List<JSONObject> Allies(ServerAccount user)
    {
        if (!Accounts.Exists(a => a != user && a.Characters.Count > 0)) Menu();
        List<JSONObject> others = Accounts.Where(a => a != user).SelectMany(a => a.Characters).ToList();
        return others.GroupBy(c => c["class_type"]["en"].str).Select(g => g.First()).Concat(others).Distinct().Take(2).ToList();
    }

    /// <summary>
    /// A won boss stage: its EXP and gold, boss points shared by the damage the character dealt of
    /// the bosses' whole HP, and the next stage reached.
    /// </summary>
    [Route("coop/finish")]
    JSONObject FinishCoop(ServerRequest r)
    {
        JSONObject character = Character(r.User, r["character_id"]);
        JSONObject stages = Config("boss_stage.json");
        JSONObject stage = stages.list.Find(s => s["id"].str == r["scene"]);
        if (character == null || stage == null) return Fail("No such character or boss stage");
        character.SetField("exp", character["exp"].f + int.Parse(r["exp"]));
        r.User.Gold += int.Parse(r["gold"]);

        JSONObject damage = new JSONObject(r["damage"]);
        JSONObject own = damage[character["id"].str], total = damage["total_blood"];
        int bp = own != null && total != null && total.f > 0 ? (int)(stage["boss_point"].f * System.Math.Min(1f, own.f / total.f) + 0.5f) : 0;
        character.SetField("bp", (character.HasField("bp") ? character["bp"].f : 0) + bp);

        JSONObject next = stages.list.Find(s => s["stage"].f == stage["stage"].f + 1) ?? stage;
        string reached;
        if (!r.User.BossStage.TryGetValue(character["id"].str, out reached) || stages.list.Find(s => s["id"].str == reached)["stage"].f < next["stage"].f)
            r.User.BossStage[character["id"].str] = next["id"].str;

        JSONObject answer = Ok();
        answer.AddField("gold", r.User.Gold);
        answer.AddField("gem", r.User.Gem);
        answer.AddField("items", JSONObject.arr);
        answer.AddField("character_scene_modes", character["character_scene_modes"]);
        answer.AddField("max_boss_stage", r.User.BossStage[character["id"].str]);
        answer.AddField("bp", character["bp"].f);
        answer.AddField("quest_progress", AddKills(r));
        return answer;
    }

    /// <summary>A request from a character to the one named friend_name; refused when already sent or already friends.</summary>
    [Route("friend/request")]
    JSONObject SendFriendRequest(ServerRequest r)
    {
        JSONObject from = Character(r.User, r["character_id"]);
        ServerAccount owner;
        JSONObject to = Named(r["friend_name"], out owner);
        if (from == null || to == null || owner == r.User) return Fail("No such player");
        Inbox(owner);
        List<string> friends;
        if (owner.FriendRequests.Exists(q => q["request_id"].str == from["id"].str && q["own_character_id"].str == to["id"].str)
            || (owner.Friends.TryGetValue(to["id"].str, out friends) && friends.Contains(from["id"].str)))
            return Fail("Friend request already sent");
        RequestFriend(from, owner, to);
        return Ok();
    }
}
