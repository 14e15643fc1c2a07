using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>J14 and J15: bosses and their skills, and the escort stage with its carriage.</summary>
public class BossTests
{
    static Player Hero { get { return GameScene.Instance.getPlayer; } }

    /// <summary>Kills the live monsters but the bosses and those kept, and tops up the hero.</summary>
    static void Clear(params Enemy[] keep)
    {
        foreach (Enemy e in Global.m_Enemies.ToArray())
            if (!(e is Boss) && !keep.Contains(e) && e.CState != CharState.Dead) e.ApplyDamage(100000);
        Hero.CurrentHP = Hero.MaxHP;
    }

    /// <summary>Boots, enters the stage and clears the monsters until its boss comes.</summary>
    static Boss ReachBoss(string stage)
    {
        StageTests.BootWithCharacter("warrior");
        // The boss stats are loaded afresh, as the tests change them.
        ModelEnemy.BossInfo.Clear();
        GameHost.Execute("go " + stage);
        for (int i = 0; i < 100 && !Global.m_Enemies.OfType<Boss>().Any(); i++)
        {
            Clear();
            GameHost.Execute("wait 0.5");
        }
        return Global.m_Enemies.OfType<Boss>().Single();
    }

    /// <summary>The states a boss goes through while the hero, kept alive, fights.</summary>
    static HashSet<CharState> Watch(Boss boss, float seconds, HashSet<CharState> wanted)
    {
        HashSet<CharState> states = new HashSet<CharState>();
        for (float t = 0; t < seconds && !states.IsSupersetOf(wanted); t += 0.1f)
        {
            Hero.CurrentHP = Hero.MaxHP;
            if (t % 1 < 0.1f) StageTests.Fight(0.1f);
            else GameHost.Execute("wait 0.1");
            states.Add(boss.CState);
        }
        return states;
    }

    [Fact]
    public void BossWaveIsFoughtAndItsLastBossWinsTheStage()
    {
        Boss boss = ReachBoss("Game-Dote");
        Assert.Contains("Dote (", GameHost.Execute("world"));
        Assert.Contains("UI Root/BarAnchor/BossAvatar/Name: Dote", GameHost.ScreenText());
        boss.GetSetting().UnBreak = 0;
        Hero.GetSetting().BreakRate = 1;
        HashSet<CharState> wanted = new HashSet<CharState> { CharState.Walk, CharState.Attack, CharState.PreSkill, CharState.Skill, CharState.GetHit };
        Assert.Subset(Watch(boss, 30, wanted), wanted);
        Assert.True(boss.CurrentHP < boss.GetSetting().HP);

        boss.ApplyDamage(10000000);
        Assert.Equal(GameState.Win, GameScene.Instance.State);
        GameHost.Execute("wait 3");
        Assert.Contains("UI Root/WinScreen/lb-gold: +", GameHost.ScreenText());
    }

    [Theory]
    [InlineData("Game-Buca", "Buca", "fire-breath", "meteor")]
    [InlineData("Game-Cerberus", "Cerberus", "triple-bite", "howl")]
    public void EachBossAttacksCastsAndBreaks(string stage, string name, string melee, string range)
    {
        // The first wave hurts the hero; on Buca, bats and shamans shoot from their first spawn on.
        StageTests.BootWithCharacter("warrior");
        GameHost.Execute("go " + stage);
        GameHost.Execute("wait 30");
        Assert.True(Hero.CurrentHP < Hero.MaxHP);
        Boss boss = ReachBoss(stage);
        Assert.Equal(name, boss.name);
        int hurt = 0;
        HashSet<string> seen = new HashSet<string>();
        for (int i = 0; i < 300; i++)
        {
            // Half the time the hero stands, then goes for the boss.
            Clear();
            if (i >= 150 && i % 10 == 0) StageTests.Fight(0.1f);
            else GameHost.Execute("wait 0.1");
            hurt += Hero.MaxHP - Hero.CurrentHP;
            seen.Add(boss.CState.ToString());
            foreach (string clip in new[] { "pre-" + melee, melee, "pre-" + range, range }) if (boss.m_Animation.IsPlaying(clip)) seen.Add(clip);
        }
        Assert.Subset(seen, new HashSet<string> { "Attack", "pre-" + melee, melee, "pre-" + range, range });
        Assert.True(hurt > 0);

        // A hero that always breaks against a boss that never resists breaks it until it recovers.
        while (boss.CState == CharState.PreSkill || boss.CState == CharState.Skill) GameHost.Execute("wait 0.1");
        Hero.GetSetting().BreakRate = 1;
        boss.GetSetting().UnBreak = -1;
        boss.GetSetting().Dodge = 0;
        boss.ApplyDamage(1);
        boss.Break(Hero.CurrentPosition);
        Assert.Equal(CharState.GetHit, boss.CState);
        GameHost.Execute("wait 1");
        Assert.NotEqual(CharState.GetHit, boss.CState);
    }

