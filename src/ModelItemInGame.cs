/*
 * Rebuilds a map from in-game item name to its integer indicator. A repeated name makes Add throw.
 */
using System.Collections.Generic;

public class ModelItemInGame {	
	public static Dictionary<string, int> ItemIndicator = new Dictionary<string, int>();

	public static void PopulateItemInGame (JSONObject itemIGJSON) {
		ItemIndicator.Clear();
		foreach (JSONObject itemInGame in itemIGJSON.list) {
			ItemIndicator.Add(itemInGame["name"].str, (int)itemInGame["indicator"].f);
		}
	}
}
