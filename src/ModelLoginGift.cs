/*
 * Replaces the list of login gifts with one entry per JSON element, taking type, amount and day as
 * given.
 */
using System.Collections.Generic;

public class ModelLoginGift {
	public static List<LoginGiftStruct> LoginGifts = new List<LoginGiftStruct>();

	public static void PopulateLoginGift(JSONObject loginGiftsJSON) {
		LoginGifts.Clear();
		foreach (JSONObject loginGift in loginGiftsJSON.list) {
			LoginGiftStruct newLG = new LoginGiftStruct();
			newLG.Type = loginGift["type"].str;
			newLG.Amount = (int)loginGift["amount"].f;
			newLG.Day = (int)loginGift["day"].f;

			// The name is optional and only its English text is kept. Gifts without a name get a
			// null Name.
			if (loginGift.HasField("name")) {
				newLG.Name = loginGift["name"]["en"].str;
			}
			else {
				newLG.Name = null;
			}

			LoginGifts.Add(newLG);
		}
	}
}