    static void UntilCast(Boss boss)
    {
        for (int i = 0; i < 300 && boss.CState != CharState.PreSkill; i++)
        {
            Hero.CurrentHP = Hero.MaxHP;
            GameHost.Execute("wait 0.1");
        }
    }

    [Fact]
    public void SkillsCoolDownStopCleanlyAndShieldOnlyFromBreaks()
    {
        Boss boss = ReachBoss("Game-Dote");
        // More monsters in the boss wave, so that some still live when the boss falls.
        ModelScene.Scene.CurrentWave.EnemyNumber[1] = new WaveEnemyInfo("mob", "e2", "Imp", 1, 20);
        BossSkillSystem skills = boss.GetComponent<BossSkillSystem>();
        UntilCast(boss);
        Assert.True(boss.m_Animation.IsPlaying("pre-rock-throw"));

        // Casting: no break, hits still land; flying as well makes it invulnerable.
        Hero.GetSetting().BreakRate = 1;
        boss.GetSetting().UnBreak = -1;
        boss.GetSetting().Dodge = 0;
        boss.Break(Hero.CurrentPosition);
        Assert.Equal(CharState.PreSkill, boss.CState);
        int hp = boss.CurrentHP;
        boss.ApplyDamage(100);
        Assert.True(boss.CurrentHP < hp);
        boss.Fly(true);
        hp = boss.CurrentHP;
        boss.ApplyDamage(100);
        Assert.Equal(hp, boss.CurrentHP);
        boss.Fly(false);

        // A stopped cast gives the layer back; the skill keeps cooling, another type casts.
        skills.ForceStop(-1);
        Assert.Equal(CharState.Idle, boss.CState);
        boss.Fly(true);
        Assert.False(boss.isInvulnerable);
        boss.Fly(false);
        skills.PreSkill("range");
        Assert.Equal(CharState.Idle, boss.CState);
        skills.ForceStop(0);
        skills.PreSkill("melee");
        Assert.Equal(CharState.PreSkill, boss.CState);
        skills.ForceStop(1);
        Assert.Equal(CharState.PreSkill, boss.CState);
        GameHost.Execute("wait 0.55");
        Assert.Equal(CharState.Skill, boss.CState);
        Assert.True(boss.m_Animation.IsPlaying("ground-slam"));
        GameHost.Execute("wait 2");
        Assert.NotEqual(CharState.Skill, boss.CState);
        boss.ApplyDamage(1);
        boss.Break(Hero.CurrentPosition);
        Assert.Equal(CharState.GetHit, boss.CState);

        // A broken boss casts nothing; a dead one stops its cast. The last boss's fall kills the
        // other monsters and drops the wave's items.
        skills.PreSkill("melee");
        Assert.Equal(CharState.GetHit, boss.CState);
        GameHost.Execute("wait 1");
        UntilCast(boss);
        Assert.Contains(Global.m_Enemies, e => !(e is Boss) && e.CState != CharState.Dead);
        boss.ApplyDamage(10000000);
        Assert.Equal(CharState.Dead, boss.CState);
        Assert.True(boss.m_Animation.IsPlaying("die"));
        Assert.Equal(GameState.Win, GameScene.Instance.State);
        Assert.All(Global.m_Enemies, e => Assert.Equal(CharState.Dead, e.CState));
        Assert.Equal(0, ModelScene.Scene.CurrentWave.ItemNumber.Values.Sum());
        // They die as when killed: their bars go, then they leave the stage.
        Assert.DoesNotContain("UI Root/Labels/EHBar", GameHost.ScreenText());
        GameHost.Execute("wait 3.5");
        Assert.All(Global.m_Enemies, e => Assert.IsType<Boss>(e));
    }

