/*
 * Selects one boss stage from a config list and fills the shared BossStage record.
 * ReloadBossStageData finds the stage by its "stage" order number, and ReloadFirstBossStageData
 * takes the first config entry. Both methods register every boss and enemy ID at the stage's level
 * in ModelEnemy's nested tables with a null placeholder, then call ModelEnemy's reload methods.
 * Only after that do they fill BossesData and EnemiesData by name lookup, so this order of steps
 * must be kept. AllBossStageConfig must be assigned before any method here runs.
 */
using System.Collections.Generic;

public class ModelBossStage 
{
    /// <summary>
    /// List of stage configs; IsMaxBossStage treats its count as the highest order.
    /// </summary>
    public static JSONObject AllBossStageConfig;
    public static BossStageData BossStage = new BossStageData();
    /// <summary>
    /// ID of the furthest stage reached; null makes GetMaxStageOrder return 0.
    /// </summary>
    public static string MaxBossStage = null;

    public static void ReloadBossStageData(int order)
    {
        JSONObject thisBossStage = null;

        foreach (JSONObject data in AllBossStageConfig.list)
        {
            // JSON numbers are floats, and the first entry whose value equals the requested order
            // is chosen.
            if (data["stage"].f == order)
            {
                thisBossStage = data;
                break;
            }
        }

        // An unknown order logs a warning and leaves BossStage exactly as it was.
        if (thisBossStage == null)
        {
            UnityEngine.Debug.LogWarning("Wrong Boss Stage ID");
            return;
        }

        BossStage.ID = thisBossStage["id"].str;
        BossStage.Order = (int)thisBossStage["stage"].f;
        BossStage.BossLevel = (int)thisBossStage["boss_level"].f;
        BossStage.BossCount = (int)thisBossStage["boss_count"].f;
        BossStage.MaxEnemyCount = (int)thisBossStage["max_enemy_count"].f;
        BossStage.EnemyLevel = (int)thisBossStage["enemy_level"].f;
        BossStage.BP = (int)thisBossStage["boss_point"].f;
        BossStage.Gold = (int)thisBossStage["gold"].f;

        // Tables map ID to level to data. A key is added only when missing, so existing data at
        // that level is kept and repeated IDs in the list do no harm.
        foreach (var boss in thisBossStage["bosses"].list)
        {
            if (!ModelEnemy.BossInfo.ContainsKey(boss.str))
            {
                ModelEnemy.BossInfo.Add(boss.str, new Dictionary<int, BossData>());
            }
            if (!ModelEnemy.BossInfo[boss.str].ContainsKey(BossStage.BossLevel))
            {
                ModelEnemy.BossInfo[boss.str].Add(BossStage.BossLevel, null);
            }
        }

        foreach (var enemy in thisBossStage["enemies"].list)
        {
            if (!ModelEnemy.EnemyInfo.ContainsKey(enemy.str))
            {
                ModelEnemy.EnemyInfo.Add(enemy.str, new Dictionary<int, EnemyData>());
            }
            if (!ModelEnemy.EnemyInfo[enemy.str].ContainsKey(BossStage.EnemyLevel))
            {
                ModelEnemy.EnemyInfo[enemy.str].Add(BossStage.EnemyLevel, null);
            }
        }

        // Runs after both registration loops, so ModelEnemy's tables already hold this stage's IDs
        // and levels when it reloads.
        ModelEnemy.ReloadBossData();
        ModelEnemy.ReloadEnemyData();

        // Cleared so the lists hold only this stage's entries and not those of a previously loaded
        // stage.
        BossStage.BossesData.Clear();
        BossStage.EnemiesData.Clear(); 

        foreach (JSONObject data in thisBossStage["bosses"].list)
        {
            // One name per listed ID in config order, with repeats kept, so a boss listed twice
            // appears twice.
            BossStage.BossesData.Add(ModelEnemy.GetNameByID(data.str));
        }

        foreach (JSONObject data in thisBossStage["enemies"].list)
        {
            BossStage.EnemiesData.Add(ModelEnemy.GetNameByID(data.str));
        }
    }

    public static void ReloadFirstBossStageData()
    {
        // Takes the first element of the config list whatever its stage number, and skips the
        // order lookup and its not-found warning.
        JSONObject thisBossStage = AllBossStageConfig[0];

        BossStage.BossesData.Clear();
        BossStage.EnemiesData.Clear();

        BossStage.ID = thisBossStage["id"].str;
        BossStage.Order = (int)thisBossStage["stage"].f;
        BossStage.BossLevel = (int)thisBossStage["boss_level"].f;
        BossStage.BossCount = (int)thisBossStage["boss_count"].f;
        BossStage.MaxEnemyCount = (int)thisBossStage["max_enemy_count"].f;
        BossStage.EnemyLevel = (int)thisBossStage["enemy_level"].f;
        BossStage.BP = (int)thisBossStage["boss_point"].f;
        BossStage.Gold = (int)thisBossStage["gold"].f;

        foreach (var boss in thisBossStage["bosses"].list)
        {
            if (!ModelEnemy.BossInfo.ContainsKey(boss.str))
            {
                ModelEnemy.BossInfo.Add(boss.str, new Dictionary<int, BossData>());
            }
            if (!ModelEnemy.BossInfo[boss.str].ContainsKey(BossStage.BossLevel))
            {
                ModelEnemy.BossInfo[boss.str].Add(BossStage.BossLevel, null);
            }
        }

        foreach (var enemy in thisBossStage["enemies"].list)
        {
            if (!ModelEnemy.EnemyInfo.ContainsKey(enemy.str))
            {
                ModelEnemy.EnemyInfo.Add(enemy.str, new Dictionary<int, EnemyData>());
            }
            if (!ModelEnemy.EnemyInfo[enemy.str].ContainsKey(BossStage.EnemyLevel))
            {
                ModelEnemy.EnemyInfo[enemy.str].Add(BossStage.EnemyLevel, null);
            } 
        }

        ModelEnemy.ReloadBossData();
        ModelEnemy.ReloadEnemyData();

        BossStage.BossesData.Clear();
        BossStage.EnemiesData.Clear(); 

        foreach (JSONObject data in thisBossStage["bosses"].list)
        {
            BossStage.BossesData.Add(ModelEnemy.GetNameByID(data.str));
        }

        foreach (JSONObject data in thisBossStage["enemies"].list)
        {
            BossStage.EnemiesData.Add(ModelEnemy.GetNameByID(data.str));
        }
    }

    /// <summary>
    /// Linear search by ID; it returns 0 both when no maximum is set and when the ID matches no
    /// config entry.
    /// </summary>
    public static int GetMaxStageOrder()
    {
        if (MaxBossStage == null) { return 0; }
        foreach (JSONObject data in AllBossStageConfig.list)
        {
            if (data["id"].str == MaxBossStage)
            {
                return (int)data["stage"].f;
            }
        }
        return 0;
    }

    public static bool IsMaxBossStage()
    {
        // Assumes orders run 1 to Count with no gaps; with 10 configs, only order 10 returns true.
        return BossStage.Order == AllBossStageConfig.list.Count;
    }
}
