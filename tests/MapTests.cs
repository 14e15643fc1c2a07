/*
 * Tests the Map scene and its quest panel by sending text commands through GameHost to a game that
 * talks to an in-process GameServer, then reading the screen text, the client's Account.Instance
 * and the server account. EnterMap builds a fresh server and guest with one character, lets the
 * caller change the server account, optionally advances time, and only then loads the Map. The
 * loaded Map therefore sees those changes. The static server field holds the server from the
 * latest EnterMap so a test can check server state afterwards. Most tests assert the client and
 * server copies of gold, gems or honor together.
 */
using Host;
using UnityEngine;
using Xunit;

/// <summary>J11-J12: the Map (badges, rate prompt, login gift) and the quest panel.</summary>
public class MapTests
{
    /// <summary>
    /// Replaced by every EnterMap call. It is static, so it relies on the assembly-wide setting
    /// that stops tests from running in parallel.
    /// </summary>
    static GameServer server;

    /// <summary>A guest with one character enters the Map through the Loading scene.</summary>
    static ServerAccount EnterMap(System.Action<ServerAccount> before = null, float waitFirst = 0)
    {
        // A new server on each call means a second EnterMap in the same test starts from fresh
        // account state. The first test uses this to show the Arena badge disappears when
        // ArenaReportUnread is not set.
        server = new GameServer();
        StartTests.Boot(StartTests.TempDir(), server);
        // The boot leaves this guest as the server's first account, and every test here reads it
        // through index 0.
        ServerAccount user = server.Accounts[0];
        user.Characters.Add(server.NewCharacter("Ann", "witch"));
        // The client's character list is filled straight from the server's character JSON. Client
        // and server then hold the same character without logging in again.
        JSONObject characters = JSONObject.arr;
        characters.Add(user.Characters[0]);
        Account.Instance.PopulateCharacterList(characters);
        // Runs after the client list is filled but before the Map loads. Server-side changes such
        // as an unread arena report or a later gift day are therefore in place when the Map reads
        // the account.
        if (before != null) before(user);
        // The rate-prompt test passes 900 seconds, which is 15 minutes of play, so the prompt is
        // due as soon as the Map opens.
        if (waitFirst > 0) GameHost.Execute("wait " + waitFirst);
        // Set to false so the Loading scene is left for the Map to release. The first test checks
        // that no LoadingScene object remains after entering.
        Global.DestroyLoadingImmediate = false;
        GameHost.Execute("go Map");
        return user;
    }

    /// <summary>
    /// Screen paths are built from these prefixes. Quest rows are named QuestItem while in progress
    /// and Completed once finished, so Rows + "Completed/..." targets a finished row.
    /// </summary>
    const string Gift = "UI Root/Camera/LoginGift/", Panel = "UI Root/Camera/QuestPanel/", Rows = Panel + "Scroll View/Table/";

    [Fact]
    public void MapShowsTheServersBadgesLoadsQuestsAndReleasesLoading()
    {
        // Only the arena flag is set, yet the Shop badge shows as well. The server supplies three
        // quests and one daily quest. No alert appears, because no play time has passed.
        EnterMap(u => { u.ArenaReportUnread = true; });
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.Null(Object.FindObjectOfType<LoadingScene>());
        string screen = GameHost.ScreenText();
        Assert.Contains("UI Root/Camera/Arena/Badge: sprite", screen);
        Assert.Contains("UI Root/Camera/Shop/Badge: sprite", screen);
        Assert.Equal(3, ModelQuest.Quests.Count);
        Assert.Single(ModelDailyQuest.DailyQuests);
        Assert.DoesNotContain("Alert Root/Alert/Label", screen);

        EnterMap();
        Assert.DoesNotContain("Arena/Badge:", GameHost.ScreenText());
    }

