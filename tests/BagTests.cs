/*
 * Drives the host's Personal, Payment and BoxGoods scenes with text commands ("go", "click",
 * "type") and checks each outcome twice: in the screen text the host renders, and in the account
 * data the GameServer holds. OpenBag gives every test its own data directory and server. It boots
 * once, adds spare goods to a new character, then boots again so the client loads them. Static
 * state that outlives a test, such as PersonalBackButton.PrevScene, is cleared before the first
 * scene is entered. Slot numbers in the asserts depend on the order in which goods are added
 * there.
 */
using Host;
using UnityEngine;
using Xunit;

/// <summary>J19-J21: the bag, the payment redirect and the box goods, through the host's scenes.</summary>
public class BagTests
{
    /// <summary>
    /// Path prefix shared by click targets and expected screen lines, so both name the same scene
    /// objects.
    /// </summary>
    const string Bag = "UI Root/Bag/";

    /// <summary>
    /// A warrior (equipped Iron Sword and Leather Armor, a spare 3-star Knight Blade, two Burning
    /// Crystals, a soul stone, the default avatar) with this much gold, in the bag.
    /// </summary>
    static GameServer OpenBag(int gold = 1000, string scene = "Personal")
    {
        GameServer server = new GameServer();
        // The first Boot must leave an account in the server, since Accounts[0] is written below;
        // the second Boot on the same directory starts the client with the extended character.
        string data = StartTests.TempDir();
        StartTests.Boot(data, server);
        JSONObject c = server.NewCharacter("Ann", "warrior");
        // Becomes item index 2, after the two starting items; the equip asserts read it at that
        // index.
        c["items"].Add(server.NewItem("w2", 3, false));
        // The two crystals have different ids but the same English name; the bag stacks them into
        // one slot showing x2, which is why six slots are in use, not seven.
        c["materials"].Add(new JSONObject("{\"id\":\"mx1\",\"name\":{\"en\":\"Burning Crystal\"}}"));
        c["materials"].Add(new JSONObject("{\"id\":\"mx2\",\"name\":{\"en\":\"Burning Crystal\"}}"));
        c["soul_stones"].Add(new JSONObject("{\"id\":\"sx1\"}"));
        server.Accounts[0].Characters.Add(c);
        server.Accounts[0].Gold = gold;
        StartTests.Boot(data, server);
        // PrevScene is static, so without this the back-navigation asserts would see scenes pushed
        // by an earlier test.
        PersonalBackButton.PrevScene.Clear();
        GameHost.Execute("go " + scene);
        return server;
    }

    /// <summary>
    /// Reads the server's stored item list, not the client's, so asserts prove that a change was
    /// saved.
    /// </summary>
    static JSONObject Items(GameServer server) { return server.Accounts[0].Characters[0]["items"]; }

