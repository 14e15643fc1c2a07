/*
 * Plays the co-op boss cave through the host: the BossCave scene, the fight button, then the
 * Game-Coop stage. There, Global.m_Players holds the hero at index 0 and two allies, and
 * Global.m_Enemies holds the boss and its minion waves. Fight boots a character and enters the
 * stage, returning once the first minion wave has spawned. Dealt reads CoopManager's per-player
 * damage array, which the last test shows is indexed like m_Players. Several tests disable ally AI
 * or the boss controller so that only the rule under test acts.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>J17: the co-op boss cave, its allies, boss intro, minion waves, retargeting and finish.</summary>
public class CoopTests
{
    /// <summary>A hero (a warrior by default) in the boss cave, then the fight: the co-op stage once its first minion wave is out.</summary>
    static GameServer Fight(string classKey = "warrior")
    {
        GameServer server = StageTests.BootWithCharacter(classKey);
        GameHost.Execute("go BossCave");
        GameHost.Execute("click UI Root/btn-fight");
        while (Global.m_Enemies.Count <= ModelBossStage.BossStage.BossCount) GameHost.Execute("wait 0.1");
        return server;
    }

    static Boss TheBoss { get { return Global.m_Enemies.OfType<Boss>().First(); } }
    /// <summary>
    /// Index 0 is the current character and index 2 is Allies[1], as the damage test checks against
    /// GetDamageDealed.
    /// </summary>
    static int[] Dealt { get { return CoopManager.Instance.m_DamageDealt; } }

    [Fact]
    public void CaveLeadsToACoopStageWonWithAlliesThenToTheNextStage()
    {
        GameServer server = StageTests.BootWithCharacter("warrior");
        GameHost.Execute("go Map");
        GameHost.Execute("go BossCave");
        Assert.Equal("bs1", ModelBossStage.BossStage.ID);
        Assert.Equal(new[] { CharacterClassType.WARRIOR, CharacterClassType.WITCH }, ModelAlly.Instance.Allies.Select(a => a.ClassType));
        int gold = Account.Instance.Gold;

        GameHost.Execute("click UI Root/btn-fight");
        Assert.Equal("Game-Coop", Application.loadedLevelName);
        Assert.Equal(3, Global.m_Players.Count);
        // The hero starts at x 0 and the allies at -5 and 5.
        Assert.Equal(new[] { 0f, -5f, 5f }, Global.m_Players.Select(p => p.CurrentPosition.x));
        // The intro: the boss rises in the camera's sight, still, then the camera goes back to the hero.
        GameHost.Execute("wait 1.4");
        Assert.Same(TheBoss.m_Transform, Cam.Instance.target);
        // At 1.4 seconds the boss is still below ground, its y between -6.9 and -0.1, so it is
        // mid-rise while the camera follows it.
        Assert.InRange(TheBoss.CurrentPosition.y, -6.9f, -0.1f);
        string screen = GameHost.ScreenText();
        Assert.Contains("UI Root/BarAnchor/BossAvatar/Name: Dote", screen);
        Assert.Contains("UI Root/CharAnchor/AllyAvatar/Avatar: sprite avatar/avatar-witch", screen);
        Assert.Contains("UI Root/Labels/AllyNameTag: " + ModelAlly.Instance.Allies[1].Name, screen);
        GameHost.Execute("wait 2");
        Assert.Same(Global.m_Players[0].m_Transform, Cam.Instance.target);
        // The hero is at full HP after the intro, so the boss does not attack while rising.
        Assert.Equal(Global.m_Players[0].MaxHP, Global.m_Players[0].CurrentHP);

        // The allies alone kill the boss.
        for (int t = 0; t < 120 && GameScene.Instance.State == GameState.Running; t++) GameHost.Execute("wait 1");
        Assert.Equal(GameState.Win, GameScene.Instance.State);
        Assert.True(Dealt[1] + Dealt[2] > 0 && Dealt[0] == 0);
        GameHost.Execute("wait 3");
        Assert.Contains("UI Root/WinScreen/lb-gold: +300", GameHost.ScreenText());
        Assert.Equal(gold + 300, Account.Instance.Gold);
        // Winning bs1 unlocks bs2 and counts once toward quest q3.
        Assert.Equal("bs2", ModelBossStage.MaxBossStage);
        Assert.Equal(1, server.Accounts[0].QuestCount["q3"]);

        ServerAccount owner;
        string friend = ModelAlly.Instance.Allies[0].Name;
        // Finds the ally's character and the account that owns it, which receives the friend
        // request.
        JSONObject ally = server.Named(friend, out owner);
        Assert.Contains("[alert] Friend request sent", GameHost.Execute("click UI Root/WinScreen/btn-addfriend-0"));
        Assert.Contains(owner.FriendRequests, q => q["request_name"].str == "Ann" && q["own_character_id"].str == ally["id"].str);
        // The add-friend button is removed once its request is sent.
        Assert.Null(GameObject.Find("UI Root/WinScreen/btn-addfriend-0"));

        GameHost.Execute("click UI Root/WinScreen/btn-next");
        Assert.Equal("Game-Coop", Application.loadedLevelName);
        Assert.Equal("bs2", ModelBossStage.BossStage.ID);

        GameHost.Execute("click UI Root/btn-pause");
        GameHost.Execute("click UI Root/PausePanel/btn-exit");
        Assert.Equal("BossCave", Application.loadedLevelName);
        // Leaving through pause returns to the cave and keeps bs2 as the current boss stage.
        Assert.Equal("bs2", ModelBossStage.BossStage.ID);
    }

    [Fact]
    public void BossesAndAlliesTurnToTheNearestLivingOne()
    {
        Fight();
        GameHost.Execute("wait 1");
        Boss boss = TheBoss;
        Player ally = Global.m_Players[2];
        // The ally is placed beside the boss and the other ally far off, so the directly invoked
        // detection picks this ally as the nearest.
        ally.m_Transform.position = boss.CurrentPosition + Vector3.right;
        Global.m_Players[1].m_Transform.position = new Vector3(60, 0, 60);
        CoopManager.Instance.EnemyDetectPlayer();
        Assert.Same(ally.gameObject, boss.m_Target);

        // A fallen ally is passed over: half a second later the boss turns to the nearest living.
        while (ally.CState != CharState.Dead) ally.ApplyDamage(100000);
        // 0.6 seconds is past the half second in which the boss retargets.
        GameHost.Execute("wait 0.6");
        Assert.Same(Global.m_Players[0].gameObject, boss.m_Target);

        Character minion = Global.m_Enemies.Last(e => e.CState != CharState.Dead);
        Global.m_Players[1].m_Transform.position = minion.CurrentPosition + Vector3.right * 0.5f;
        // SendMessage calls PlayerDetectEnemy by name on CoopManager's components, so the ally's
        // targeting runs at once.
        CoopManager.Instance.SendMessage("PlayerDetectEnemy");
        Assert.Same(minion, Global.m_Players[1].GetComponent<AIController>().m_Target);
    }

    [Fact]
    public void NoMinionWaveWhileAMinionLives()
    {
        Fight();
        // Allies and boss held still, so only the wave rule acts.
        foreach (Player ally in Global.m_Players.Skip(1)) ally.GetComponent<AIController>().enabled = false;
        GameHost.Execute("wait 1");
        TheBoss.EnableController = false;
        TheBoss.EnableAttack = false;
        Character[] wave = Global.m_Enemies.Where(e => !(e is Boss)).ToArray();
        // The first wave holds exactly MaxEnemyCount minions.
        Assert.Equal(ModelBossStage.BossStage.MaxEnemyCount, wave.Length);

        while (wave[0].CState != CharState.Dead) wave[0].ApplyDamage(100000);
        // This minion stays alive but far away. The 20-second wait shows no wave comes while it
        // lives, and that the dead minion has left the list.
        wave[1].m_Transform.position = new Vector3(300, 0, 300);
        GameHost.Execute("wait 20");
        Assert.Equal(new Character[] { TheBoss, wave[1] }, Global.m_Enemies);

        while (wave[1].CState != CharState.Dead) wave[1].ApplyDamage(100000);
        GameHost.Execute("wait 4");
        // Within 4 seconds of the last minion's death a full new wave is up.
        Assert.Equal(1 + ModelBossStage.BossStage.MaxEnemyCount, Global.m_Enemies.Count(e => e.CState != CharState.Dead));

        // The new wave's minions, reused from the pool, each point their own arrow.
        Assert.Contains(wave[0], Global.m_Enemies);
        // m_Navigator is private on EnemyNavigator, so it is read by reflection to reach each
        // minion's arrow.
        System.Reflection.FieldInfo field = typeof(EnemyNavigator).GetField("m_Navigator", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Transform[] arrows = Global.m_Enemies.OfType<Enemy>().Where(e => !(e is Boss)).Select(e => (Transform)field.GetValue(e.Navigator)).ToArray();
        Assert.All(arrows, arrow => Assert.True(arrow.gameObject.activeSelf));
        Assert.Equal(arrows.Length, arrows.Distinct().Count());
    }

    [Fact]
    public void FrostNovaSlowsAMinionWhateverTheDecimalSeparator()
    {
        Fight("witch");
        foreach (Player ally in Global.m_Players.Skip(1)) ally.GetComponent<AIController>().enabled = false;
        Character minion = Global.m_Enemies.First(e => !(e is Boss));
        minion.m_Transform.position = Global.m_Players[0].CurrentPosition + Vector3.right;
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // German formatting uses a comma as the decimal separator. The finally block restores the
        // culture so later tests keep theirs.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            GameHost.Execute("click UI Root/Skills/skill-2");
            // Polls for up to 100 × 0.02 = 2 seconds until the Slow flag is set.
            for (int i = 0; i < 100 && (minion.Status & StatusEffect.Slow) == 0; i++) GameHost.Execute("wait 0.02");
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Equal(0.5f, minion.SpeedFactor);
    }

    [Fact]
    public void DamageIsCreditedToEachPlayerAndSharesTheBossPoints()
    {
        GameServer server = Fight();
        StageTests.Fight(15);
        Assert.All(Dealt, d => Assert.True(d > 0));
        // Damage is keyed by character ID, with a total_blood entry that also serves as the
        // divisor for boss points below.
        JSONObject damage = CoopManager.Instance.GetDamageDealed();
        Assert.Equal(Dealt[0], damage[Account.Instance.CurrentCharacter.CharacterID].f);
        Assert.Equal(Dealt[2], damage[ModelAlly.Instance.Allies[1].CharacterID].f);
        Assert.Equal(2250, damage["total_blood"].f);

        int own = Dealt[0];
        while (TheBoss.CState != CharState.Dead) TheBoss.ApplyDamage(100000);
        GameHost.Execute("wait 3");
        // Boss points are the hero's share of 10, rounded: for example 900 damage gives 10 × 900 /
        // 2250 = 4.0, plus 0.5 truncated to 4.
        Assert.Equal((int)(10f * own / 2250 + 0.5f), Account.Instance.CurrentCharacter.BP);
        Assert.Equal(Account.Instance.CurrentCharacter.BP, server.Accounts[0].Characters[0]["bp"].f);
    }
}
