// Stand-in for the game server (see GameServer.cs): the arena. Every character has a rank, 1 at
// the top; a won attack on a better rank swaps the two ranks. A fight spends one of the attacker's
// attacks, gives honor and leaves a report on both sides. The leaderboard's honor rewards are paid
// by rank band when the week is over. Other players' characters are shown on request.
using System;
using System.Collections.Generic;

public partial class GameServer
{
    public const int ArenaWinHonor = 10, ArenaLoseHonor = 2, ArenaRewardDays = 7;
    /// <summary>The last rank of each reward band (1st, 2nd, 3rd, 4-10 ... 151-200) and its honor.</summary>
    static readonly int[] RewardBandEnds = { 1, 2, 3, 10, 20, 50, 100, 150, 200 };
    static readonly int[] RewardBandHonor = { 500, 400, 300, 200, 150, 100, 50, 30, 20 };
    public DateTime ArenaRewardAt = DateTime.UtcNow.AddDays(ArenaRewardDays);
    /// <summary>Each character's reports, newest first.</summary>
    readonly Dictionary<string, List<JSONObject>> arenaReports = new Dictionary<string, List<JSONObject>>();

    /// <summary>Every character, best first, their ranks renumbered 1, 2, 3...</summary>
    public List<JSONObject> Ranking()
    {
        List<JSONObject> all = new List<JSONObject>();
        foreach (ServerAccount a in Accounts) all.AddRange(a.Characters);
        all.Sort((x, y) => x["rank"].f.CompareTo(y["rank"].f));
        for (int i = 0; i < all.Count; i++) all[i].SetField("rank", i + 1);
        return all;
    }

    JSONObject ArenaEntry(JSONObject c)
    {
        JSONObject e = new JSONObject();
        e.AddField("id", c["id"].str);
        e.AddField("name", c["name"].str);
        e.AddField("level", Level(Config("character_class_level.json"), c["exp"].f));
        e.AddField("rank", c["rank"].f);
        e.AddField("class_type", c["class_type"]);
        return e;
    }

    /// <summary>The bands' rewards and the seconds left; a week over pays the bands first.</summary>
    JSONObject ArenaRewards()
    {
        if (DateTime.UtcNow >= ArenaRewardAt)
        {
            List<JSONObject> ranking = Ranking();
            for (int i = 0; i < ranking.Count && i < 200; i++)
            {
                ServerAccount owner;
                FindCharacter(ranking[i]["id"].str, out owner);
                owner.Honor += RewardBandHonor[Array.FindIndex(RewardBandEnds, end => i < end)];
            }
            ArenaRewardAt = DateTime.UtcNow.AddDays(ArenaRewardDays);
        }
        JSONObject rewards = new JSONObject();
        for (int i = 0; i < RewardBandHonor.Length; i++) rewards.AddField("reward" + (i + 1), RewardBandHonor[i]);
        rewards.AddField("timeleft", (int)(ArenaRewardAt - DateTime.UtcNow).TotalSeconds);
        // The game counts days+1 whole days when the time left is gone.
        rewards.AddField("days", ArenaRewardDays - 1);
        return rewards;
    }

    List<JSONObject> Reports(JSONObject character)
    {
        List<JSONObject> list;
        if (!arenaReports.TryGetValue(character["id"].str, out list)) arenaReports[character["id"].str] = list = new List<JSONObject>();
        return list;
    }

    [Route("arena/info")]
    JSONObject ArenaInfo(ServerRequest r)
    {
        List<JSONObject> ranking = Ranking();
        JSONObject character = Character(r.User, r["character_id"]);
        if (character == null) return Fail("No such character");
        r.User.ArenaReportUnread = false;
        JSONObject answer = Ok(), leaders = JSONObject.arr, reports = JSONObject.arr;
        for (int i = 0; i < ranking.Count && i < 10; i++) leaders.Add(ArenaEntry(ranking[i]));
        foreach (JSONObject report in Reports(character)) reports.Add(report);
        answer.AddField("rewards", ArenaRewards());
        answer.AddField("leaderboard", leaders);
        answer.AddField("reports", reports);
        answer.AddField("rank", character["rank"].f);
        answer.AddField("rank_game_available", character["rank_game_available"].f);
        return answer;
    }

    /// <summary>The three characters of other players nearest the player's rank (the better one on a tie).</summary>
    [Route("arena/find_opponent")]
    JSONObject FindOpponent(ServerRequest r)
    {
        List<JSONObject> ranking = Ranking();
        JSONObject character = Character(r.User, r["character_id"]);
        if (character == null) return Fail("No such character");
        float rank = character["rank"].f;
        ranking.RemoveAll(c => r.User.Characters.Contains(c));
        ranking.Sort((x, y) => Math.Abs(x["rank"].f - rank) != Math.Abs(y["rank"].f - rank)
            ? Math.Abs(x["rank"].f - rank).CompareTo(Math.Abs(y["rank"].f - rank)) : x["rank"].f.CompareTo(y["rank"].f));
        JSONObject answer = Ok(), opponents = JSONObject.arr;
        for (int i = 0; i < ranking.Count && i < 3; i++) opponents.Add(ArenaEntry(ranking[i]));
        answer.AddField("opponents", opponents);
        return answer;
    }