    static Carriage Cart { get { return GameScene.Instance.m_Carriage; } }

    [Fact]
    public void CarriageWalksToTheFinishAndWins()
    {
        GameServer server = StageTests.BootWithCharacter("warrior");
        GameHost.Execute("go Game-Escort");
        Assert.Contains("UI Root/CarriageHP: bar 1.00", GameHost.ScreenText());
        GameHost.Execute("wait 2");
        Assert.True(Cart.m_Transform.position.z > 2);
        Assert.DoesNotContain("UI Root/Road: bar 1.00", GameHost.ScreenText());
        for (int i = 0; i < 60 && GameScene.Instance.State == GameState.Running; i++)
        {
            Clear();
            GameHost.Execute("wait 0.5");
        }
        Assert.Equal(GameState.Win, GameScene.Instance.State);
        Assert.Contains("UI Root/Road: bar 0.0", GameHost.ScreenText());
        GameHost.Execute("wait 5");
        Assert.Contains("UI Root/WinScreen/lb-gold: +350", GameHost.ScreenText());
        Assert.True(server.Accounts[0].Characters[0]["exp"].f > 0);
    }

    [Fact]
    public void MonstersNearerTheCarriageHitAndFreezeItAndItsDeathLoses()
    {
        StageTests.BootWithCharacter("warrior");
        GameHost.Execute("go Game-Escort");
        GameHost.Execute("wait 1.5");
        Enemy imp = Global.m_Enemies.OfType<EnemyImp>().First();
        Enemy bomb = Global.m_Enemies.OfType<EnemyBomb>().First();
        bomb.m_Transform.position = new Vector3(30, 0, 30);
        imp.m_Transform.position = Cart.m_Transform.position + new Vector3(3, 0, 0);
        for (int i = 0; i < 50 && GameHost.ScreenText().Contains("CarriageHP: bar 1.00"); i++)
        {
            Clear(imp, bomb);
            GameHost.Execute("wait 0.1");
        }
        Assert.True(Vector3.Distance(imp.TargetPosition, Cart.m_Transform.position) < 0.01f);
        float z = Cart.m_Transform.position.z;
        GameHost.Execute("wait 1");
        Assert.Equal(z, Cart.m_Transform.position.z);

        // Once the imp is gone it walks on; a bomb killed beside it blows up on it.
        for (int i = 0; i < 30; i++)
        {
            Clear(bomb);
            GameHost.Execute("wait 0.1");
        }
        Assert.True(Cart.m_Transform.position.z > z);
        string before = GameHost.ScreenText();
        bomb.m_Transform.position = Cart.m_Transform.position + new Vector3(2, 0, 1);
        bomb.ApplyDamage(100000);
        GameHost.Execute("wait 1.1");
        z = Cart.m_Transform.position.z;
        Assert.NotEqual(before.Split('\n').First(l => l.Contains("CarriageHP")), GameHost.ScreenText().Split('\n').First(l => l.Contains("CarriageHP")));
        GameHost.Execute("wait 1");
        Assert.Equal(z, Cart.m_Transform.position.z);

        // With its HP gone it dies and the stage is lost; reviving brings it back on its way.
        Cart.ApplyDamage(100000);
        Assert.Contains("UI Root/CarriageHP: bar 0.00", GameHost.ScreenText());
        GameHost.Execute("wait 2.1");
        Assert.Equal(GameState.Lose, GameScene.Instance.State);
        Assert.True(Cart.m_Animation.IsPlaying("die"));
        Assert.Contains("UI Root/LoseScreen/Label: You lose", GameHost.ScreenText());
        GameHost.Execute("click UI Root/LoseScreen/btn-revive");
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        Assert.Equal(GameState.Running, GameScene.Instance.State);
        Assert.Contains("UI Root/CarriageHP: bar 1.00", GameHost.ScreenText());
        z = Cart.m_Transform.position.z;
        GameHost.Execute("wait 0.5");
        Assert.True(Cart.m_Transform.position.z > z);
    }
}
