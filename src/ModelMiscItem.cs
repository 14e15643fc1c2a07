/*
 * Holds static catalogs for shop boxes, materials and the single soul stone type, plus one
 * character's owned materials and soul stones. Owned materials are grouped under their catalog
 * entry, which is found by English name, together with the ids of the owned copies. Owned soul
 * stones are kept only as ids. The catalog populate methods must run before the character ones,
 * because AddCharacterMaterial searches AllMaterials and AddCharacterSoulStone copies SoulStone.
 */
using System.Collections.Generic;

public class ModelMiscItem {
	public static List<MiscItem> ShopBoxes = new List<MiscItem>();
	public static List<MiscItem> AllMaterials = new List<MiscItem>();
	public static MiscItem SoulStone;

	/// <summary>
	/// Each key is a catalog MiscItem, and its list holds the ids of the owned copies of that
	/// material.
	/// </summary>
	public Dictionary<MiscItem, List<string>> CharacterBoxes = new Dictionary<MiscItem, List<string>>();
	public Dictionary<MiscItem, List<string>> CharacterMaterials = new Dictionary<MiscItem, List<string>>();
	public List<string> CharacterSoulStone = new List<string>();

	public static void PopulateShopBoxes(JSONObject shopBoxJSON) {
		ShopBoxes.Clear();
		foreach (JSONObject boxes in shopBoxJSON.list) {
			AddShopBoxes(boxes);
		}
	}

	public static MiscItem AddShopBoxes(JSONObject boxJSON) {
		MiscItem itemBox = new MiscItem();
		itemBox.Goods = new GoodsData();

		itemBox.ID = boxJSON["type_id"].str;
		itemBox.Name = boxJSON["name"][Localization.Get("lang")].str;
		itemBox.SpriteName = boxJSON["name"]["en"].str;
		// costx1 and costx10 are read into the single price and the ten-pack price.
		itemBox.Price = (int)boxJSON["costx1"].f;
		itemBox.PriceX10 = (int)boxJSON["costx10"].f;
		itemBox.Currency = boxJSON["currency"].str;
		itemBox.Description = boxJSON["description"].str;
		itemBox.SpecialDes = boxJSON["special_description"].str;

		itemBox.Value = 0;
		itemBox.SellPrice = 0;
		itemBox.SellCurrency = null;
		itemBox.MiscType = "box";

		itemBox.Goods.Gold = (int)boxJSON["goods"]["gold"].f;
		itemBox.Goods.Gem = (int)boxJSON["goods"]["gem"].f;
		itemBox.Goods.Stone = boxJSON["goods"]["material"].str;
		// The goods "item" array holds two numbers, read as the minimum star and then the maximum
		// star.
		itemBox.Goods.MinStar = (int)boxJSON["goods"]["item"][0].f;
		itemBox.Goods.MaxStar = (int)boxJSON["goods"]["item"][1].f;

		ShopBoxes.Add(itemBox);

		return itemBox;
	}

	public void PopulateMaterialData(JSONObject characterMaterialJSON) {
		CharacterMaterials.Clear();
		foreach (JSONObject material in characterMaterialJSON.list) {
			AddCharacterMaterial(material);
		}
	}

	public static void PopulateAllMaterial(JSONObject allMaterialJSON) {
		AllMaterials.Clear();	
		foreach (JSONObject mat in allMaterialJSON.list) {		
			MiscItem newMat = new MiscItem();
			newMat.ItemTypes = new List<string>();

			newMat.ID = mat["type_id"].str;
			newMat.Name = mat["name"][Localization.Get("lang")].str;
			newMat.SpriteName = mat["name"]["en"].str;
			newMat.Price = (int)mat["price"].f;
			newMat.Currency = mat["currency"].str;
			newMat.Description = mat["description"][Localization.Get("lang")].str;
			newMat.Value = 0;
			newMat.SellPrice = (int)mat["sell_price"].f;
			newMat.SellCurrency = mat["sell_currency"].str;
			newMat.MiscType = "material";
			for (int i = 0; i < mat["item_type"].Count; i++) {
				newMat.ItemTypes.Add(mat["item_type"][i].str);
			}

			AllMaterials.Add(newMat);
		}
	}

