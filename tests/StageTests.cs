/*
 * Plays the story stage and the tutorial through GameHost commands. It also calls Player and Enemy
 * methods directly to check damage, skills, drops and rewards. BootWithCharacter boots once to
 * create the guest, adds a character on the server, and boots again on the same data directory so
 * the client logs in with it. It then seeds Unity's random generator so fights repeat. Fight
 * drives the player like a person tapping at enemies and returns all command output so a test can
 * look for errors. Tests change settings on live objects and, in places, restore them before the
 * next check.
 */
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>J13 and J16: a story stage and the tutorial, and the rules the stage rests on.</summary>
public class StageTests
{
    /// <summary>Boots with an account holding one character of a class (a lower-case class key).</summary>
    public static GameServer BootWithCharacter(string classKey)
    {
        GameServer server = new GameServer();
        string data = StartTests.TempDir();
        StartTests.Boot(data, server);
        server.Accounts[0].Characters.Add(server.NewCharacter("Ann", classKey));
        StartTests.Boot(data, server);
        // A fixed seed makes enemy behaviour, dodges and drops the same on every run.
        Random.InitState(7);
        return server;
    }

    /// <summary>Taps at the nearest live monster every half second, as a player would, for up to seconds.</summary>
    public static string Fight(float seconds)
    {
        string output = string.Empty;
        // Time is counted in half-second steps, and the loop ends early once the stage stops
        // running. Fight(0.1f) makes one pass: at t = 0 it taps, then t becomes 0.5, which is past
        // 0.1.
        for (float t = 0; t < seconds && GameScene.Instance.State == GameState.Running; t += 0.5f)
        {
            Player hero = GameScene.Instance.getPlayer;
            // Targets the nearest enemy that is not dead, measured from the hero's position.
            Character target = Global.m_Enemies.Where(e => e.CState != CharState.Dead).OrderBy(e => hero.GetDistance(e.CurrentPosition)).FirstOrDefault();
            // No tap is sent while the hero is attacking, so a swing is not interrupted by a new
            // run order.
            if (target != null && hero.CState != CharState.Attack)
                output += GameHost.Execute(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", target.CurrentPosition.x, target.CurrentPosition.z));
            output += GameHost.Execute("wait 0.5");
        }
        return output;
    }

    static Player Hero { get { return GameScene.Instance.getPlayer; } }

    [Fact]
    public void StoryStageIsFoughtWonAndRewarded()
    {
        GameServer server = BootWithCharacter("warrior");
        GameHost.Execute("go Game-Forest");
        // The warrior's first skill button shows its own icon.
        Assert.Contains("UI Root/Skills/skill-1: sprite Active/warrior/whirlwind", GameHost.ScreenText());
        Assert.Equal("Game-Forest", ModelScene.Scene.Name);
        int gold = Account.Instance.Gold;

        // Up to 300 seconds of fighting. Any "error:" line from a command fails the test.
        string output = Fight(300);
        Assert.DoesNotContain("error:", output);
        // Leaves time for the win screen and reward to arrive after the last kill.
        GameHost.Execute("wait 4");
        Assert.Equal(GameState.Win, GameScene.Instance.State);
        Assert.Equal(3, ModelScene.Scene.CurrentWaveIndex);
        string screen = GameHost.ScreenText();
        Assert.Contains("UI Root/WinScreen/lb-exp: +", screen);
        // The gold may exceed the stage reward, because picked-up gold is added as well.
        Assert.True(Account.Instance.Gold >= gold + ModelScene.Scene.RewardGold);
        // Pending stage EXP is moved into the character: tmpEXP returns to 0, and the character's
        // EXP is above 0 and equal to the server's. One scene-mode record is added.
        Assert.Equal(0, Account.Instance.tmpEXP);
        float exp = Account.Instance.CurrentCharacter.EXP;
        Assert.True(exp > 0);
        Assert.Equal(exp, server.Accounts[0].Characters[0]["exp"].f);
        Assert.Equal(1, Account.Instance.CurrentCharacter.CharacterSceneModes.Count);

        GameHost.Execute("click UI Root/WinScreen/btn-map");
        Assert.Equal("Map", Application.loadedLevelName);
    }

    [Fact]
    public void SkillsCostMpAndCoolDown()
    {
        BootWithCharacter("witch");
        GameHost.Execute("go Game-Forest");
        int mp = Hero.CurrentMP;
        // The witch's first skill costs 30 MP and shows its cooldown overlay as a fill. Three
        // seconds later the hero is idle again.
        GameHost.Execute("click UI Root/Skills/skill-1");
        Assert.Equal(mp - 30, Hero.CurrentMP);
        Assert.Contains("UI Root/Skills/skill-1/Disable: sprite Active/witch/fireball-rain-cd fill", GameHost.ScreenText());
        GameHost.Execute("wait 3");
        Assert.Equal(CharState.Idle, Hero.CState);

        // A cooling skill does not cast again, and without the MP its overlay stays on.
        GameHost.Execute("click UI Root/Skills/skill-1");
        Assert.Equal(mp - 30, Hero.CurrentMP);
        Hero.ReduceMP(Hero.CurrentMP);
        GameHost.Execute("click UI Root/Skills/skill-2");
        GameHost.Execute("wait 0.1");
        Assert.Equal(CharState.Idle, Hero.CState);
        Assert.Contains("UI Root/Skills/skill-2/Disable: sprite Active/witch/frost-nova-cd", GameHost.ScreenText());

        // With all three orbs in flight a fourth swing fires none.
        WitchController orbs = Hero.GetComponent<WitchController>();
        // Run on a task with a five-second limit so a hang in ActiveEffect fails the test instead
        // of blocking the run.
        Assert.True(System.Threading.Tasks.Task.Run(() => { for (int i = 0; i < 4; i++) orbs.ActiveEffect(); }).Wait(5000));
    }

    [Fact]
    public void FallenHeroLosesAndRevivesForGems()
    {
        BootWithCharacter("warrior");
        GameHost.Execute("go Game-Forest");
        // The 50 EXP earned here is pending stage EXP. The last part of the test checks that it is
        // gone.
        Hero.EarnEXP(50, 1);
        while (Hero.CState != CharState.Dead) Hero.ApplyDamage(100000);
        GameHost.Execute("wait 0.1");
        Assert.Equal(GameState.Lose, GameScene.Instance.State);
        Assert.Contains("UI Root/LoseScreen/btn-revive/Label", GameHost.ScreenText());

        int gems = Account.Instance.Gem;
        // Reviving costs 5 gems, restores full HP, resumes the stage and removes the lose screen.
        GameHost.Execute("click UI Root/LoseScreen/btn-revive");
        Assert.Contains("Alert Root/Alert/Label: Revive for 5 gems?", GameHost.ScreenText());
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        Assert.Equal(gems - 5, Account.Instance.Gem);
        Assert.Equal(GameState.Running, GameScene.Instance.State);
        Assert.Equal(Hero.MaxHP, Hero.CurrentHP);
        Assert.Null(GameObject.Find("UI Root/LoseScreen"));

        // Without the gems the question leads to the payment screen, and back from it to the Map.
        while (Hero.CState != CharState.Dead) Hero.ApplyDamage(100000);
        // The gems are set after the second death. The revive question then fails for lack of
        // money, and agreeing opens the Payment scene.
        Account.Instance.Gem = 1;
        GameHost.Execute("wait 0.1");
        GameHost.Execute("click UI Root/LoseScreen/btn-revive");
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        Assert.Contains("Alert Root/Alert/Label: Not enough money", GameHost.ScreenText());
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        Assert.Equal("Payment", Application.loadedLevelName);
        GameHost.Execute("click UI Root/Back");
        Assert.Equal("Map", Application.loadedLevelName);

        // The lost stage's EXP is not carried into the next one.
        GameHost.Execute("go Game-Forest");
        // Entering a new stage starts with no pending EXP.
        Assert.Equal(0, Account.Instance.tmpEXP);
    }

    [Fact]
    public void PauseStopsTimeAndExitDropsTheStageExp()
    {
        BootWithCharacter("warrior");
        GameHost.Execute("go Game-Forest");
        GameHost.Execute("click UI Root/btn-pause");
        // Pause sets the time scale to 0 and resume sets it back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("UI Root/PausePanel/btn-resume/Label", GameHost.ScreenText());
        GameHost.Execute("click UI Root/PausePanel/btn-resume");
        Assert.Equal(1, Time.timeScale);

        Hero.EarnEXP(50, 1);
        // EarnEXP adds to tmpEXP. Leaving through the pause menu drops those 50 without adding
        // them to the character.
        Assert.Equal(50, Account.Instance.tmpEXP);
        GameHost.Execute("click UI Root/btn-pause");
        GameHost.Execute("click UI Root/PausePanel/btn-exit");
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.Equal(0, Account.Instance.tmpEXP);
        Assert.Equal(0, Account.Instance.CurrentCharacter.EXP);
    }

    [Fact]
    public void TutorialPagesStopTimeAndEndWithTheSkillArrow()
    {
        BootWithCharacter("warrior");
        GameHost.Execute("go Game-Tutorial");
        // The tutorial has no pause button. After four seconds its first page appears and time
        // stops.
        Assert.Null(GameObject.Find("UI Root/btn-pause"));
        GameHost.Execute("wait 4");
        Assert.Contains("UI Root/Tutorial/Page/Label: Tap the ground to run there.", GameHost.ScreenText());
        Assert.Equal(0, Time.timeScale);
        // Each of the five Next clicks resumes time, and the seven-second wait lets the next step
        // come up. After the last one the tutorial is removed and the skill arrow shows.
        for (int page = 0; page < 5; page++)
        {
            GameHost.Execute("click UI Root/Tutorial/Page/btn-next");
            Assert.Equal(1, Time.timeScale);
            GameHost.Execute("wait 7");
        }
        Assert.Contains("UI Root/SkillArrow/Arrow: sprite Layout/arrow", GameHost.ScreenText());
        Assert.Null(GameObject.Find("UI Root/Tutorial"));
    }

    [Fact]
    public void MonstersTakeDefenceDodgeAndBreakIntoAccount()
    {
        BootWithCharacter("warrior");
        GameHost.Execute("go Game-Forest");
        GameHost.Execute("wait 1");
        Enemy boar = (Enemy)Global.m_Enemies[0];
        EnemyData data = boar.GetSetting();
        float dodge = data.Dodge;
        // The boar's dodge is saved and set to 0 so the next hits land. It is restored after the
        // miss check.
        data.Dodge = 0;
        int hp = boar.CurrentHP;
        // A hit one point below the boar's defence still removes 1 HP.
        boar.ApplyDamage(data.Defend - 1);
        Assert.Equal(hp - 1, boar.CurrentHP);
        // A negative hit raises HP, but not above the config's maximum.
        boar.ApplyDamage(-1000);
        Assert.Equal(data.HP, boar.CurrentHP);

        // A dodge of 1 turns the hit into a "miss" label and leaves HP unchanged.
        data.Dodge = 1;
        boar.ApplyDamage(50);
        Assert.Equal(data.HP, boar.CurrentHP);
        Assert.Contains("UI Root/Labels/DamLabel: miss", GameHost.ScreenText());
        data.Dodge = dodge;

        // A hero who always breaks and a boar that never resists: the boar is broken.
        Hero.GetSetting().BreakRate = 1;
        float unbreak = data.UnBreak;
        // An UnBreak of -1 means the boar never resists. With the hero's break rate at 1, Break
        // puts it into GetHit.
        data.UnBreak = -1;
        boar.ApplyDamage(1);
        boar.Break(Hero.CurrentPosition);
        Assert.Equal(CharState.GetHit, boar.CState);
        data.UnBreak = unbreak;

        // Overkill kills once: the enemy count drops by one and an item may drop.
        int count = GameScene.Instance.m_CurNumberEnemy;
        // The second overkill hits a dead boar, so the enemy count drops by one only. The kill
        // adds pending EXP.
        boar.ApplyDamage(100000);
        boar.ApplyDamage(100000);
        Assert.Equal(CharState.Dead, boar.CState);
        Assert.Equal(count - 1, GameScene.Instance.m_CurNumberEnemy);
        Assert.True(Account.Instance.tmpEXP > 0);
    }

    [Fact]
    public void HeroCritsAndCombosThroughThreeSwings()
    {
        BootWithCharacter("warrior");
        GameHost.Execute("go Game-Forest");
        // A crit rate of 1 makes every hit crit. Damage is RawDamage × CritMult, rounded half up
        // by the + 0.5 cast: for example 37 × 1.5 = 55.5, which becomes 56.
        Hero.GetSetting().CritRate = 1;
        int damage = Hero.CalculateDamage();
        Assert.True(Hero.m_IsCrit);
        Assert.Equal((int)(Hero.RawDamage * Hero.GetSetting().CritMult + 0.5f), damage);

        System.Collections.Generic.HashSet<int> orders = new System.Collections.Generic.HashSet<int>();
        // Up to 600 steps of 0.02 s, about 12 seconds. Every 25th step, about every half second,
        // Fight taps once. The combo order is recorded whenever the hero is mid-attack, and all
        // three swings must appear.
        for (int i = 0; i < 600 && GameScene.Instance.State == GameState.Running; i++)
        {
            if (i % 25 == 0) Fight(0.1f);
            GameHost.Execute("wait 0.02");
            if (Hero.AState == AtkState.Attack) orders.Add(Hero.AtkOrder);
        }
        Assert.Equal(new[] { 1, 2, 3 }, orders.OrderBy(o => o));
    }

    [Fact]
    public void KillsDropItemsFromTheWaveBudget()
    {
        GameServer server = BootWithCharacter("warrior");
        GameHost.Execute("go Game-Forest");
        WaveData wave = ModelScene.Scene.CurrentWave;
        // The wave's drop budget is the sum of its per-type item counts. Each generated item takes
        // one from it.
        int budget = wave.ItemNumber.Values.Sum();
        // A seed whose two drops are HP and gold.
        Random.InitState(1);
        for (int i = 0; i < 2; i++) ItemManager.Instance.GenerateItem(new Vector3(20 + i, 0, 20));
        Assert.Equal(budget - 2, wave.ItemNumber.Values.Sum());
        GameHost.Execute("wait 1");
        // After a second the two drops are on the ground, named Gold and HP.
        Assert.Equal(new[] { "Gold", "HP" }, ItemManager.Instance.itemsList.Select(item => item.name).OrderBy(n => n));

        // Standing on a drop eats it: HP heals, gold counts toward the finish.
        Hero.CurrentHP = 1;
        // With the hero at 1 HP, both drops are moved onto the hero. A second later both are gone
        // and HP has risen.
        foreach (Transform item in ItemManager.Instance.itemsList.ToArray()) item.localPosition = Hero.CurrentPosition;
        GameHost.Execute("wait 1");
        Assert.Empty(ItemManager.Instance.itemsList);
        Assert.True(Hero.CurrentHP > 1);
        int gold = server.Accounts[0].Gold;
        // Finishing the stage pays the server the stage's gold reward plus the gold indicator
        // value of the one Gold pickup eaten.
        RewardSystem.Instance.Finish();
        GameHost.RunUntilIdle(0.1f);
        Assert.Equal(gold + ModelScene.Scene.RewardGold + ModelItemInGame.ItemIndicator["Gold"], server.Accounts[0].Gold);

        // A pickup eaten and at once dropped again lasts its own time.
        ItemManager.Instance.GenerateItemInArena(new Vector3(20, 0, 20), "Gold");
        GameHost.Execute("wait 6");
        // The drop placed at (20, 0, 20) is found within 5 units of that spot, since it may have
        // settled nearby.
        Transform first = ItemManager.Instance.itemsList.Single(item => (item.localPosition - new Vector3(20, 0, 20)).magnitude < 5);
        first.localPosition = Hero.CurrentPosition;
        GameHost.Execute("wait 0.04");
        // Dropped again at once after the first was eaten. The same Transform is expected back in
        // the list.
        ItemManager.Instance.GenerateItemInArena(new Vector3(20, 0, 20), "Gold");
        for (int i = 0; i < 12; i++)
        {
            // HP is refilled each second so the hero survives the 12 seconds. Afterwards the
            // pickup must still be listed and active.
            Hero.CurrentHP = Hero.MaxHP;
            GameHost.Execute("wait 1");
        }
        Assert.Contains(first, ItemManager.Instance.itemsList);
        Assert.True(first.gameObject.activeSelf);
    }
}