    [Fact]
    public void LoginGiftListsTheDaysAndClaimsTodaysGiftOnce()
    {
        // On a new account today is day 1. All seven days are listed, only day 1 glows, and day 4
        // shows a burning-crystal icon.
        ServerAccount user = EnterMap();
        GameHost.Execute("click UI Root/Camera/btn-login-gift");
        string screen = GameHost.ScreenText();
        for (int day = 1; day <= 7; day++) Assert.Contains(Gift + "Grid/Gift Day " + day + "/Day: [", screen);
        Assert.Contains(Gift + "Grid/Gift Day 1/Glow: sprite", screen);
        Assert.Contains(Gift + "Grid/Gift Day 4/Icon: sprite icon-burningcrystal", screen);
        Assert.DoesNotContain("Gift Day 2/Glow", screen);
        Assert.DoesNotContain("Exclamation", screen);

        // Claiming day 1 adds 500 to the starting 1000 gold, giving 1500 on both client and
        // server, and moves the gift day from 1 to 2.
        GameHost.Execute("click " + Gift + "btn-claim");
        screen = GameHost.ScreenText();
        Assert.Contains("Alert Root/Alert/Label: You've received 500 Gold", screen);
        Assert.DoesNotContain("Glow", screen);
        Assert.Equal(1500, Account.Instance.Gold);
        Assert.Equal(1500, user.Gold);
        Assert.Equal(2, Account.Instance.loginGiftDay);
        // The gold quest is told the new total and completes.
        Assert.Equal(QuestState.Completed, ModelQuest.Quests[0].State);
        // The gold quest's 1500 target is reached by the new total, so a completion message shows
        // next to the gift alert.
        Assert.Contains("QuestSystem/Achieved: Quest completed: Treasure Keeper", screen);
        // The alert is closed first. The gift panel is expected to be gone half a second later.
        GameHost.Execute("click Alert Root/Alert/btn-ok");
        GameHost.Execute("wait 0.5");
        Assert.Null(GameObject.Find(Gift + "btn-claim"));

        // A second claim on the same day is refused and the gold stays at 1500.
        GameHost.Execute("click UI Root/Camera/btn-login-gift");
        GameHost.Execute("click " + Gift + "btn-claim");
        Assert.Contains("Alert Root/Alert/Label: You have already received today's gift", GameHost.ScreenText());
        Assert.Equal(1500, user.Gold);
    }

    [Fact]
    public void LoginGiftOfMaterialsAddsThemToTheCharacter()
    {
        // The client list was filled before the callback ran, so the client's gift day is set to 4
        // separately to match the server's. The claim then gives day 4's reward: one material,
        // seen on both the client character and the server character JSON.
        EnterMap(u => { u.LoginGiftDay = 4; });
        Account.Instance.loginGiftDay = 4;
        GameHost.Execute("click UI Root/Camera/btn-login-gift");
        GameHost.Execute("click " + Gift + "btn-claim");
        Assert.Contains("You've received Burning Crystal x1", GameHost.ScreenText());
        Assert.Single(Account.Instance.CurrentCharacter.Misc.CharacterMaterials);
        Assert.Equal(1, server.Accounts[0].Characters[0]["materials"].Count);
    }

    [Fact]
    public void QuestPanelListsTabsClaimsAndCloses()
    {
        ServerAccount user = EnterMap();
        // The main tab shows gold progress as the starting 1000 out of 1500. It shows Gem
        // Collector as finished, with a colour tag, and Boss Hunter still in progress. Daily
        // quests are kept on their own tab.
        GameHost.Execute("click UI Root/Camera/btn-quest");
        string screen = GameHost.ScreenText();
        Assert.Contains(Rows + "QuestItem/Progress: 1000/1500", screen);
        Assert.Contains(Rows + "Completed/Name: [00ffcc]Gem Collector[-]", screen);
        Assert.Contains(Rows + "QuestItem/Name: Boss Hunter", screen);
        Assert.DoesNotContain("Daily Visit", screen);
        Assert.DoesNotContain("QuestClaimReward", screen);

        GameHost.Execute("click " + Panel + "tab-daily");
        screen = GameHost.ScreenText();
        Assert.Contains("Daily Visit", screen);
        Assert.DoesNotContain("Gem Collector", screen);
        GameHost.Execute("click " + Panel + "tab-quest");

        // An in-progress quest's button is off.
        Assert.Contains("is disabled", GameHost.Execute("click " + Rows + "QuestItem/btn-claim"));
        // Claiming Gem Collector pays 300 gold (1000 + 300 = 1300). The gold quest's progress
        // follows the new total. The rewarded quest leaves the list, and a reward popup shows the
        // amount and icon.
        GameHost.Execute("click " + Rows + "Completed/btn-claim");
        screen = GameHost.ScreenText();
        Assert.Contains(Panel + "QuestClaimReward/Amount: x300", screen);
        Assert.Contains(Panel + "QuestClaimReward/Icon: sprite icon-gold", screen);
        Assert.DoesNotContain("Gem Collector", screen);
        Assert.Equal(1300, Account.Instance.Gold);
        Assert.Equal(1300, user.Gold);
        Assert.Equal(1300, ModelQuest.Quests[0].Progress);
        Assert.Equal(QuestState.Rewarded, ModelQuest.Quests[1].State);
        // Clicking the popup itself dismisses it.
        GameHost.Execute("click " + Panel + "QuestClaimReward");
        Assert.DoesNotContain("QuestClaimReward", GameHost.ScreenText());

        // The daily quest's reward adds 100 gold (1300 + 100 = 1400) and marks it rewarded.
        GameHost.Execute("click " + Panel + "tab-daily");
        GameHost.Execute("click " + Rows + "Completed/btn-claim");
        Assert.Equal(1400, user.Gold);
        Assert.Equal(DailyQuestState.Rewarded, ModelDailyQuest.DailyQuests[0].State);

        // After closing, the panel is destroyed within half a second. Reopening it does not bring
        // back the rewarded quest.
        GameHost.Execute("click " + Panel + "btn-close");
        GameHost.Execute("wait 0.5");
        Assert.Null(GameObject.Find("UI Root/Camera/QuestPanel"));
        GameHost.Execute("click UI Root/Camera/btn-quest");
        Assert.DoesNotContain("Gem Collector", GameHost.ScreenText());
    }

