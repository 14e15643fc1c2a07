/*
 * Checks the model classes directly, without scenes: level thresholds, the character list and
 * stamina, item values, scene waves, lazy enemy configs, allies, passive sums and quest progress.
 * Tests install their data by assigning static config fields from JSON written with single quotes,
 * which J converts. The constructor resets shared statics before each test. The assembly attribute
 * turns off parallel runs for every test class, because they all share statics such as
 * Account.Instance.
 */
using System;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The rules of the first commit's model code that the jobs rest on.</summary>
public class ModelTests
{
    /// <summary>
    /// Every single quote becomes a double quote, so JSON written this way cannot contain an
    /// apostrophe.
    /// </summary>
    static JSONObject J(string json) { return new JSONObject(json.Replace('\'', '"')); }

    public ModelTests()
    {
        Account.Instance.tmpEXP = 0;
        Account.TimeDiff = 0;
        // Three thresholds: 100, 250 and 450 EXP.
        ModelCharacter.CharacterExpArray = J("[100, 250, 450]");
    }

    [Fact]
    public void LevelStopsAtTheLastThresholdAndPendingExpCountsForTheCurrentCharacterOnly()
    {
        // 5000 EXP passes all three thresholds, yet the level stops at 2.
        Assert.Equal(2, ModelCharacter.CalculateLevelFromEXP(5000));
        // Below the first threshold: level 0, with the first level's stats.
        string level = "{'hp':H,'mana':1,'defend':1,'attack_damage':1,'dodge':0,'critical_rate':0,'critical_mult':1,'slide_speed':1,'break':0,'unbreak':0,'stop_move_distance':1,'stop_run_distance':1,'slide_distance':1,'speed_walk':1,'speed_run':1}";
        // Two level entries that differ only in HP: 500 and 600.
        ModelCharacter.AllCharacterConfigs = J("{'warrior':{'info':[" + level.Replace("H", "500") + "," + level.Replace("H", "600") + "]}}");
        ModelCharacter ally = new ModelCharacter();
        // 80 EXP is below the first threshold of 100, so the level is 0 and the config uses the
        // first entry's HP of 500.
        ally.ReloadCurrentData(CharacterClassType.WARRIOR, ModelCharacter.CalculateLevelFromEXP(80));
        Assert.Equal(500, ally.CurrentConfig.HP);

        Account.Instance.PopulateCharacterList(J("[" + Character(80) + "]"));
        Account.Instance.CurrentCharacterIndex = 0;
        // 30 pending EXP is set for the current character. The static calculation for 80 still
        // gives 0, but reloading the current character's data counts 80 + 30 = 110, which passes
        // 100, so the config reports level 1.
        Account.Instance.tmpEXP = 30;
        Assert.Equal(0, ModelCharacter.CalculateLevelFromEXP(80));
        Account.Instance.CurrentCharacter.Character.ReloadCurrentPlayerData();
        Assert.Equal(1, Account.Instance.CurrentCharacter.Character.CurrentConfig.Level);
    }

    static string Character(int exp)
    {
        // The full-energy time is set 650 seconds ahead in UTC and written out as separate date
        // and time fields.
        DateTime full = DateTime.UtcNow.AddSeconds(650);
        return "{'id':'c1','name':'Ann','exp':" + exp + ",'class_type':{'en':'Warrior'},'energy_will_be_full_at':{'year':" + full.Year + ",'month':" + full.Month + ",'day':" + full.Day + ",'hour':" + full.Hour + ",'min':" + full.Minute + ",'sec':" + full.Second + "},"
            + "'bonus_energy':0,'energy_turn_available':3,'rank':7,'rank_game_played':0,'rank_game_available':5,'item_slots':20,"
            + "'skills':{'active':[],'passive':[]},'items':[],'avatars':[],'materials':[],'soul_stones':[],'character_scene_modes':[]}";
    }