    [Route("character/info")]
    JSONObject CharacterInfo(ServerRequest r)
    {
        ServerAccount owner;
        JSONObject character = FindCharacter(r["character_id"], out owner);
        if (character == null) return Fail("No such character");
        JSONObject answer = Ok();
        answer.AddField("character", character);
        return answer;
    }

    /// <summary>The player's character and another player's one, when an attack is left.</summary>
    JSONObject Fighters(ServerRequest r, out JSONObject character, out JSONObject opponent)
    {
        ServerAccount owner;
        character = Character(r.User, r["character_id"]);
        opponent = FindCharacter(r["opponent_id"], out owner);
        if (character == null || opponent == null || owner == r.User) return Fail("No such character");
        return character["rank_game_available"].f < 1 ? Fail("Out of game") : null;
    }

    [Route("arena/start")]
    JSONObject StartArena(ServerRequest r)
    {
        JSONObject character, opponent;
        JSONObject answer = Fighters(r, out character, out opponent) ?? Ok();
        if (answer["status"].str == "success") answer.AddField("opponent", opponent);
        return answer;
    }

    [Route("arena/finish")]
    JSONObject FinishArena(ServerRequest r)
    {
        JSONObject character, opponent;
        JSONObject refused = Fighters(r, out character, out opponent);
        if (refused != null) return refused;
        bool won = bool.Parse(r["win"]);
        int honor = won ? ArenaWinHonor : ArenaLoseHonor;
        ArenaFight(character, opponent, won);
        r.User.Honor += honor;
        character.SetField("rank_game_available", character["rank_game_available"].f - 1);
        character.SetField("rank_game_played", character["rank_game_played"].f + 1);
        JSONObject answer = Ok();
        foreach (string field in new[] { "rank", "rank_game_available", "rank_game_played" }) answer.AddField(field, character[field].f);
        answer.AddField("honor", r.User.Honor);
        answer.AddField("honor_gained", honor);
        return answer;
    }

    /// <summary>
    /// An attack's outcome: a won attack on a better rank swaps the ranks; each side gets a report
    /// (the attacker's revenges on the defender are used up), and a beaten defender a revenge.
    /// </summary>
    public void ArenaFight(JSONObject attacker, JSONObject defender, bool won)
    {
        Ranking();
        float a = attacker["rank"].f, d = defender["rank"].f;
        if (won && d < a)
        {
            attacker.SetField("rank", d);
            defender.SetField("rank", a);
        }
        foreach (JSONObject old in Reports(attacker)) if (old["opponent_id"].str == defender["id"].str) old.SetField("can_revenge", false);
        AddReport(attacker, defender, false, won);
        AddReport(defender, attacker, true, !won);
        ServerAccount owner;
        FindCharacter(defender["id"].str, out owner);
        owner.ArenaReportUnread = true;
    }

    void AddReport(JSONObject player, JSONObject opponent, bool attacked, bool won)
    {
        JSONObject report = new JSONObject();
        report.AddField("opponent_id", opponent["id"].str);
        report.AddField("opponent_name", opponent["name"].str);
        report.AddField("opponent_rank", opponent["rank"].f);
        report.AddField("player_rank", player["rank"].f);
        report.AddField("is_attacked", attacked);
        report.AddField("is_won", won);
        report.AddField("can_revenge", attacked && !won);
        List<JSONObject> reports = Reports(player);
        reports.Insert(0, report);
        if (reports.Count > 10) reports.RemoveAt(10);
    }

    [Route("arena/buy_attack_turn")]
    JSONObject BuyAttackTurn(ServerRequest r)
    {
        JSONObject character = Character(r.User, r["character_id"]);
        if (character == null) return Fail("No such character");
        if (r.User.Gem < Constants.PRICE_ENGAGEMENT_BUY_ATTACK_TURN) return Fail("Not enough gem");
        r.User.Gem -= Constants.PRICE_ENGAGEMENT_BUY_ATTACK_TURN;
        character.SetField("rank_game_available", character["rank_game_available"].f + 1);
        JSONObject answer = Ok();
        answer.AddField("quest_progress", QuestProgress(r));
        return answer;
    }

    [Route("arena/leaderboard_reward")]
    JSONObject LeaderboardReward(ServerRequest r)
    {
        JSONObject answer = Ok();
        answer.AddField("rewards", ArenaRewards());
        return answer;
    }
}
