/*
 * Maps experience to a level through an ascending threshold array, and reads each level's class
 * stats from a config object into a PlayerData. ReloadCurrentPlayerData derives the current
 * character's level from stored plus pending experience, sets the EXP bounds of that level and
 * then fills the stats. ReloadCurrentData fills stats for any class and level. Both static config
 * objects must be loaded before either method runs.
 */
using UnityEngine;

public class ModelCharacter 
{   
    public static JSONObject AllCharacterConfigs;
	public static JSONObject CharacterExpArray;

    /// <summary>
    /// Per-instance stats record, refilled in place on every reload.
    /// </summary>
    public PlayerData CurrentConfig = new PlayerData();

    public void ReloadCurrentPlayerData()
    {
        // Adding the unsaved tmpEXP lets the level reflect gains that SaveEXP has not yet
        // committed.
        CurrentConfig.Level = CalculateLevelFromEXP(Account.Instance.CurrentCharacter.EXP + Account.Instance.tmpEXP);
        // The level's own threshold is its upper bound and the previous one its lower bound. With
        // thresholds [100, 250, 450] and 120 EXP, level 1 gives MinEXP 100 and MaxEXP 250, and
        // level 0 gives 0 and 100.
        CurrentConfig.MaxEXP = (int)CharacterExpArray[CurrentConfig.Level].f;
        if (CurrentConfig.Level > 0)
        {
            CurrentConfig.MinEXP = (int)CharacterExpArray[CurrentConfig.Level - 1].f;
        }
        else
        {
            CurrentConfig.MinEXP = 0;
        }


        // GetConfig also writes Level, with the same value computed above.
        GetConfig(Account.Instance.CurrentCharacter.ClassType, CurrentConfig.Level, ref CurrentConfig);
    }

    public void ReloadCurrentData(CharacterClassType type, int level)
    {
        GetConfig(type, level, ref CurrentConfig);
    }

    /// <summary>
    /// With thresholds [100, 250, 450], 120 gives level 1. At 450 or more, the result is capped at
    /// the last index, 2.
    /// </summary>
    public static int CalculateLevelFromEXP(float exp)
    {
        // Thresholds must be ascending, because the first one above exp decides the level.
        for (int i = 0; i < CharacterExpArray.list.Count; i++)
        {
            if (exp < CharacterExpArray[i].f)
            {
                return i;
            }
        }
        return CharacterExpArray.list.Count -1;
    }

    static void GetConfig(CharacterClassType type, int level, ref PlayerData pd)
    {
        // The class is keyed by its lower-cased enum name, and the info array is zero-based, so
        // level 1 reads entry 0, as does level 0 below the first threshold.
        JSONObject thisConfig = AllCharacterConfigs[type.ToString().ToLowerInvariant()]["info"][Mathf.Max(level, 1) - 1];
        pd.Level = level;
        // Whole-number stats are truncated from JSON floats, while rates, multipliers, distances
        // and speeds keep their fractions.
        pd.HP = (int)thisConfig["hp"].f;
        pd.MP = (int)thisConfig["mana"].f;
        pd.Def = (int)thisConfig["defend"].f;
        pd.AttackDamage = (int)thisConfig["attack_damage"].f;
        pd.DodgeRate = thisConfig["dodge"].f;
        pd.CritRate = thisConfig["critical_rate"].f;
        pd.CritMult = thisConfig["critical_mult"].f;
        pd.SpeedSlide = thisConfig["slide_speed"].f;
        pd.BreakRate = thisConfig["break"].f;
        pd.BreakImmunity = thisConfig["unbreak"].f;

        pd.DistanceStopMove = thisConfig["stop_move_distance"].f;
        pd.DistanceStopRun = thisConfig["stop_run_distance"].f;
        pd.DistanceSlide = thisConfig["slide_distance"].f;
        pd.SpeedWalk = thisConfig["speed_walk"].f;
        pd.SpeedRun = thisConfig["speed_run"].f;
    }
}