	/// <summary>
	/// If a group with this English name already exists in CharacterMaterials, the id is appended
	/// to it. Otherwise the catalog entry with the same English name becomes a new key. Returns the
	/// catalog entry, or returns null when the name is missing from AllMaterials, in which case the
	/// id is not stored.
	/// </summary>
	public MiscItem AddCharacterMaterial(JSONObject matJSON) {
		string spriteName = matJSON["name"]["en"].str;

		// Search for existing material.
		foreach (MiscItem cm in CharacterMaterials.Keys) {
			if (cm.SpriteName == spriteName) {
				CharacterMaterials[cm].Add(matJSON["id"].str);
				return cm;
			}
		}

		// Add new material.
		// First fetch material object from AllMaterials:
		MiscItem material = null;
		for (int i = 0; i < AllMaterials.Count; i++) {
			if (AllMaterials[i].SpriteName == spriteName) {
				material = AllMaterials[i];
				break;
			}
		}

		if (material == null) {
			UnityEngine.Debug.LogError("Material NULL " + spriteName);
			return null;
		}

		CharacterMaterials.Add (material, new List<string> ());
		CharacterMaterials[material].Add(matJSON["id"].str);
		return material;
	}

	/// <summary>
	/// Builds a standalone material from an owned-item JSON, taking ID from "id" rather than
	/// "type_id". The result is not added to any list.
	/// </summary>
	public MiscItem GetMaterialByJSON(JSONObject matJSON) {
		MiscItem newMat = new MiscItem();
		newMat.ItemTypes = new List<string>();

		newMat.ID = matJSON["id"].str;
		newMat.Name = matJSON["name"][Localization.Get("lang")].str;
		newMat.SpriteName = matJSON["name"]["en"].str;
		newMat.Value = 0;
		newMat.Price = (int)matJSON["price"].f;
		newMat.Currency = matJSON["currency"].str;
		newMat.SellPrice = (int)matJSON["sell_price"].f;
		newMat.SellCurrency = matJSON["sell_currency"].str;
		newMat.Description = matJSON["description"][Localization.Get("lang")].str;
		newMat.MiscType = "material";
		for (int i = 0; i < matJSON["item_type"].Count; i++) {
			newMat.ItemTypes.Add(matJSON["item_type"][i].str);
		}

		return newMat;
	}


	/// Soul Stone /// 
	public void PopulateCharacterSoulStone(JSONObject characterSoulStoneJSON) {
		CharacterSoulStone.Clear();
		foreach (JSONObject soulstone in characterSoulStoneJSON.list) {
			AddCharacterSoulStone(soulstone);
		}
	}

	/// <summary>
	/// Replaces the catalog soul stone. Name comes from Localization and SpriteName is fixed.
	/// </summary>
	public static void PopulateSoulStone(JSONObject soulJSON) {
		SoulStone = new MiscItem();
		SoulStone.ID = soulJSON["type_id"].str;
		SoulStone.Name = Localization.Get("Soul Stone");
		SoulStone.SpriteName = "soulstone";
		SoulStone.Value = 0;
		SoulStone.Price = (int)soulJSON["price"].f;
		SoulStone.Currency = soulJSON["currency"].str;
		SoulStone.SellPrice = (int)soulJSON["sell_price"].f;
		SoulStone.SellCurrency = soulJSON["sell_currency"].str;
		SoulStone.Description = soulJSON["description"] [Localization.Get("lang")].str;
		SoulStone.MiscType = "soulstone";
	}

	public MiscItem AddCharacterSoulStone(JSONObject soulJSON) {
		// The copy starts from the catalog SoulStone, so PopulateSoulStone must have run first.
		MiscItem newSoulStone = new MiscItem(SoulStone);
		newSoulStone.ID = soulJSON["id"].str;
		// Only the id is recorded in the inventory, and the returned object is not stored here.
		CharacterSoulStone.Add(soulJSON["id"].str);
		return newSoulStone;
	}

	/// <summary>
	/// Builds a standalone soul stone from an owned-item JSON and changes neither SoulStone nor
	/// CharacterSoulStone. Name is set to fixed text rather than looked up in Localization.
	/// </summary>
	public MiscItem GetSoulStoneByJSON(JSONObject matJSON) {
		MiscItem newSoulStone = new MiscItem();
		newSoulStone.ID = matJSON["id"].str;
		newSoulStone.Name = "Soul Stone";
		newSoulStone.SpriteName = "soulstone";
		newSoulStone.Value = 0;
		newSoulStone.Price = (int)matJSON["price"].f;
		newSoulStone.Currency = matJSON["currency"].str;
		newSoulStone.SellPrice = (int)matJSON["sell_price"].f;
		newSoulStone.SellCurrency = matJSON["sell_currency"].str;
		newSoulStone.Description = matJSON["description"][Localization.Get("lang")].str;
		newSoulStone.MiscType = "soulstone";
		return newSoulStone;
	}
}
