// Stand-in for the game server's bag and payment requests: the character's goods, equip, sell for
// gold, buy a bag slot, and the payment packs (listed only: no payment is taken, nothing is bought).
public partial class GameServer
{
    /// <summary>The gold and the whole character, which the bag reads back after every request.</summary>
    JSONObject BagAnswer(ServerRequest r, JSONObject character)
    {
        JSONObject answer = Ok();
        answer.AddField("gold", r.User.Gold);
        answer.AddField("character", character);
        return answer;
    }

    /// <summary>The entry with the request's "id" in the character's list named by "kind".</summary>
    static JSONObject BagEntry(ServerRequest r, JSONObject character)
    {
        JSONObject list = character == null || r["kind"] == string.Empty ? null : character[r["kind"]];
        return list == null ? null : list.list.Find(e => e["id"].str == r["id"]);
    }

    [Route("bag")]
    JSONObject Bag(ServerRequest r)
    {
        JSONObject character = Character(r.User, r["character_id"]);
        return character == null ? Fail("No such character") : BagAnswer(r, character);
    }

    /// <summary>Equips an item (or avatar) and takes off the other one of its item type.</summary>
    [Route("bag/equip")]
    JSONObject Equip(ServerRequest r)
    {
        JSONObject character = Character(r.User, r["character_id"]);
        JSONObject entry = BagEntry(r, character);
        if (entry == null || (r["kind"] != "items" && r["kind"] != "avatars")) return Fail("No such item");
        bool item = r["kind"] == "items";
        foreach (JSONObject other in character[r["kind"]].list)
            if (!item || ItemTypeOf(other)["item_type"].str == ItemTypeOf(entry)["item_type"].str) other.SetField("is_equipped", false);
        entry.SetField("is_equipped", true);
        return BagAnswer(r, character);
    }

    /// <summary>
    /// Sells an item for its cost times SELL_ITEM_FACTOR, or a material, soul stone or avatar for
    /// its sell price, in gold. What is equipped is not sold.
    /// </summary>
    [Route("bag/sell")]
    JSONObject Sell(ServerRequest r)
    {
        JSONObject character = Character(r.User, r["character_id"]);
        JSONObject entry = BagEntry(r, character);
        if (entry == null) return Fail("No such item");
        if (entry.HasField("is_equipped") && entry["is_equipped"].b) return Fail("An equipped item cannot be sold");
        JSONObject all = Config("all_items.json");
        float price = 0;
        if (r["kind"] == "items") price = ItemTypeOf(entry)["cost"].f * Constants.SELL_ITEM_FACTOR;
        else if (r["kind"] == "avatars") price = entry["sell_price"].f;
        else if (r["kind"] == "soul_stones") price = all["soul_stone"][0]["sell_price"].f;
        else foreach (JSONObject material in all["material"].list)
            if (material["name"]["en"].str == entry["name"]["en"].str) price = material["sell_price"].f;
        character[r["kind"]].list.Remove(entry);
        r.User.Gold += (int)price;
        return BagAnswer(r, character);
    }

    [Route("bag/buy_slot")]
    JSONObject BuySlot(ServerRequest r)
    {
        JSONObject character = Character(r.User, r["character_id"]);
        if (character == null) return Fail("No such character");
        if (r.User.Gold < Constants.PRICE_BAG_BUY_ITEM_SLOT) return Fail("Not enough gold");
        r.User.Gold -= Constants.PRICE_BAG_BUY_ITEM_SLOT;
        character.SetField("item_slots", character["item_slots"].f + 1);
        return BagAnswer(r, character);
    }

    /// <summary>The gem packs of the "payment" state: price (the pack's key) and gems.</summary>
    [Route("payment/items")]
    JSONObject PaymentItems(ServerRequest r)
    {
        if (r["state"] != "payment") return Fail("Nothing to buy here");
        JSONObject items = JSONObject.arr;
        foreach (int price in new[] { 10000, 20000, 50000, 100000, 200000, 500000 })
        {
            JSONObject pack = new JSONObject();
            pack.AddField("price", price);
            pack.AddField("gem", price / 100);
            items.Add(pack);
        }
        JSONObject answer = Ok();
        answer.AddField("items", items);
        return answer;
    }
}
