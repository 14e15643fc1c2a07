/*
 * Drives the arena screens end to end against an in-process GameServer booted with a warrior,
 * through GameHost command lines ("go", "click", "wait"). Each test asserts on three things: the
 * flattened screen text, the server's stored account and character, and the client's
 * Account.Instance. Server-side setup has to happen before "go Engagement", because the screen is
 * built from it on load. That setup is ArenaFight, rank_game_available or ArenaRewardAt.
 */
using System;
using Host;
using UnityEngine;
using Xunit;

/// <summary>J18: the arena screen, fights against a computer-driven opponent, revenge, buying attacks and the week's rewards.</summary>
public class ArenaTests
{
    GameServer server;
    /// <summary>
    /// Read from the server's stored JSON each time, so assertions see changes the server made
    /// during a fight.
    /// </summary>
    JSONObject Me { get { return server.Accounts[0].Characters[0]; } }
    static Player Hero { get { return GameScene.Instance.getPlayer; } }
    static string Screen() { return GameHost.ScreenText(); }

    /// <summary>
    /// Joins every command's output in order, so one Contains can find an alert printed by any of
    /// the steps.
    /// </summary>
    static string Run(params string[] lines)
    {
        string output = string.Empty;
        foreach (string line in lines) output += GameHost.Execute(line);
        return output;
    }

    /// <summary>A seeded player's character (players.json).</summary>
    JSONObject Seed(string name) { return server.Ranking().Find(c => c["name"].str == name); }

    /// <summary>A warrior with a lost defence against Brom (or none), on the Engagement screen.</summary>
    void Start(bool beatenByBrom = false)
    {
        server = StageTests.BootWithCharacter("warrior");
        // The third argument tells whether the attacker won: true here gives "Brom beat you",
        // false later gives "attacked you and lost".
        if (beatenByBrom) server.ArenaFight(Seed("Brom"), Me, true);
        // This has to follow the ArenaFight, since the reports are read when the screen loads.
        Run("go Engagement");
    }

    [Fact]
    public void EngagementShowsTheArenaAndAWonFightClimbsTheRanks()
    {
        Start();
        int rank = (int)Me["rank"].f;
        string screen = Screen();
        Assert.Contains("UI Root/Reward/1st: x500", screen);
        Assert.Contains("UI Root/Reward/151To200: x20", screen);
        // A full week is 168 hours, so a fresh countdown reads 167:59:5x; leaving off the last
        // digit tolerates a few seconds of test time.
        Assert.Contains("UI Root/Reward/TimeCountDown: Reward in 167:59:5", screen);
        Assert.Contains("UI Root/LeaderBoard/LeaderBoardRow/lb-rank: [c600ff]1[sub]st[/sub][-]", screen);
        Assert.Contains("UI Root/LeaderBoard/LeaderBoardRow/lb-rank: [ff9600]2[sub]nd[/sub][-]", screen);
        Assert.Contains("UI Root/LeaderBoard/LeaderBoardRow/lb-rank: [00f0ff]3[sub]rd[/sub][-]", screen);
        Assert.Contains("UI Root/LeaderBoard/LeaderBoardRow/lb-name: Kestrel", screen);
        // Five attacks to start; one fight spends one, so later screens show 4.
        Assert.Contains("UI Root/lb-attack-turn: Attacks left: 5", screen);
        Assert.Contains("UI Root/lb-rank: Rank: " + rank, screen);

        Run("click UI Root/btn-fight");
        screen = Screen();
        Assert.Contains("UI Root/FindOpponent/Frame/row-1/lb-Name: Brom", screen);
        Assert.Contains("UI Root/FindOpponent/Frame/row-1/lb-level: 2", screen);
        // Lower numbers are better ranks, so the first offered opponent sits one place above.
        Assert.Contains("UI Root/FindOpponent/Frame/row-1/lb-rank: " + (rank - 1), screen);
        Assert.Contains("UI Root/FindOpponent/Frame/row-1/lb-class: Warrior", screen);
        Assert.Contains("UI Root/FindOpponent/Frame/row-3/lb-class: Witch", screen);

        // The opponent fights back on its own; its death wins.
        Run("click UI Root/FindOpponent/Frame/row-1/btn-select", "wait 3");
        Assert.Equal("Game-Arena", Application.loadedLevelName);
        Assert.True(Hero.CurrentHP < Hero.MaxHP);
        Player brom = GameObject.Find("Brom").GetComponent<Player>();
        Assert.Equal(CharType.Opponent, brom.CType);
        while (brom.CState != CharState.Dead) brom.ApplyDamage(100000);
        // The wait lets the win be reported; no command may print an error.
        Assert.DoesNotContain("error:", Run("wait 3"));
        screen = Screen();
        Assert.Contains("UI Root/WinScreen/lb-rank: Rank: " + (rank - 1), screen);
        Assert.Contains("UI Root/WinScreen/lb-honor: +10 Honor", screen);
        Assert.Null(GameObject.Find("UI Root/WinScreen/btn-retry"));
        Assert.Equal(4, Me["rank_game_available"].f);
        // The ranks swap: the player takes rank - 1 and the beaten opponent takes the old rank.
        Assert.Equal(rank, Seed("Brom")["rank"].f);
        Assert.Equal(10, server.Accounts[0].Honor);
        // Honor must match on the server and on the client.
        Assert.Equal(10, Account.Instance.Honor);

        Run("click UI Root/WinScreen/btn-map");
        Assert.Equal("Engagement", Application.loadedLevelName);
        screen = Screen();
        Assert.Contains("UI Root/lb-attack-turn: Attacks left: 4", screen);
        Assert.Contains("UI Root/Reports/ReportRow/lb: You beat Brom. Your rank: " + (rank - 1), screen);
    }