    [Fact]
    public void BagListsGoodsAndEquipsSellsAndUpgrades()
    {
        GameServer server = OpenBag();
        string screen = GameHost.ScreenText();
        Assert.Equal("Personal", Application.loadedLevelName);
        Assert.Null(Object.FindObjectOfType<LoadingScene>());
        Assert.Contains(Bag + "Grid/Slot00/Icon: sprite Equip/weapon/iron-sword", screen);
        Assert.Contains(Bag + "Grid/Slot02/Icon: sprite Equip/weapon/knight-blade", screen);
        Assert.Contains(Bag + "Grid/Slot03/Amount: x2", screen);
        Assert.Contains(Bag + "Grid/Slot05/Icon: sprite Equip/avatar/warrior/default-warrior", screen);
        // Sword, armor, blade, the crystal stack, the stone and the avatar give 6 of the 20
        // starting slots.
        Assert.Contains(Bag + "Slots: 6/20", screen);

        GameHost.Execute("click " + Bag + "Grid/Slot02");
        GameHost.Execute("click " + Bag + "info");
        Assert.Contains(Bag + "Info: [1eff00]Uncommon Knight Blade[-] +0 | Damage 54 | Required level 5 | A knight's blade. | Sells for 120 gold", GameHost.ScreenText());

        GameHost.Execute("click " + Bag + "equip");
        // Equipping swaps the flag: the blade at index 2 becomes equipped and the sword at index 0
        // loses it, both on the client and the server.
        Assert.Equal(Items(server)[2]["id"].str, Account.Instance.CurrentCharacter.Items.CharacterWeaponEquipped.ID);
        Assert.True(Items(server)[2]["is_equipped"].b);
        Assert.False(Items(server)[0]["is_equipped"].b);
        screen = GameHost.ScreenText();
        Assert.Contains(Bag + "Grid/Slot02/Equipped: sprite", screen);
        Assert.DoesNotContain(Bag + "Grid/Slot00/Equipped", screen);

        GameHost.Execute("click " + Bag + "upgrade");
        screen = GameHost.ScreenText();
        Assert.Contains("UI Root/Force/Panel/Value: 54 > 56", screen);
        Assert.Contains("UI Root/Force/Panel/Cost: " + Constants.UPGRADE_ITEM_COST(5, 0), screen);

        // Selling asks first; no keeps the sword, yes sells it at a tenth of its cost.
        GameHost.Execute("click " + Bag + "Grid/Slot00");
        // Execute returns the host's output, which includes the alert text, so the confirmation
        // can be checked before it is answered.
        Assert.Contains("[alert] Sell [9d9d9d]Trash Iron Sword[-]", GameHost.Execute("click " + Bag + "sell"));
        // The second yes/no button declines, so the item count stays at 3.
        GameHost.Execute("click Alert Root/Alert/btn-yesno-2");
        Assert.Equal(3, Items(server).Count);
        GameHost.Execute("click " + Bag + "sell");
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        Assert.Equal(2, Items(server).Count);
        // Starting gold 1000 plus the sword's price of 10 gives 1010.
        Assert.Equal(1010, server.Accounts[0].Gold);
        Assert.Contains(Bag + "Gold: 1010", GameHost.ScreenText());
    }

    [Fact]
    public void ButtonsFollowTheSelectionAndSellAMaterialOrStone()
    {
        GameServer server = OpenBag();
        // Nothing selected: all but buy-slot disabled, and sell/upgrade do nothing.
        foreach (string button in new[] { "info", "equip", "sell", "upgrade" })
            Assert.Contains(Bag + button + " is disabled", GameHost.Execute("click " + Bag + button));
        // Buy-slot does not depend on a selection, so it stays enabled.
        Assert.DoesNotContain(Bag + "buy-slot: disabled", GameHost.ScreenText());

        // The equipped sword cannot be equipped or sold.
        GameHost.Execute("click " + Bag + "Grid/Slot00");
        string screen = GameHost.ScreenText();
        Assert.Contains(Bag + "equip: disabled", screen);
        Assert.Contains(Bag + "sell: disabled", screen);

        // A material: sell only; one of the two goes for its sell price.
        GameHost.Execute("click " + Bag + "Grid/Slot03");
        screen = GameHost.ScreenText();
        Assert.Contains(Bag + "upgrade: disabled", screen);
        GameHost.Execute("click " + Bag + "sell");
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        // The stack drops from x2 to x1, so one sale removes a single crystal.
        Assert.Contains(Bag + "Grid/Slot03/Amount: x1", GameHost.ScreenText());
        // The soul stone, now in slot 4, sells for its price too.
        GameHost.Execute("click " + Bag + "Grid/Slot04");
        GameHost.Execute("click " + Bag + "sell");
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        // From 1000, the crystal and the stone together bring 150.
        Assert.Equal(1150, server.Accounts[0].Gold);
        Assert.Equal(0, server.Accounts[0].Characters[0]["soul_stones"].Count);
    }

    [Fact]
    public void BuyingASlotTakesItsGold()
    {
        GameServer server = OpenBag(5000);
        GameHost.Execute("click " + Bag + "buy-slot");
        // 5000 minus 3000 shows the slot costs 2000, and the cap goes from 20 to 21.
        Assert.Equal(3000, server.Accounts[0].Gold);
        Assert.Equal(21, Account.Instance.CurrentCharacter.ItemSlotCap);
        Assert.Contains(Bag + "Slots: 6/21", GameHost.ScreenText());
    }

