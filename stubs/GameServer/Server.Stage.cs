// Stand-in for the game server (see GameServer.cs): a story stage's finish and reviving.
using System;

public partial class GameServer
{
    static readonly Random chestRoll = new Random();

    /// <summary>Keeps the stage's EXP, gold, gems and quest kills, opens its chests into items, and marks it played.</summary>
    [Route("scene/finish")]
    JSONObject FinishScene(ServerRequest r)
    {
        JSONObject character = Character(r.User, r["character_id"]);
        if (character == null) return Fail("No such character");
        character.SetField("exp", character["exp"].f + int.Parse(r["exp"]));
        r.User.Gold += int.Parse(r["gold"]);
        r.User.Gem += int.Parse(r["gem"]);

        JSONObject items = JSONObject.arr;
        string classKey = character["class_type"]["en"].str.ToLower();
        JSONObject types = Config("item_type.json");
        for (int i = int.Parse(r["chest"]); i > 0; i--)
        {
            JSONObject type = types[chestRoll.Next(types.Count)];
            if (type["item_type"].str == "weapon" && type["character_class"].str != classKey) { i++; continue; }
            JSONObject item = NewItem(type["id"].str, 1 + chestRoll.Next(3), false);
            character["items"].Add(item);
            items.Add(item);
        }

        bool played = false;
        foreach (JSONObject mode in character["character_scene_modes"].list) played |= mode["scene"].str == r["scene"];
        if (!played)
        {
            JSONObject mode = new JSONObject();
            mode.AddField("scene", r["scene"]);
            mode.AddField("mode", 1);
            character["character_scene_modes"].Add(mode);
        }

        JSONObject answer = Ok();
        answer.AddField("gold", r.User.Gold);
        answer.AddField("gem", r.User.Gem);
        answer.AddField("items", items);
        answer.AddField("character_scene_modes", character["character_scene_modes"]);
        answer.AddField("quest_progress", AddKills(r));
        return answer;
    }

    [Route("revive")]
    JSONObject Revive(ServerRequest r)
    {
        int price = int.Parse(r["gem"]);
        if (r.User.Gem < price) return Fail("Not enough gem");
        r.User.Gem -= price;
        JSONObject answer = Ok();
        answer.AddField("gem", r.User.Gem);
        return answer;
    }
}