    [Fact]
    public void CharacterListRefillsStaminaFromTheRefillTime()
    {
        // Also on a device whose culture upper-cases i to a dotted capital.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // The culture is restored in finally so later tests do not run under the Turkish culture,
        // even if parsing throws.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
        try { Account.Instance.PopulateCharacterList(J("[" + Character(120).Replace("Warrior", "Witch") + "]")); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

        CharacterStruct cs = Account.Instance.AllCharactersInfo[0];
        // The class text "Witch" maps to WITCH.
        Assert.Equal(CharacterClassType.WITCH, cs.ClassType);
        // Level 1 gives 48 + 2; 650 s still refilling at 600 s a point leaves it 2 short.
        Assert.Equal(Constants.ENERGY_BASE + 2 - 2, cs.Stamina);
    }

    [Fact]
    public void ItemsFindTheirTypeAndScaleWithStarsAndEnchant()
    {
        ModelItem.AllItemConfigs = J("[{'id':'w1','name':'Blade','item_type':'weapon','level_required':1,'cost':10,'currency':'gold','description':{'en':'d'},'evolve_mat_count':1,'character_class':'warrior','damage':100,'attack_speed':1,'weapon_range':2},"
            + "{'id':'a1','name':'Coat','item_type':'armor','level_required':1,'cost':10,'currency':'gold','description':{'en':'d'},'evolve_mat_count':1,'character_class':'witch','defend':40},"
            + "{'id':'x1','name':'Odd','item_type':'ring','level_required':1,'cost':10,'currency':'gold','description':{'en':'d'},'evolve_mat_count':1,'character_class':'witch'}]");
        // The "ring" type is not a known item type, so the item is not found. The weapon and armor
        // configs load.
        ModelItem.LoadItemData();
        Assert.Null(ModelItem.GetItemByID("x1"));
        Assert.Equal("Coat", ModelItem.GetItemByID("a1").Name);

        ModelItem items = new ModelItem();
        // Only i1 is equipped, so the weapon slot holds it and the armor slot stays empty.
        items.PopulateCharacterItems(J("[{'id':'i1','item_type_id':'w1','is_equipped':true,'star':3,'exp':250,'no_required_level':false,'item_effects':[{'name':{'en':'Crit'},'type':'Critical_Rate','value':0.1,'level':1}]},"
            + "{'id':'i2','item_type_id':'a1','is_equipped':false,'star':0,'exp':0,'no_required_level':false,'item_effects':[]}]"));
        Item weapon = items.CharacterWeaponEquipped;
        Assert.Equal("i1", weapon.ID);
        Assert.Null(items.CharacterArmorEquipped);
        // 3 stars: +20%; level 2 enchant: (1+4)+(2+4) = 11%.
        Assert.Equal(100 * 1.2f * 1.11f, weapon.GetItemValue(), 3);
        // An armor with no stars or enchant is worth exactly its base defend of 40.
        Assert.Equal(40f, items.CharacterItems[1].GetItemValue());
        Assert.Equal(ItemEffectType.Critical_Rate, weapon.Passive[0].Type);
    }

    [Fact]
    public void ScenesCountBossesAndStepThroughWaves()
    {
        // The mob entry has 3 and the boss entry has 2. The boss count is 2 and each boss name is
        // repeated once per unit.
        SceneData scene = new SceneData();
        WaveData first = new WaveData();
        first.EnemyNumber.Add(new WaveEnemyInfo("mob", "e1", "Imp", 1, 3));
        WaveData last = new WaveData();
        last.EnemyNumber.Add(new WaveEnemyInfo("boss", "b1", "Dote", 1, 2));
        scene.WaveInfo.Add(first);
        scene.WaveInfo.Add(last);

        Assert.Equal(2, scene.GetBossNumber());
        Assert.Equal(new[] { "Dote", "Dote" }, Array.ConvertAll(scene.GetBossNames(), b => b.Name));
        // With both waves added the index reads 1 and the last wave is not yet current. One step
        // reaches the last wave. A further step returns null and leaves no current wave.
        Assert.Equal(1, scene.CurrentWaveIndex);
        Assert.False(scene.IsFinalWave());
        Assert.Same(last, scene.GetNextWave());
        Assert.True(scene.IsFinalWave());
        Assert.Null(scene.GetNextWave());
        Assert.Null(scene.CurrentWave);
    }

    [Fact]
    public void EnemyLevelsLoadOnlyWhenAskedFor()
    {
        string level = "{'hp':H,'attack':5,'defend':1,'chaos':2,'critical_rate':0,'critical_mult':1,'dodge':0,'break':0,'unbreak':0,'exp':7,'speed_attack':1,'speed_walk':1,'speed_run':2,'range':2}";
        // One enemy with three levels whose HP is 10, 20 and 30.
        ModelEnemy.AllEnemyConfigs = J("[{'id':'lazy1','name':'LazyImp','info':[" + level.Replace("H", "10") + "," + level.Replace("H", "20") + "," + level.Replace("H", "30") + "]}]");
        // A reload loads level 1 but not level 3.
        ModelEnemy.ReloadEnemyData();
        Assert.Equal(10, ModelEnemy.GetEnemyConfig("LazyImp", 1).HP);
        Assert.False(ModelEnemy.EnemyInfo["lazy1"].ContainsKey(3));

        // Adding the key with a null value marks level 3 as requested. It stays null until the
        // next reload fills it with HP 30.
        ModelEnemy.EnemyInfo["lazy1"].Add(3, null);
        Assert.Null(ModelEnemy.GetEnemyConfig("LazyImp", 3));
        ModelEnemy.ReloadEnemyData();
        Assert.Equal(30, ModelEnemy.GetEnemyConfig("LazyImp", 3).HP);

        // A specific reload keeps each level's EXP.
        ModelEnemy.ReloadSpecificEnemyData("LazyImp", 2);
        Assert.Equal(7, ModelEnemy.GetEnemyConfig("LazyImp", 2).EXP);
        Assert.Equal(7, ModelEnemy.GetEnemyConfig("LazyImp", 1).EXP);
    }

    [Fact]
    public void AlliesAreFilledOnlyByTheirOwnEntry()
    {
        // The list is cleared so Kai is the only ally. Data for id "zz" must not overwrite an ally
        // with a different id.
        ModelAlly.Instance.Allies.Clear();
        ModelAlly.Instance.Allies.Add(new CharacterStruct { CharacterID = "a1", Name = "Kai", ClassType = CharacterClassType.WARRIOR });
        ModelAlly.Instance.PopulateAllies(J("[{'id':'zz','name':'Stranger','exp':0}]"));
        Assert.Equal("Kai", ModelAlly.Instance.Allies[0].Name);
    }

    [Fact]
    public void PassivesAddSkillAndItemPartsAndRoundDodge()
    {
        PassiveSetting setting = new PassiveSetting();
        // The "unknown" effect is passed along with the two known ones.
        setting.LoadPassive(new List<PassiveData> {
            new PassiveData { Effect = "critical chance", value = 0.05f },
            new PassiveData { Effect = "dodge chance", value = 0.1f },
            new PassiveData { Effect = "unknown", value = 9 } });
        Item item = new Item();
        item.Passive.Add(new ItemEffect { Type = ItemEffectType.Critical_Rate, Value = 0.1f });
        item.Passive.Add(new ItemEffect { Type = ItemEffectType.Dodge_Rate, Value = 0.02345f });
        item.Passive.Add(new ItemEffect { Type = ItemEffectType.Break_Rate, Value = 0.3f });
        setting.LoadItemPassive(item);
        // An avatar's Def effect is counted separately as Def_Item.
        setting.LoadItemPassive(new AvatarItem { Passive = new List<AvatarEffect> { new AvatarEffect { Type = ItemEffectType.Def, Value = 12 } } });
        setting.CalculateValue();

        // Crit adds the skill part and the item part: 0.05 + 0.1 = 0.15. Dodge gives 0.1 + 0.02345
        // = 0.12345, but the expected value is 0.123 to five places, so it is rounded to three
        // decimals.
        Assert.Equal(0.15f, setting.CritRate, 5);
        Assert.Equal(0.123f, setting.DodgeRate, 5);
        Assert.Equal(12f, setting.Def_Item);
        Assert.Equal(0.3f, setting.BreakRate, 5);
        // Resetting item passives clears the break rate of 0.3, which came only from the item.
        setting.ResetItemPassive();
        Assert.Equal(0f, setting.BreakRate);
    }

    [Fact]
    public void QuestProgressCompletesAtItsUnitAndOnlyRises()
    {
        ModelDailyQuest.PopulateDailyQuests(J("[{'id':'d1','state':'Incompleted','name':{'en':'Kill'},'description':{'en':'k'},'unit':5,'reward':1,'reward_unit':'gold','target':'Imp','progress':2}]"));
        // Progress is 2, and an update to 1 leaves it at 2 because progress only rises.
        // GameStatistic finds the one quest whose target is "Imp".
        ModelDailyQuest.UpdateQuestProgress("d1", 1);
        Assert.Equal(2, ModelDailyQuest.DailyQuests[0].Progress);
        Assert.Single(ModelDailyQuest.GameStatistic("Imp"));
        // An update to 7 is capped at the unit of 5, which completes the quest.
        ModelDailyQuest.UpdateQuestProgress("d1", 7);
        Assert.Equal(5, ModelDailyQuest.DailyQuests[0].Progress);
        Assert.Equal(DailyQuestState.Completed, ModelDailyQuest.DailyQuests[0].State);
        Assert.True(ModelDailyQuest.IsHasCompleted());

        Quest quest = new Quest { State = QuestState.Inprogress, Unit = 3 };
        // The Quest setter caps the same way: 4 becomes the unit of 3 and the state turns
        // Completed.
        quest.Progress = 4;
        Assert.Equal(3, quest.Progress);
        Assert.Equal(QuestState.Completed, quest.State);
    }
}
