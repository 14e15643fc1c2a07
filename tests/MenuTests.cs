/*
 * Tests the screens before a stage: character creation, the main menu's slots, banner and forms,
 * character deletion, gift codes, Google sign-in with its account conflict, the inbox and chat.
 * Start resets the client statics that outlive a test, boots a new guest into a fresh data
 * directory, and finds that guest's server account by the client's token. When characters are
 * passed, Start adds them to that account and boots again on the same directory so the client
 * lands in MainMenu with them. Each test instance owns one GameServer, so repeated Start calls in
 * one test add guests to the same server and its seeded accounts. Run joins the output of several
 * commands so alerts raised mid-sequence can be asserted.
 */
using System.Linq;
using GooglePlayGames;
using Host;
using UnityEngine;
using Xunit;

/// <summary>J4-J10: character creation, main menu, delete, gift code, Google sign-in, inbox, chat.</summary>
public class MenuTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own server. Within a test,
    /// accounts from earlier Start calls and the seeded Google-linked account remain.
    /// </summary>
    GameServer server = new GameServer();
    ServerAccount account;

    /// <summary>A new guest; with characters ("name:class:exp") it logs in again and lands in MainMenu.</summary>
    string Start(params string[] characters)
    {
        // These statics survive from earlier tests: the chosen class, pending stage EXP and the
        // Play Games sign-in. They are cleared so every start begins with a warrior and no Google
        // account.
        CreateCharacterLogic.CurrentCharacterType = CharacterClassType.WARRIOR;
        Account.Instance.tmpEXP = 0;
        PlayGamesPlatform.SignInAccount = null;
        PlayGamesPlatform.Instance.SignOut();
        string data = StartTests.TempDir();
        StartTests.Boot(data, server);
        // Looked up by token, not by index, because the server holds more than one account.
        account = server.Accounts.Find(a => a.Token == Account.Instance.AuthenticationToken);
        foreach (string c in characters)
        {
            // Each entry is "name:class:exp". For example "Bob:warrior:350" becomes a warrior
            // named Bob whose exp field is the float 350.
            string[] p = c.Split(':');
            JSONObject character = server.NewCharacter(p[0], p[1]);
            character.SetField("exp", float.Parse(p[2]));
            account.Characters.Add(character);
        }
        // The second boot reuses the data directory, so the client logs in again as the same
        // guest. The characters just added then appear in MainMenu.
        if (characters.Length > 0) StartTests.Boot(data, server);
        return GameHost.ScreenText();
    }

    /// <summary>
    /// Executes the commands in order and joins their outputs, so a "[alert]" or "[hud]" line from
    /// any step appears in the result.
    /// </summary>
    static string Run(params string[] commands) { return string.Concat(commands.Select(GameHost.Execute)); }
    static string Screen() { return GameHost.ScreenText(); }
    static string Level() { return Application.loadedLevelName; }

    [Fact]
    public void CreateCharacterCyclesClassesChecksTheNameAndEndsInIntro()
    {
        string screen = Start();
        // A new account opens on the warrior, whose stats appear joined by " | ".
        Assert.Contains("UI Root/lb-class: Warrior", screen);
        Assert.Contains("UI Root/Stat/lb-stat: 500 | 100 | 40 | 10 | 10% | 150% | 5% | 30% | 15%", screen);
        Run("click UI Root/btn-next");
        Assert.Contains("UI Root/lb-class: Witch", Screen());
        Assert.Contains("UI Root/Stat/lb-description: Fragile ranged caster.", Screen());
        // From Witch, two steps back land on Taoist, so Taoist sits just before Warrior in the
        // cycle. Choosing it only raises a notice.
        Run("click UI Root/btn-prev", "click UI Root/btn-prev");
        Assert.Contains("UI Root/lb-class: Taoist", Screen());
        Assert.Contains("[alert] Coming soon!", Run("type UI Root/input-name Taoman", "click UI Root/btn-ok", "click Alert Root/Alert/btn-ok"));
        Run("click UI Root/btn-next");
        // Names of 2 and 13 characters are refused, matching the 3 to 12 rule in the alert.
        // Nothing reaches the server until a valid name is sent.
        Assert.Contains("[alert] A name has 3 to 12 characters", Run("type UI Root/input-name ab", "click UI Root/btn-ok", "click Alert Root/Alert/btn-ok"));
        Assert.Contains("[alert] A name has 3 to 12 characters", Run("type UI Root/input-name abcdefghijklm", "click UI Root/btn-ok", "click Alert Root/Alert/btn-ok"));
        Assert.Empty(account.Characters);

        // A three-letter name is the shortest allowed. It creates the character on the server and
        // opens the Intro scene.
        Run("type UI Root/input-name Ann", "click UI Root/btn-ok");
        Assert.Equal("Intro", Level());
        Assert.Equal("Ann", Account.Instance.CurrentCharacter.Name);
        Assert.Equal("Ann", account.Characters.Single()["name"].str);
    }

    [Fact]
    public void BackLeadsToLoginWithoutCharacterElseToMainMenu()
    {
        Start();
        // With no character, Back returns to the login flow, which starts with the data version
        // check.
        Assert.Contains("[hud] Check data version...", Run("click UI Root/btn-back"));
        Start("Ann:witch:0");
        // The second slot is empty, so it opens character creation. Back from there returns to the
        // main menu because a character exists.
        Run("click UI Root/Slots/characterBtn2");
        Assert.Equal("CreateCharacter", Level());
        Run("click UI Root/btn-back");
        Assert.Equal("MainMenu", Level());
    }

    [Fact]
    public void MainMenuShowsSlotsBannerAndForms()
    {
        // Cleared so the banner appears even if an earlier test already showed it in this run.
        MainMenuBanner.showed = false;
        // Ann has 0 exp and shows as Lv1. Bob has 350 exp and shows as Lv3. The third slot shows a
        // plus sign and the first slot starts selected.
        string screen = Start("Ann:witch:0", "Bob:warrior:350");
        Assert.Contains("UI Root/Slots/characterBtn1: selected", screen);
        Assert.Contains("UI Root/Slots/characterBtn1/Label: Ann Lv1", screen);
        Assert.Contains("UI Root/Slots/characterBtn2/Label: Bob Lv3", screen);
        Assert.Contains("UI Root/Slots/characterBtn3/plus: sprite plus", screen);
        Assert.Contains("UI Root/Mail/noti: sprite badge", screen);
        Assert.DoesNotContain("btn-signup: disabled", screen);
        // The witch in slot 1 wears the default witch texture.
        Assert.Equal("default-witch", GameObject.Find("Characters/Slot1/witch(Clone)").renderer.material.mainTexture.name);

        // The banner: "not today" kept, then closed; not shown again this run.
        Assert.Contains("UI Root/Banner/toggle-not-today/Label", screen);
        // Ticking "not today" and closing stores today's day of the month under "Banner" and
        // removes the banner object.
        Run("click UI Root/Banner/toggle-not-today", "click UI Root/Banner/btn-close");
        Assert.Equal(System.DateTime.Now.Day, PlayerPrefsX.GetInt("Banner", 0));
        Assert.Null(GameObject.Find("UI Root/Banner"));

        Run("click UI Root/btn-setting");
        Assert.Contains("UI Root/SettingForm/lb-title: Settings", Screen());
        // The settings form closes before the other forms open. The sign-in and gift-code forms
        // are then both expected on screen.
        Run("click UI Root/SettingForm/btn-close", "click UI Root/btn-signin", "click UI Root/btn-signup", "click UI Root/btn-giftcode");
        screen = Screen();
        Assert.DoesNotContain("SettingForm", screen);
        Assert.Contains("UI Root/SignInForm/lb-title: Sign in", screen);
        Assert.Contains("UI Root/GiftCodeForm/lb-title: Gift code", screen);

        // Selecting the second slot makes Bob the current character, so the story button opens
        // Intro with Bob.
        Run("click UI Root/Slots/characterBtn2");
        Assert.Equal("Bob", Account.Instance.CurrentCharacter.Name);
        Assert.Contains("UI Root/Slots/characterBtn2: selected", Screen());
        Run("click UI Root/btn-story");
        Assert.Equal("Intro", Level());
    }

    [Fact]
    public void DeleteChecksThePasswordAndTheLastOneLeadsToCreateCharacter()
    {
        Start("Ann:witch:0", "Bob:warrior:350");
        // The delete form names the selected character. Confirming with an empty password raises
        // an alert, and cancelling leaves the menu as it was.
        Run("click UI Root/Slots/characterBtn2", "click UI Root/btn-delete");
        Assert.Contains("UI Root/DeleteForm/lb-question: Delete this character? | Bob", Screen());
        Assert.Contains("[alert] Please enter your password", Run("click UI Root/DeleteForm/btn-confirm", "click Alert Root/Alert/btn-ok"));
        Run("click UI Root/DeleteForm/btn-cancel");
        Assert.NotNull(GameObject.Find("UI Root/btn-delete"));

        // A guest has no password: any one deletes; the emptied slot loses its avatar.
        Assert.NotNull(GameObject.Find("Characters/Slot2/warrior(Clone)"));
        // After Bob is deleted the first slot is reselected and the second reverts to a plus sign.
        // Deleting the only remaining character sends the player to CreateCharacter.
        Run("click UI Root/btn-delete", "type UI Root/DeleteForm/input-pass any", "click UI Root/DeleteForm/btn-confirm");
        string screen = Screen();
        Assert.Equal("Ann", account.Characters.Single()["name"].str);
        Assert.Null(GameObject.Find("Characters/Slot2/warrior(Clone)"));
        Assert.Contains("UI Root/Slots/characterBtn1: selected", screen);
        Assert.Contains("UI Root/Slots/characterBtn2/plus: sprite plus", screen);
        Run("click UI Root/btn-delete", "type UI Root/DeleteForm/input-pass any", "click UI Root/DeleteForm/btn-confirm");
        Assert.Equal("CreateCharacter", Level());
        Assert.Empty(account.Characters);

        // The Google-linked account has a password: a wrong one is refused.
        Start("Ann:witch:0");
        // The "google" command sets the Play Games id to sign in with. Choosing the server side
        // logs into the seeded account, whose current character is Hero.
        Run("google g-2", "click UI Root/btn-google", "click UI Root/ConflictForm/btn-server");
        // Hero remains current, so the refused password deletes nothing.
        Assert.Contains("[alert] Wrong password", Run("click UI Root/btn-delete", "type UI Root/DeleteForm/input-pass nope", "click UI Root/DeleteForm/btn-confirm"));
        Assert.Equal("Hero", Account.Instance.CurrentCharacter.Name);
    }

    [Fact]
    public void GiftCodeGivesItsRewardOnce()
    {
        Start("Ann:witch:0");
        // The starting amounts are recorded so the reward can be checked as a difference.
        int gold = Account.Instance.Gold, gem = Account.Instance.Gem;
        Run("click UI Root/btn-giftcode");
        Assert.Contains("[alert] Please enter a gift code", Run("click UI Root/GiftCodeForm/btn-confirm", "click Alert Root/Alert/btn-ok"));
        // After an invalid code the typed text stays in the field so it can be corrected.
        Assert.Contains("[alert] Invalid gift code", Run("type UI Root/GiftCodeForm/input-code NOPE", "click UI Root/GiftCodeForm/btn-confirm", "click Alert Root/Alert/btn-ok"));
        Assert.Equal("NOPE", GameObject.Find("UI Root/GiftCodeForm/input-code").GetComponent<UIInput>().value);

        // "welcome" pays 500 gold and 10 gems. The reward window replaces the form. When the form
        // is reopened its field is empty again.
        Run("type UI Root/GiftCodeForm/input-code welcome", "click UI Root/GiftCodeForm/btn-confirm");
        string screen = Screen();
        Assert.Contains("UI Root/GiftCodeReward/lb-reward: Gold x500 | Gem x10", screen);
        Assert.DoesNotContain("GiftCodeForm", screen);
        Assert.Equal(new[] { gold + 500, gem + 10 }, new[] { Account.Instance.Gold, Account.Instance.Gem });
        Run("click UI Root/GiftCodeReward/btn-close", "click UI Root/btn-giftcode");
        Assert.Equal("", GameObject.Find("UI Root/GiftCodeForm/input-code").GetComponent<UIInput>().value);
    }

    [Fact]
    public void GoogleSignInLinksDisconnectsAndSolvesAConflict()
    {
        Start("Ann:witch:0");
        Assert.Contains("UI Root/btn-google/Label: Connect", Screen());
        // Without a Play Games sign-in, connecting fails and the button keeps its Connect label.
        Assert.Contains("[alert] Connect Google Failed", Run("click UI Root/btn-google", "click Alert Root/Alert/btn-ok"));
        // Signing in as g-1 links it to the current guest's server account and switches the label
        // to Disconnect.
        Run("google g-1", "click UI Root/btn-google");
        Assert.Contains("UI Root/btn-google/Label: Disconnect", Screen());
        Assert.Equal("g-1", account.GoogleId);
        // Disconnecting goes back through the login flow, shown by the data version check, and
        // ends in MainMenu again.
        Assert.Contains("[hud] Check data version...", Run("click UI Root/btn-google"));
        Assert.Equal("MainMenu", Level());

        // g-2 holds the seeded account's characters: the conflict dialog, then "server" logs that account in.
        Start("Ann:witch:0");
        Run("google g-2", "click UI Root/btn-google");
        string screen = Screen();
        // The conflict form lists the local characters and the server account's characters with
        // their levels.
        Assert.Contains("UI Root/ConflictForm/lb-local: Ann Lv1", screen);
        Assert.Contains("UI Root/ConflictForm/lb-server: Hero Lv3 | Mira Lv2", screen);
        Run("click UI Root/ConflictForm/btn-server");
        Assert.Equal("MainMenu", Level());
        Assert.Equal("Hero", Account.Instance.CurrentCharacter.Name);
        // After switching accounts, the token stored in PlayerPrefs is the one the client now
        // uses.
        Assert.Equal(Account.Instance.AuthenticationToken, PlayerPrefsX.GetString("token"));

        // A refused choice keeps the stored login.
        Start("Ann:witch:0");
        Run("google g-2", "click UI Root/btn-google");
        // The id is removed from the server account while the dialog is open, so choosing "server"
        // finds no account. The stored token still matches the client's current one.
        server.Accounts.Find(a => a.GoogleId == "g-2").GoogleId = null;
        Assert.Contains("[alert] No such account", Run("click UI Root/ConflictForm/btn-server"));
        Assert.Equal(Account.Instance.AuthenticationToken, PlayerPrefsX.GetString("token"));

        // Choosing "local" keeps this account and moves the Google id to it.
        server.Accounts.Find(a => a.Characters.Exists(c => c["name"].str == "Hero")).GoogleId = "g-2";
        Start("Ann:witch:0");
        Run("google g-2", "click UI Root/btn-google", "click UI Root/ConflictForm/btn-local");
        Assert.Equal("Ann", Account.Instance.CurrentCharacter.Name);
        Assert.Equal("g-2", account.GoogleId);
    }

    [Fact]
    public void InboxListsLettersGivesGiftsOnceAndAnswersFriendRequests()
    {
        Start("Ann:witch:0");
        // The Notice scene lists messages with their age, and gift titles in a fixed order: Arena
        // honor, then Gems for you, then Starter gold. It also shows a friend request from Hero
        // and a badge on the gift tab.
        Run("go Notice");
        string screen = Screen();
        Assert.Contains("UI Root/Messages/Table/Message/Tween/lb-content: The server rests tonight for an hour.", screen);
        Assert.Contains("UI Root/Messages/Table/Message/lb-time: 1 hour ago", screen);
        Assert.True(screen.IndexOf("lb-title: Arena honor") < screen.IndexOf("lb-title: Gems for you"));
        Assert.True(screen.IndexOf("lb-title: Gems for you") < screen.IndexOf("lb-title: Starter gold"));
        Assert.Contains("UI Root/Gifts/Table/Gift/gift: sprite Consume/gold\nUI Root/Gifts/Table/Gift/lb-gift-count: x300", screen);
        Assert.Contains("Hero", screen.Split('\n').Single(l => l.StartsWith("UI Root/Friends/Table/FriendRequest/lb-title")));
        Assert.Contains("UI Root/btn-gift/noti: sprite badge", screen);

        // Opening the gift tab clears only its own badge. The friend badge stays.
        Run("click UI Root/btn-gift");
        Assert.DoesNotContain("btn-gift/noti", Screen());
        Assert.Contains("btn-friend/noti", Screen());

        int honor = Account.Instance.Honor;
        // Receiving the first gift adds its 20 honor, removes it from the list, and leaves two
        // gifts on the server.
        Run("click UI Root/Gifts/Table/Gift/btn-receive");
        Assert.DoesNotContain("Arena honor", Screen());
        Assert.Equal(honor + 20, Account.Instance.Honor);
        Assert.Equal(2, account.Gifts.Count);

        // Accepting stores the request's id as a friend under the current character's id and
        // empties the server's request list.
        string hero = account.FriendRequests.Single()["request_id"].str;
        Run("click UI Root/Friends/Table/FriendRequest/btn-accept");
        Assert.Null(GameObject.Find("UI Root/Friends/Table/FriendRequest"));
        Assert.Empty(account.FriendRequests);
        Assert.Equal(hero, account.Friends[account.Characters[0]["id"].str].Single());

        // Read: no mail badge back in the main menu.
        Run("go MainMenu");
        Assert.DoesNotContain("Mail/noti", Screen());
    }

    [Fact]
    public void ChatShowsTheLogWithOwnLinesGreen()
    {
        Start("Ann:witch:0");
        // The line is sent with the colour ff0000, yet the log shows the player's own name in
        // 0fb601 and Hero's seeded line in ffcc00. Own lines are expected last in the log.
        server.Chat(account.Characters[0], "hello", "ff0000");
        Run("click UI Root/btn-chat");
        string log = Screen().Split('\n').Single(l => l.StartsWith("UI Root/ChatPanel/Log: "));
        Assert.Contains("[b][ffcc00]Hero[-][/b]: Anyone for the boss cave?", log);
        Assert.EndsWith("[b][0fb601]Ann[-][/b]: hello", log);
        Run("click UI Root/ChatPanel/btn-close");
    }
}
