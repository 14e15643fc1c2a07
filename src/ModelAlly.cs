/*
 * Keeps one lazily created, shared list of allies and refreshes its entries from a JSON array,
 * matching each object to an ally by id. Allies must already be in the list, because
 * PopulateAllies only updates entries and never adds them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelAlly
{
	private static ModelAlly _instance = null;

	public static ModelAlly Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ModelAlly();
			}

			return _instance;
		}
	}

	public List<CharacterStruct> Allies = new List<CharacterStruct>();

	public int BoostHealth;
	public int BoostAttack;

	public ModelAlly() { }

	public void PopulateAllies(JSONObject alliesJSON)
	{
		for (int i = 0; i < alliesJSON.list.Count; i++)
		{
			JSONObject allyJSON = alliesJSON[i];

			int index = -1;

			for (int j = 0; j < Allies.Count; j++)
			{
				if (Allies[j].CharacterID == allyJSON["id"].str)
				{
					index = j;
					break;
				}
			}
			// A JSON ally with no matching CharacterID is skipped.
			if (index < 0)
			{
				continue;
			}

			Allies[index].Name = allyJSON["name"].str;
			Allies[index].EXP = (int)allyJSON["exp"].f;

			// The level is derived from the EXP set just above, so EXP must be assigned first.
			Allies[index].Character.ReloadCurrentData(Allies[index].ClassType, ModelCharacter.CalculateLevelFromEXP(Allies[index].EXP));

			Allies[index].Items.PopulateCharacterItems(allyJSON["items"]);
			Allies[index].Items.PopulateCharacterAvatars(allyJSON["avatars"]);

			Allies[index].Skills.PopulateCharacterSkills(allyJSON["skills"]);
		}
	}

	public string ToString()
	{
		// With no allies this stays empty; otherwise each id is followed by a space, including the
		// last.
		string details = string.Empty;

		foreach (CharacterStruct ally in Allies)
		{
			details += ally.CharacterID + " ";
		}

		return details;
	}
}
