/*
 * Builds per-level stat tables for enemies and bosses from the JSON configs held in
 * AllEnemyConfigs and AllBossConfigs, and answers lookups by display name. Each bulk reload first
 * makes sure an id has a level-1 slot, then fills only the slots that are still null, so a parsed
 * level is left as is by later bulk reloads. The specific reload methods overwrite the slots they
 * target, and within this class only they add slots for levels above 1. The name-to-id map is
 * shared by enemies and bosses, and the Get methods need both the map entry and the level slot to
 * have been filled by an earlier reload.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelEnemy {
	/// <summary>
	/// Keyed by config id, then by level starting at 1. A null value marks a level that has a slot
	/// but has not been parsed yet.
	/// </summary>
	public static Dictionary<string, Dictionary<int, EnemyData>> EnemyInfo = new Dictionary<string, Dictionary<int, EnemyData>>();
	public static Dictionary<string, Dictionary<int, BossData>> BossInfo = new Dictionary<string, Dictionary<int, BossData>>();

	/// <summary>
	/// Maps a display name to a config id for both enemies and bosses. The first id registered
	/// under a name keeps it, and later configs with the same name do not replace it.
	/// </summary>
	private static Dictionary<string, string> m_NameMapping = new Dictionary<string, string>();

	/// <summary>
	/// Both config objects must be assigned before any reload runs, because every reload iterates
	/// its list.
	/// </summary>
	public static JSONObject AllEnemyConfigs;
	public static JSONObject AllBossConfigs;

	public static void ReloadEnemyData() {		
		foreach (JSONObject enemyJSON in AllEnemyConfigs.list) {
			string id = enemyJSON["id"].str;
			if (!EnemyInfo.ContainsKey(id)) {
				// Init new monster:
				EnemyInfo.Add(id, new Dictionary<int, EnemyData>());
			}

			// Seeding level 1 as null means the loop below always parses level 1 for a new id.
			if (!EnemyInfo[id].ContainsKey(1)) {
				EnemyInfo[id].Add(1, null);
			}

			if (!m_NameMapping.ContainsKey(enemyJSON["name"].str)) {
				m_NameMapping.Add(enemyJSON["name"].str, id);
			}

			// The keys are copied so the loop can assign into EnemyInfo[id] while it walks the
			// levels.
			List<int> lvs = new List<int>(EnemyInfo[id].Keys);
			foreach (int lv in lvs) {
				if (EnemyInfo[id][lv] != null) {
					// Already available
					continue;
				}

				// Level N is stored at array index N - 1, so level 3 reads info[2].
				JSONObject enemyLv = enemyJSON["info"][lv - 1];
				EnemyData newEnemy = new EnemyData();
				newEnemy.ID = id;
				// Integer stats are truncated from the JSON number, so an hp of 150.9 becomes 150.
				newEnemy.HP = (int)enemyLv["hp"].f;
				newEnemy.Damage = (int)enemyLv["attack"].f;
				newEnemy.Defend = (int)enemyLv["defend"].f;
				newEnemy.ChaosPoint = (int)enemyLv["chaos"].f;
				newEnemy.CritRate = enemyLv["critical_rate"].f;
				newEnemy.CritMult = enemyLv["critical_mult"].f;
				newEnemy.Dodge = enemyLv["dodge"].f;
				newEnemy.Break = enemyLv["break"].f;
				newEnemy.UnBreak = enemyLv["unbreak"].f;
				newEnemy.EXP = (int)enemyLv["exp"].f;
				newEnemy.SpeedAttack = enemyLv["speed_attack"].f;
				newEnemy.SpeedWalk = enemyLv["speed_walk"].f;
				newEnemy.SpeedRun = enemyLv["speed_run"].f;
				newEnemy.Range = enemyLv["range"].f;

				EnemyInfo[id][lv] = newEnemy;
			}
		}
	}

	public static void ReloadBossData() {
		foreach (JSONObject bossJSON in AllBossConfigs.list) {
			string id = bossJSON["id"].str;
			if (!BossInfo.ContainsKey(id)) {
				// Init new boss:
				BossInfo.Add(id, new Dictionary<int, BossData>());
			}

			if (!BossInfo[id].ContainsKey(1)) {
				BossInfo[id].Add(1, null);
			}

			if (!m_NameMapping.ContainsKey(bossJSON["name"].str)) {
				m_NameMapping.Add(bossJSON["name"].str, id);
			};

			// One skill list is built per boss, and that same list instance is assigned to every
			// level parsed in this pass.
			List<BossSkillData> bossSkills = new List<BossSkillData>();
			foreach (JSONObject skill in bossJSON["skills"].list) {
				BossSkillData skilltData = new BossSkillData ();
				skilltData.Name = skill ["name"].str;
				skilltData.Duration = skill ["duration"].f;
				skilltData.Cooldown = skill ["cooldown"].f;
				skilltData.SpeedMovement = skill ["movement_speed"].f;
				skilltData.SpeedAttack = skill ["attack_speed"].f;
				skilltData.Damage = skill ["damage"].f;
				skilltData.Type = skill ["type"].str;
				bossSkills.Add (skilltData);
			}

			List<int> lvs = new List<int>(BossInfo[id].Keys);
			foreach (int lv in lvs) {
				if (BossInfo[id][lv] != null) {
					// Already available
					continue;
				}

				JSONObject bossLv = bossJSON["info"][lv - 1];
				BossData newBoss = new BossData();
				newBoss.ID = id;
				newBoss.HP = (int)bossLv["hp"].f;
				newBoss.Damage = (int)bossLv["attack"].f;
				newBoss.Defend = (int)bossLv["defend"].f;
				newBoss.ChaosPoint = (int)bossLv["chaos"].f;
				newBoss.CritRate = bossLv["critical_rate"].f;
				newBoss.CritMult = bossLv["critical_mult"].f;
				newBoss.Dodge = bossLv["dodge"].f;
				newBoss.Break = bossLv["break"].f;
				newBoss.UnBreak = bossLv["unbreak"].f;
				newBoss.EXP = (int)bossLv["exp"].f;
				newBoss.SpeedAttack = bossLv["speed_attack"].f;
				newBoss.SpeedWalk = bossLv["speed_walk"].f;
				newBoss.SpeedRun = bossLv["speed_run"].f;
				newBoss.Range = bossLv["range"].f;
				newBoss.Skills = bossSkills;

				BossInfo[id][lv] = newBoss;
			}
		}
	}

	/// <summary>
	/// Unlike ReloadEnemyData, this rewrites level 1 and level lv even when they are already
	/// filled, and it adds the lv slot when it is missing. Every config whose name matches is
	/// processed, not only the first.
	/// </summary>
	public static void ReloadSpecificEnemyData(string name, int lv) {
		foreach (JSONObject enemyJSON in AllEnemyConfigs.list) {
			if (enemyJSON ["name"].str == name) {
				string id = enemyJSON ["id"].str;
				if (!EnemyInfo.ContainsKey (id)) {
					// Init new monster:
					EnemyInfo.Add (id, new Dictionary<int, EnemyData>());
				}

				if (!EnemyInfo[id].ContainsKey(1)) {
					EnemyInfo[id].Add(1, null);
				}

				if (!m_NameMapping.ContainsKey(enemyJSON["name"].str)) {
					m_NameMapping.Add(enemyJSON["name"].str, id);
				}

				// Level 1 of Enemy is always available.
				JSONObject enemyLv1 = enemyJSON ["info"][0];
				EnemyData newEnemyLv1 = new EnemyData ();
				newEnemyLv1.ID = id;
				newEnemyLv1.HP = (int)enemyLv1 ["hp"].f;
				newEnemyLv1.Damage = (int)enemyLv1 ["attack"].f;
				newEnemyLv1.Defend = (int)enemyLv1 ["defend"].f;
				newEnemyLv1.ChaosPoint = (int)enemyLv1 ["chaos"].f;
				newEnemyLv1.CritRate = enemyLv1 ["critical_rate"].f;
				newEnemyLv1.CritMult = enemyLv1 ["critical_mult"].f;
				newEnemyLv1.Dodge = enemyLv1 ["dodge"].f;
				newEnemyLv1.Break = enemyLv1 ["break"].f;
				newEnemyLv1.UnBreak = enemyLv1 ["unbreak"].f;
				newEnemyLv1.EXP = (int)enemyLv1 ["exp"].f;
				newEnemyLv1.SpeedAttack = enemyLv1 ["speed_attack"].f;
				newEnemyLv1.SpeedWalk = enemyLv1 ["speed_walk"].f;
				newEnemyLv1.SpeedRun = enemyLv1 ["speed_run"].f;
				newEnemyLv1.Range = enemyLv1 ["range"].f;
				// When lv is 1, the block below parses the same entry again and replaces this
				// object.
				EnemyInfo [id] [1] = newEnemyLv1;

				// Load the requested level
				JSONObject enemyLvN = enemyJSON ["info"] [lv - 1];
				EnemyData newEnemyLvN = new EnemyData ();
				newEnemyLvN.ID = id;
				newEnemyLvN.HP = (int)enemyLvN ["hp"].f;
				newEnemyLvN.Damage = (int)enemyLvN ["attack"].f;
				newEnemyLvN.Defend = (int)enemyLvN ["defend"].f;
				newEnemyLvN.ChaosPoint = (int)enemyLvN ["chaos"].f;
				newEnemyLvN.CritRate = enemyLvN ["critical_rate"].f;
				newEnemyLvN.CritMult = enemyLvN ["critical_mult"].f;
				newEnemyLvN.Dodge = enemyLvN ["dodge"].f;
				newEnemyLvN.Break = enemyLvN ["break"].f;
				newEnemyLvN.UnBreak = enemyLvN ["unbreak"].f;
				newEnemyLvN.EXP = (int)enemyLvN ["exp"].f;
				newEnemyLvN.SpeedAttack = enemyLvN ["speed_attack"].f;
				newEnemyLvN.SpeedWalk = enemyLvN ["speed_walk"].f;
				newEnemyLvN.SpeedRun = enemyLvN ["speed_run"].f;
				newEnemyLvN.Range = enemyLvN ["range"].f;
				EnemyInfo [id] [lv] = newEnemyLvN;
			}
		}
	}

	/// <summary>
	/// Overwrites level lv unconditionally. Unlike the enemy version it does not parse level 1, so
	/// a newly seeded level-1 slot stays null after this call.
	/// </summary>
	public static void ReloadSpecificBossData(string name, int lv) {
		foreach (JSONObject bossJSON in AllBossConfigs.list) {
			if (bossJSON ["name"].str == name) {
				string id = bossJSON["id"].str;
				if (!BossInfo.ContainsKey(id)) {
					// Init new boss:
					BossInfo.Add(id, new Dictionary<int, BossData>());
				}

				if (!BossInfo[id].ContainsKey(1)) {
					BossInfo[id].Add(1, null);
				}

				if (!m_NameMapping.ContainsKey(bossJSON["name"].str)) {
					m_NameMapping.Add(bossJSON["name"].str, id);
				};

				List<BossSkillData> bossSkills = new List<BossSkillData>();
				foreach (JSONObject skill in bossJSON["skills"].list) {
					BossSkillData skilltData = new BossSkillData ();
					skilltData.Name = skill ["name"].str;
					skilltData.Duration = skill ["duration"].f;
					skilltData.Cooldown = skill ["cooldown"].f;
					skilltData.SpeedMovement = skill ["movement_speed"].f;
					skilltData.SpeedAttack = skill ["attack_speed"].f;
					skilltData.Damage = skill ["damage"].f;
					skilltData.Type = skill ["type"].str;
					bossSkills.Add (skilltData);
				}

				JSONObject bossLv = bossJSON["info"][lv - 1];
				BossData newBoss = new BossData();
				newBoss.ID = id;
				newBoss.HP = (int)bossLv["hp"].f;
				newBoss.Damage = (int)bossLv["attack"].f;
				newBoss.Defend = (int)bossLv["defend"].f;
				newBoss.ChaosPoint = (int)bossLv["chaos"].f;
				newBoss.CritRate = bossLv["critical_rate"].f;
				newBoss.CritMult = bossLv["critical_mult"].f;
				newBoss.Dodge = bossLv["dodge"].f;
				newBoss.Break = bossLv["break"].f;
				newBoss.UnBreak = bossLv["unbreak"].f;
				newBoss.EXP = (int)bossLv["exp"].f;
				newBoss.SpeedAttack = bossLv["speed_attack"].f;
				newBoss.SpeedWalk = bossLv["speed_walk"].f;
				newBoss.SpeedRun = bossLv["speed_run"].f;
				newBoss.Range = bossLv["range"].f;
				newBoss.Skills = bossSkills;

				BossInfo [id] [lv] = newBoss;
			}
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException when the name was never mapped or the level slot does not exist.
	/// Returns null when the slot exists but has not been parsed.
	/// </summary>
	public static EnemyData GetEnemyConfig(string name, int level) {
		return EnemyInfo[m_NameMapping[name]][level];
	}

	public static BossData GetBossConfig(string name, int level) {
		return BossInfo[m_NameMapping[name]][level];
	}

	/// <summary>
	/// Scans the shared name map in order and returns the first name whose id matches in the
	/// dictionary's enumeration order, or null if none does.
	/// </summary>
	public static string GetNameByID(string id) {
		foreach (KeyValuePair<string, string> item in m_NameMapping) {
			if (item.Value == id) {
				return item.Key;
			}
		}
		return null;
	}
}
