/*
 * Keeps the list of quests and updates it from JSON, either by a full rebuild or by a partial
 * update of quests already known. It can also mark one quest as rewarded and check whether any
 * quest is completed. Each change is made on a copy of the list element, which is then written
 * back to its index.
 */
using System.Collections.Generic;

public static class ModelQuest {
	public static List<Quest> Quests = new List<Quest>();

	public static void PopulateQuests(JSONObject questsJSON) {
		Quests.Clear();
		foreach (JSONObject quest in questsJSON.list) {
			Quest newQuest = new Quest();
			newQuest.ID = quest["id"].str;
			// Spaces are stripped so that a multi-word state string lines up with the enum member
			// name.
			newQuest.State = (QuestState) System.Enum.Parse(typeof(QuestState), quest["state"].str.Replace(" ", string.Empty));
			newQuest.Unit = (int)quest["unit"].f;
			newQuest.Name = quest["name"][Localization.Get("lang")].str;
			newQuest.LevelRequired = (int)quest["level_require"].f;
			newQuest.Description = quest["description"][Localization.Get("lang")].str;
			newQuest.Reward = (int)quest["reward"].f;
			newQuest.RewardType = quest["reward_unit"].str;
			newQuest.Type = (QuestType) System.Enum.Parse(typeof(QuestType), quest["type"].str);
			newQuest.Target = quest["target"].str;
			// The raw hash JSON object is stored as it is.
			newQuest.Hash = quest["hash"];
			newQuest.Progress = (int)quest["progress"].f;
            newQuest.tempProgress = 0;
			
			Quests.Add(newQuest);
		}
	}

	/// <summary>
	/// Only quests whose id is already in Quests are updated. Ids that are not found are ignored,
	/// not added.
	/// </summary>
	public static void PopulateSomeQuests(JSONObject questsJSON) {
		foreach (JSONObject quest in questsJSON.list) {
			for (int i = 0; i < Quests.Count; i++) {
				Quest q = Quests [i];
				if (quest ["id"].str == q.ID) {
					q.State = (QuestState)System.Enum.Parse (typeof(QuestState), quest ["state"].str.Replace (" ", string.Empty));
					q.Unit = (int)quest ["unit"].f;
					q.Name = quest ["name"] [Localization.Get ("lang")].str;
					q.LevelRequired = (int)quest ["level_require"].f;
					q.Description = quest ["description"] [Localization.Get ("lang")].str;
					q.Reward = (int)quest ["reward"].f;
					q.RewardType = quest ["reward_unit"].str;
					q.Type = (QuestType)System.Enum.Parse (typeof(QuestType), quest ["type"].str);
					q.Target = quest ["target"].str;
					q.Hash = quest ["hash"];
					q.Progress = (int)quest ["progress"].f;
					q.tempProgress = 0;

					// Written back because Quest is a struct, so the list hands out a copy.
					Quests [i] = q;
				}
			}
		}
	}

	/// <summary>
	/// Every element is written back, but only elements with a matching id change state.
	/// </summary>
	public static void RewardedQuest (string id) {
		for (int i = 0; i < Quests.Count; i++) {
			Quest q = Quests [i];
			if (q.ID == id) {
				q.State = QuestState.Rewarded;
			}
			Quests [i] = q;
		}
	}

	/// <summary>
	/// Returns true at the first quest in the Completed state, and false for an empty list.
	/// </summary>
	public static bool IsHasCompleted () {
		bool has = false;
		for (int i = 0; i < Quests.Count; i++) {
			if (Quests [i].State == QuestState.Completed) {
				has = true;
				break;
			}
		}

		return has;
	}
}