    [Fact]
    public void ABossKilledOnAStageCompletesItsQuestAndAGemQuestStaysCompleted()
    {
        ServerAccount user = EnterMap();
        GameHost.Execute("go Game-Dote");
        while (GameScene.Instance.State == GameState.Running)
        {
            // Each half second every living enemy takes overwhelming damage until the stage leaves
            // the Running state. The loop iterates over a copy, so the enemy list can change
            // during ApplyDamage.
            foreach (Character foe in Global.m_Enemies.ToArray()) if (foe.CState != CharState.Dead) foe.ApplyDamage(100000);
            GameHost.Execute("wait 0.5");
        }
        // Leaves time for the win screen to appear before its button is clicked.
        GameHost.Execute("wait 3");
        // Gems spent below the gem quest's unit after it was reached.
        user.Gem = 5;
        // Returning to the Map reloads the quests. Gem Collector must still show as finished even
        // though the gem count is now below its unit.
        GameHost.Execute("click UI Root/WinScreen/btn-map");
        GameHost.Execute("click UI Root/Camera/btn-quest");
        string screen = GameHost.ScreenText();
        Assert.Contains(Rows + "Completed/Name: [00ffcc]Gem Collector[-]", screen);
        Assert.Contains(Rows + "Completed/Name: [00ffcc]Boss Hunter[-]", screen);
        // The first Completed row is claimed and its popup dismissed, so the next click reaches
        // the remaining row: Boss Hunter, which pays 50 honor.
        GameHost.Execute("click " + Rows + "Completed/btn-claim");
        GameHost.Execute("click " + Panel + "QuestClaimReward");
        GameHost.Execute("click " + Rows + "Completed/btn-claim");
        Assert.Contains(Panel + "QuestClaimReward/Icon: sprite icon-honor", GameHost.ScreenText());
        Assert.Equal(50, user.Honor);
    }

    [Fact]
    public void RatePromptAfterFifteenMinutesGivesGemsOrWaitsForTomorrow()
    {
        ServerAccount user = EnterMap(null, 900);
        // Answering yes adds RateGems to the starting 20 gems, marks the account rated on both
        // sides, and opens exactly one URL.
        Assert.Contains("Alert Root/Alert/Label: You have played for 15 minutes", GameHost.ScreenText());
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        Assert.Equal(20 + GameServer.RateGems, Account.Instance.Gem);
        Assert.True(user.Rated && Account.Instance.rated);
        Assert.Single(Application.openedURLs);

        // A fresh server and guest are used. The second answer stores today's day of the month
        // under the "Rate" key.
        EnterMap(null, 900);
        GameHost.Execute("click Alert Root/Alert/btn-yesno-2");
        Assert.Equal(System.DateTime.Now.Day, PlayerPrefsX.GetInt("Rate", 0));
        // Re-entering the Map the same day shows no prompt and pays no gems.
        // DestroyLoadingImmediate is reset first, just as EnterMap does.
        Global.DestroyLoadingImmediate = false;
        GameHost.Execute("go Map");
        Assert.DoesNotContain("Alert Root/Alert/Label", GameHost.ScreenText());
        Assert.Equal(20, Account.Instance.Gem);
    }
}