    [Fact]
    public void NotEnoughGoldLeadsToPaymentAndBackTheWayItCame()
    {
        OpenBag();
        // The default 1000 gold is below that 2000, so buying raises the "Not enough money" alert
        // instead.
        Assert.Contains("[alert] " + Localization.Get("Not enough money"), GameHost.Execute("click " + Bag + "buy-slot"));
        GameHost.Execute("click Alert Root/Alert/btn-yesno-2");
        Assert.Equal("Personal", Application.loadedLevelName);

        GameHost.Execute("click " + Bag + "buy-slot");
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        Assert.Equal("Payment", Application.loadedLevelName);
        // Going to Payment pushes the scene it came from, which the back button pops later.
        Assert.Equal(new[] { "Personal" }, PersonalBackButton.PrevScene);
        Assert.Contains("UI Root/Payment/Grid/Item0: Pack of Gem: 10000 for 100 gems", GameHost.ScreenText());

        // Already on Payment: listed again in place, nothing added to the way back.
        Constants.NOT_ENOUGH_MONEY_TO_PAYMENT();
        // The alert is raised directly while already on Payment. Accepting reloads the list in
        // place and pushes nothing.
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        Assert.Equal("Payment", Application.loadedLevelName);
        Assert.Single(PersonalBackButton.PrevScene);
        string screen = GameHost.ScreenText();
        Assert.Contains("UI Root/Payment/Grid/Item5: Treasure of Gem: 500000 for 5000 gems", screen);
        // The list has six packs, Item0 to Item5.
        Assert.DoesNotContain("Item6", screen);

        GameHost.Execute("click UI Root/Back");
        Assert.Equal("Personal", Application.loadedLevelName);
        // The first back pops Personal off the stack, leaving it empty.
        Assert.Empty(PersonalBackButton.PrevScene);
        GameHost.Execute("click UI Root/Back");
        // With the stack empty, back from Personal goes to Map; only Global.nextScene is checked,
        // so the change is still pending when the assert runs.
        Assert.Equal("Map", Global.nextScene);
    }

    [Fact]
    public void BoxGoodsShowEachKindAndTheItemAgainstTheEquippedOne()
    {
        OpenBag(scene: "BoxGoods");
        // Types a goods JSON into the Good field and presses Show, returning the screen that
        // results.
        string Show(string good)
        {
            GameHost.Execute("type BoxGoods/Good " + good);
            GameHost.Execute("click BoxGoods/Show");
            return GameHost.ScreenText();
        }
        Assert.Contains("BoxGoods/View/Icon: sprite Consume/goldpack", Show("{\"type\":\"gold\",\"amount\":5170}"));
        Assert.Contains("BoxGoods/View/Icon: sprite Consume/Material/burning-crystal", Show("{\"type\":\"material\",\"name\":\"Burning Crystal\",\"amount\":5}"));
        string screen = Show("{\"type\":\"soul_stone\",\"amount\":1}");
        Assert.Contains("BoxGoods/View/Icon: sprite Consume/soulstone", screen);
        // Only items are compared with equipment, so a soul stone shows no arrow.
        Assert.DoesNotContain("BoxGoods/View/Arrow", screen);

        // The equipped Iron Sword is worth 20: a 3-star 20 is 24, up; a 1-star 17 is 3 less, down.
        screen = Show("{\"type\":\"item\",\"item_type\":\"weapon\",\"star\":3,\"main_indicator\":20,\"name\":\"Knight Blade\"}");
        Assert.Contains("BoxGoods/View/Bg: sprite Layout/bg-item-slot-uncommon", screen);
        Assert.Contains("BoxGoods/View/Change: [01f0ff]4[-]", screen);
        Assert.Contains("BoxGoods/ArrowShows: up cyan", screen);
        screen = Show("{\"type\":\"item\",\"item_type\":\"weapon\",\"star\":1,\"main_indicator\":17,\"name\":\"Iron Sword\"}");
        Assert.Contains("BoxGoods/View/Change: [ff0000]-3[-]", screen);
        Assert.Contains("BoxGoods/ArrowShows: down red", screen);

        screen = Show("{\"type\":\"avatar\",\"name\":\"Knight\",\"class_type\":\"knight\"}");
        // The avatar's icon path holds the hero's class folder, warrior, and the avatar's
        // class_type, knight.
        Assert.Contains("BoxGoods/View/Icon: sprite Equip/avatar/warrior/knight", screen);
    }
}