    [Fact]
    public void ALostDefenceOffersRevengeAndALostFightIsReported()
    {
        Start(true);
        string screen = Screen();
        Assert.Contains("UI Root/Reports/ReportRow/lb: Brom beat you. Your rank: " + Me["rank"].f, screen);
        Assert.Contains("UI Root/Reports/ReportRow/lb-btn-revenge/Label: Revenge", screen);

        Run("click UI Root/Reports/ReportRow/lb-btn-revenge");
        Assert.Equal("Game-Arena", Application.loadedLevelName);
        // Revenge fights the reporting opponent at that opponent's current rank.
        Assert.Equal((int)Seed("Brom")["rank"].f, Global.OpponentRank);
        Assert.NotNull(GameObject.Find("Brom"));
        while (Hero.CState != CharState.Dead) Hero.ApplyDamage(100000);
        Run("wait 1");
        // A loss still gives +2 Honor, and the arena has no revive button.
        Assert.Contains("UI Root/LoseScreen/lb-honor: +2 Honor", Screen());
        Assert.Null(GameObject.Find("UI Root/LoseScreen/btn-revive"));

        Run("click UI Root/LoseScreen/btn-map");
        screen = Screen();
        Assert.Contains("UI Root/lb-attack-turn: Attacks left: 4", screen);
        Assert.Contains("UI Root/Reports/ReportRow/lb: You lost to Brom", screen);
        // Once used, the revenge offer is gone from the report.
        Assert.DoesNotContain("lb-btn-revenge", screen);
    }

    [Fact]
    public void WithoutAttacksFightsAreRefusedUntilOneIsBoughtForGems()
    {
        server = StageTests.BootWithCharacter("warrior");
        // Set before loading the screen so it shows 0 attacks.
        Me.SetField("rank_game_available", 0);
        server.ArenaFight(Seed("Brom"), Me, true);
        Run("go Engagement");
        Assert.Contains("UI Root/lb-attack-turn: Attacks left: 0", Screen());
        // The alert text comes back in Run's output; the OK click only dismisses it.
        Assert.Contains("[alert] You have no attacks left", Run("click UI Root/btn-fight", "click Alert Root/Alert/btn-ok"));
        Assert.Null(GameObject.Find("UI Root/FindOpponent/Frame"));
        Assert.Contains("[alert] You have no attacks left", Run("click UI Root/Reports/ReportRow/lb-btn-revenge", "click Alert Root/Alert/btn-ok"));
        Assert.Equal("Engagement", Application.loadedLevelName);

        int gems = server.Accounts[0].Gem;
        Assert.Contains("[alert] Buy an attack for 2 gems?", Run("click UI Root/btn-buy-attack-turn"));
        Run("click Alert Root/Alert/btn-yesno-1");
        // One attack costs 2 gems, taken on both the server and the client.
        Assert.Equal(gems - 2, server.Accounts[0].Gem);
        Assert.Equal(gems - 2, Account.Instance.Gem);
        Assert.Equal(1, Me["rank_game_available"].f);
        Assert.Contains("UI Root/lb-attack-turn: Attacks left: 1", Screen());
    }

    [Fact]
    public void CheckInfoShowsTheOtherPlayerAndTheCountdownRenews()
    {
        server = StageTests.BootWithCharacter("warrior");
        server.ArenaFight(Seed("Nyx"), Me, false);
        // The week's reward is ten seconds away, so the countdown runs out within the later wait.
        server.ArenaRewardAt = DateTime.UtcNow.AddSeconds(10);
        Run("go Engagement", "click UI Root/LeaderBoard/LeaderBoardRow/btn-check-info");
        string screen = Screen();
        Assert.Contains("RootInfoView(Clone)/View/lb-name: Kestrel", screen);
        Assert.Contains("RootInfoView(Clone)/View/lb-level: Lv.8", screen);
        Assert.Contains("RootInfoView(Clone)/View/lb-class: Warrior", screen);
        Assert.Contains("RootInfoView(Clone)/View/lb-items: [9d9d9d]Trash Iron Sword[-] | [9d9d9d]Trash Leather Armor[-] | Default Warrior", screen);
        Run("click RootInfoView(Clone)/View/btn-close");
        Assert.Null(GameObject.Find("RootInfoView(Clone)/View"));
        // A report's click shows its opponent in the same view.
        Assert.Contains("UI Root/Reports/ReportRow/lb: Nyx attacked you and lost", Screen());
        Run("click UI Root/Reports/ReportRow");
        Assert.Contains("RootInfoView(Clone)/View/lb-name: Nyx", Screen());

        // The countdown's end asks for the next week's.
        server.ArenaRewardAt = DateTime.UtcNow.AddSeconds(-1);
        Run("wait 11");
        Assert.Contains("UI Root/Reward/TimeCountDown: Reward in 167:59:5", Screen());
    }
}
