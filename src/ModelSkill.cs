/*
 * Turns a character's skills JSON into display and combat data. Each active and passive entry is
 * matched by type id to its static config, and the rows for its current and next level are copied
 * out. Equipped active skills are then recorded as indices into the active list, sorted by slot
 * order. Every call starts from empty lists, so the result reflects only the last JSON given.
 */
using System.Collections.Generic;

/// <summary>
/// A character's active and passive skills. The static configs (skills_info.json) hold each
/// skill's levels; a character's skills JSON names the skill type, its level and, for an equipped
/// active skill, its slot order (0 when not equipped).
/// </summary>
public class ModelSkill
{
    public static JSONObject AllActiveSkillConfigs;
    public static JSONObject AllPassiveSkillConfigs;

    public List<PlayerSkillData> CharacterActiveSkills = new List<PlayerSkillData>();
    public List<PassiveData> CharacterPassiveSkills = new List<PassiveData>();
    /// <summary>
    /// Indices into CharacterActiveSkills of the equipped skills, in slot order.
    /// </summary>
    public List<int> EquippedSkillOrder = new List<int>();

    public void PopulateCharacterSkills(JSONObject skillsJSON)
    {
        // All three lists are cleared together, since EquippedSkillOrder holds indices that are
        // only valid for the current CharacterActiveSkills.
        CharacterActiveSkills.Clear();
        CharacterPassiveSkills.Clear();
        EquippedSkillOrder.Clear();

        foreach (JSONObject skill in skillsJSON["active"].list)
        {
            JSONObject config = FindConfig(AllActiveSkillConfigs, skill["type_id"].str);
            JSONObject levels = config["levels"];
            int level = (int)skill["level"].f;
            // Levels are 1-based against a 0-based array. With three levels, level 2 reads row 1
            // and its next row is 2. Level 3 has no next row and reuses its own, so every Next
            // value equals the current one and IsLevelMax is true.
            JSONObject lv = levels[level - 1];
            JSONObject next = level < levels.Count ? levels[level] : lv;

            PlayerSkillData data = new PlayerSkillData();
            data.ID = skill["id"].str;
            data.TypeID = skill["type_id"].str;
            // Name and description are picked by the language code that Localization returns for
            // the "lang" key, while the sprite name always comes from the English name.
            data.Name = config["name"][Localization.Get("lang")].str;
            data.SpriteName = config["name"]["en"].str;
            data.Description = config["description"][Localization.Get("lang")].str;
            data.CurrencyType = config["currency"].str;
            data.SkillType = config["type"].str;
            data.Level = level;
            data.Order = (int)skill["order"].f;
            data.SkillCooldown = lv["cooldown"].f;
            data.SkillDuration = lv["duration"].f;
            data.SkillSpeedMovementMult = lv["movement_speed"].f;
            data.DamageMult = lv["damage"].f;
            data.DefMult = lv["defend"].f;
            data.MPCost = (int)lv["mana"].f;
            data.UpgradeCost = (int)lv["cost"].f;
            data.NextUnlockLevel = (int)next["unlock_level"].f;
            data.NextDamageMult = next["damage"].f;
            data.NextDefMult = next["defend"].f;
            data.NextSkillColldown = next["cooldown"].f;
            data.NextMPCost = (int)next["mana"].f;
            data.IsLevelMin = level == 1;
            data.IsLevelMax = level == levels.Count;
            CharacterActiveSkills.Add(data);
        }

        // Only skills with an order above 0 are equipped. For example, orders 0, 2, 1 give indices
        // 1 and 2, and sorting by order yields 2 then 1, so the first slot holds the third skill.
        for (int i = 0; i < CharacterActiveSkills.Count; i++)
        {
            if (CharacterActiveSkills[i].Order > 0)
            {
                EquippedSkillOrder.Add(i);
            }
        }
        EquippedSkillOrder.Sort((a, b) => CharacterActiveSkills[a].Order.CompareTo(CharacterActiveSkills[b].Order));

        foreach (JSONObject skill in skillsJSON["passive"].list)
        {
            JSONObject config = FindConfig(AllPassiveSkillConfigs, skill["type_id"].str);
            JSONObject levels = config["levels"];
            int level = (int)skill["level"].f;
            JSONObject lv = levels[level - 1];
            // Uses the same level lookup as the active skills, including the fallback to the
            // current row at the top level.
            JSONObject next = level < levels.Count ? levels[level] : lv;

            PassiveData data = new PassiveData();
            data.ID = skill["id"].str;
            data.TypeID = skill["type_id"].str;
            data.Name = config["name"][Localization.Get("lang")].str;
            data.SpriteName = config["name"]["en"].str;
            data.Effect = config["effect"].str;
            data.Level = level;
            data.value = lv["value"].f;
            data.nextValue = next["value"].f;
            data.cost = (int)lv["cost"].f;
            data.NextUnlockLevel = (int)next["unlock_level"].f;
            data.IsLevelMin = level == 1;
            data.IsLevelMax = level == levels.Count;
            CharacterPassiveSkills.Add(data);
        }
    }

    /// <summary>
    /// A linear search by id; a type with no config throws KeyNotFoundException instead of
    /// returning null.
    /// </summary>
    static JSONObject FindConfig(JSONObject configs, string typeID)
    {
        foreach (JSONObject config in configs.list)
        {
            if (config["id"].str == typeID)
            {
                return config;
            }
        }
        throw new KeyNotFoundException("Skill type " + typeID);
    }
}
