/*
 * Builds the current stage from the scene configs. LoadScene picks a config by name and copies its
 * settings. It then registers every monster id and level of the stage's waves in ModelEnemy,
 * reloads the enemy and boss data, and builds each wave with the names looked up afterwards. Scene
 * is replaced only once the whole stage is built, and an unknown name leaves the previous stage in
 * place.
 */
using System.Collections.Generic;

/// <summary>
/// The story stages (scene.json) and the one being played.
/// </summary>
public class ModelScene
{
    public static JSONObject AllSceneConfigs;
    public static SceneData Scene = new SceneData();

    /// <summary>
    /// Makes the stage named sceneName the current one: its waves, with the monsters' names and
    /// levels loaded in ModelEnemy, their item drops, the gold reward and the carriage values.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
        JSONObject config = null;
        foreach (JSONObject data in AllSceneConfigs.list)
        {
            if (data["name"].str == sceneName)
            {
                config = data;
                break;
            }
        }
        if (config == null)
        {
            UnityEngine.Debug.LogWarning("Wrong scene name " + sceneName);
            return;
        }

        SceneData scene = new SceneData();
        scene.Name = config["name"].str;
        scene.Type = config["type"].str;
        // Numbers arrive as floats and the casts truncate them, so 3.9 becomes 3.
        scene.Order = (int)config["order"].f;
        scene.MaxEnemyAtTime = (int)config["max_enemy"].f;
        scene.RewardGold = (int)config["reward_gold"].f;
        scene.WaveDelay = config["wave_delay"].f;
        // Without a carriage block, the carriage values stay as a new SceneData has them.
        if (config.HasField("carriage"))
        {
            scene.CarriageHP = (int)config["carriage"]["hp"].f;
            scene.CarriageSpeed = config["carriage"]["speed"].f;
            scene.CarriageFreezeTime = config["carriage"]["freeze_time"].f;
        }

        // The first pass only registers id and level pairs, with null as a placeholder value. A
        // pair that is already present, from this stage or an earlier one, is left alone, so
        // repeats across waves add nothing. Type "boss" goes to BossInfo and any other type to
        // EnemyInfo.
        foreach (JSONObject waveJSON in config["waves"].list)
        {
            foreach (JSONObject enemy in waveJSON["enemies"].list)
            {
                int level = (int)enemy["level"].f;
                if (enemy["type"].str == "boss")
                {
                    if (!ModelEnemy.BossInfo.ContainsKey(enemy["id"].str)) ModelEnemy.BossInfo.Add(enemy["id"].str, new Dictionary<int, BossData>());
                    if (!ModelEnemy.BossInfo[enemy["id"].str].ContainsKey(level)) ModelEnemy.BossInfo[enemy["id"].str].Add(level, null);
                }
                else
                {
                    if (!ModelEnemy.EnemyInfo.ContainsKey(enemy["id"].str)) ModelEnemy.EnemyInfo.Add(enemy["id"].str, new Dictionary<int, EnemyData>());
                    if (!ModelEnemy.EnemyInfo[enemy["id"].str].ContainsKey(level)) ModelEnemy.EnemyInfo[enemy["id"].str].Add(level, null);
                }
            }
        }
        // Both reloads run after every pair is registered and before the second pass, whose
        // GetNameByID lookups depend on them.
        ModelEnemy.ReloadEnemyData();
        ModelEnemy.ReloadBossData();

        foreach (JSONObject waveJSON in config["waves"].list)
        {
            WaveData wave = new WaveData();
            wave.TimeDelayMin = waveJSON["delay_min"].f;
            wave.TimeDelayMax = waveJSON["delay_max"].f;
            foreach (JSONObject enemy in waveJSON["enemies"].list)
            {
                wave.EnemyNumber.Add(new WaveEnemyInfo(enemy["type"].str, enemy["id"].str, ModelEnemy.GetNameByID(enemy["id"].str), (int)enemy["level"].f, (int)enemy["number"].f));
            }
            for (int i = 0; i < waveJSON["items"].Count; i++)
            {
                // Item keys and amounts are paired by index: the i-th key goes with the i-th
                // amount.
                wave.ItemNumber.Add(waveJSON["items"].keys[i], (int)waveJSON["items"][i].f);
            }
            scene.WaveInfo.Add(wave);
        }
        Scene = scene;
    }
}
