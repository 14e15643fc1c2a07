/*
 * Keeps the static item catalog, with one list per equipment kind, and one character's items and
 * avatars along with the equipped ones. LoadItemData rebuilds the catalog from AllItemConfigs.
 * GetItemByJSON and GetItemByID resolve type ids against those lists, so the catalog must be
 * loaded before character items are populated. Populating a character's items or avatars clears
 * the inventory and the equipped slots, then adds each entry. An entry flagged as equipped also
 * fills the matching slot.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ModelItem {	
	public static JSONObject AllItemConfigs;

	/// <summary>
	/// Catalog entries are shared, so every Item that resolves to a type points at the same
	/// ItemType object.
	/// </summary>
	public static List<ItemType> WeaponType = new List<ItemType>();
	public static List<ItemType> ArmorType = new List<ItemType>();
	public static List<ItemType> AmuletType = new List<ItemType>();
	public static List<ItemType> HelmetType = new List<ItemType>();
	public static List<ItemType> ShoesType = new List<ItemType>();

	public Item CharacterWeaponEquipped;
	public Item CharacterArmorEquipped;
	public Item CharacterAmuletEquipped;
	public Item CharacterHelmetEquipped;
	public Item CharacterShoesEquipped;

	public AvatarItem CharacterAvatarEquipped;

	public List<Item> CharacterItems = new List<Item>();
	public List<AvatarItem> CharacterAvatar = new List<AvatarItem>();

	// Load both default and all items.
	public static void LoadItemData() {
		WeaponType.Clear();
		ArmorType.Clear();
		AmuletType.Clear();
		HelmetType.Clear();
		ShoesType.Clear();

		foreach (JSONObject item in AllItemConfigs.list) {
			ItemType itemT = new ItemType ();

			itemT.ID = item ["id"].str;
			itemT.Name = item ["name"].str;
			itemT.Type = item ["item_type"].str;
			itemT.LevelRequired = (int)item ["level_required"].f;
			itemT.Price = (int)item ["cost"].f;
			itemT.CurrencyType = item ["currency"].str;
			// The localized text is chosen by using the value of Localization.Get("lang") as the
			// key into the description object.
			itemT.Description = item ["description"] [Localization.Get ("lang")].str;
			itemT.AmountEvolutionMaterial = (int)item ["evolve_mat_count"].f;

			// An unrecognised class leaves CharacterClass at its default value.
			switch (item ["character_class"].str) {
			case "warrior":
				itemT.CharacterClass = CharacterClassType.WARRIOR;
				break;
			case "witch":
				itemT.CharacterClass = CharacterClassType.WITCH;
				break;
			case "taoist":
				itemT.CharacterClass = CharacterClassType.TAOIST;
				break;
			default:
				break;
			}

			switch (itemT.Type) {
			case "weapon":
				itemT.Damage = (int)item ["damage"].f;
				itemT.Speed = item ["attack_speed"].f;
				itemT.Range = item ["weapon_range"].f;

				WeaponType.Add (itemT);
				break;
			case "armor":
				itemT.Defense = (int)item ["defend"].f;				
				ArmorType.Add (itemT);
				break;
			case "amulet":
				itemT.Health = (int)item ["health"].f;				
				AmuletType.Add (itemT);
				break;
			case "helmet":
				itemT.Defense = (int)item ["defend"].f;
				HelmetType.Add (itemT);
				break;
			case "shoes":
				itemT.Defense = (int)item ["defend"].f;
				ShoesType.Add (itemT);
				break;
			default:
				// An entry with an unknown type is logged and kept out of every list, so lookups
				// by its id will not find it.
				Debug.LogWarning ("Invalid item Type: " + itemT.Type + " id: " + itemT.ID);
				break;
			}			
		}	
	}

	public void PopulateCharacterItems (JSONObject characterItemsJSON) {
		CharacterItems.Clear();
		// The slots are reset so that an item equipped under the previous data does not stay
		// equipped when it is absent now.
		CharacterWeaponEquipped = CharacterArmorEquipped = CharacterAmuletEquipped = CharacterHelmetEquipped = CharacterShoesEquipped = null;
		foreach (JSONObject item in characterItemsJSON.list) {
			AddCharacterItem(item);
		}
	}

	public void PopulateCharacterAvatars (JSONObject characterAvatarJSON) {
		CharacterAvatar.Clear();
		CharacterAvatarEquipped = null;
		foreach (JSONObject avatar in characterAvatarJSON.list) {
			AddCharacterAvatar(avatar);
		}
	}

	public Item AddCharacterItem(JSONObject itemJSON) {
		Item item = GetItemByJSON(itemJSON);
		// When several equipped items share a kind, the last one added ends up in the slot.
		if (item.IsEquipped) {
			// Equip item manually if is in character's equipments.
			switch (item.data.Type) {
			case "weapon":
				CharacterWeaponEquipped = item;
				break;
			case "armor":
				CharacterArmorEquipped = item;
				break;
			case "amulet":
				CharacterAmuletEquipped = item;
				break;
			case "helmet":
				CharacterHelmetEquipped = item;
				break;
			case "shoes":
				CharacterShoesEquipped = item;
				break;
			default:
				break;
			}
		}
		CharacterItems.Add(item);
		return item;
	}

	public AvatarItem AddCharacterAvatar(JSONObject avatarJSON) {
		AvatarItem avatar = new AvatarItem();
		avatar.ID = avatarJSON["id"].str;
		avatar.Name = avatarJSON["name"][Localization.Get("lang")].str;
		avatar.SpriteName = avatarJSON["name"]["en"].str.ConvertName();
		avatar.IsDefaultAvatar = avatarJSON["is_defaut_avatar"].b;
		avatar.IsEquipped = avatarJSON["is_equipped"].b;
		// The class string is upper-cased to match the enum member, so "witch" becomes WITCH. An
		// unknown class makes Enum.Parse throw.
		avatar.CharClass = (CharacterClassType)Enum.Parse(typeof(CharacterClassType), avatarJSON["character_class"].str.ToUpperInvariant());
		avatar.SellPrice = (int)avatarJSON["sell_price"].f;
		avatar.SellCurrency = avatarJSON["sell_currency"].str;
		foreach (JSONObject effect in avatarJSON["effects"].list) {
			AvatarEffect newEffect = new AvatarEffect();
			newEffect.Name = effect["name"].str;
			// This parse is case-sensitive, so the effect type must match an ItemEffectType member
			// exactly.
			newEffect.Type = (ItemEffectType)Enum.Parse(typeof(ItemEffectType), effect["type"].str);
			newEffect.Value = effect["percent"].f;
			avatar.Passive.Add(newEffect);
		}

		// Manual equip.
		if (avatar.IsEquipped) {
			CharacterAvatarEquipped = avatar;
		}
		CharacterAvatar.Add(avatar);
		return avatar;
	}
		
	/// <summary>
	/// Fills a new Item, or rewrites the Item that is passed in and returns that same object.
	/// </summary>
	public static Item GetItemByJSON(JSONObject itemJSON, Item item = null) {
		if (item == null) {
			item = new Item();
		}
			
		item.IsEquipped = itemJSON["is_equipped"].b;
		item.ID = itemJSON["id"].str;
		item.Star = (int)itemJSON["star"].f;
		item.EXP = (int)itemJSON["exp"].f;
		item.isNoReqLevel = itemJSON["no_required_level"].b;

		// The kinds are searched in the order weapon, armor, amulet, helmet, shoes, and the first
		// hit wins. When nothing matches, item.data keeps whatever it held before.
		bool foundMatchItem = false;
		int index = WeaponType.ContainsItem(itemJSON["item_type_id"].str);
		if (index >= 0) {
			item.data = WeaponType[index];
			foundMatchItem = true;
		}

		if (!foundMatchItem) {
			index = ArmorType.ContainsItem(itemJSON["item_type_id"].str);
			if (index >= 0) {
				item.data = ArmorType[index];
				foundMatchItem = true;
			}
		}

		if (!foundMatchItem) {
			index = AmuletType.ContainsItem(itemJSON["item_type_id"].str);
			if (index >= 0) {
				item.data = AmuletType[index];
				foundMatchItem = true;
			}
		}

		if (!foundMatchItem) {
			index = HelmetType.ContainsItem(itemJSON["item_type_id"].str);
			if (index >= 0) {
				item.data = HelmetType[index];
				foundMatchItem = true;
			}
		}

		if (!foundMatchItem) {
			index = ShoesType.ContainsItem(itemJSON["item_type_id"].str);
			if (index >= 0) {
				item.data = ShoesType[index];
				foundMatchItem = true;
			}
		}
			
		// Add ItemType effect
		item.Passive.Clear();
		// Passive was cleared just above, so a reused Item ends up with only these effects and not
		// those from an earlier call.
		foreach (JSONObject effect in itemJSON["item_effects"].list) {
			ItemEffect eff = new ItemEffect();

			eff.Name = effect["name"][Localization.Get("lang")].str;
			eff.Type = (ItemEffectType)Enum.Parse(typeof(ItemEffectType), effect["type"].str);
			eff.Value = effect["value"].f;
			eff.Level = (int) effect["level"].f;

			item.Passive.Add(eff);
		}

		return item;
	}

	// Return the default item type by ID. Return null if not found.
	public static ItemType GetItemByID(string itemID) {
		// Returns the catalog object itself rather than a copy, so a change to it is seen by every
		// Item that references it.
		int index = WeaponType.ContainsItem(itemID);
		if (index >= 0) {
			return WeaponType[index];
		}
		index = ArmorType.ContainsItem(itemID);
		if (index >= 0) {
			return ArmorType[index];
		}
		index = AmuletType.ContainsItem(itemID);
		if (index >= 0) {
			return AmuletType[index];
		}
		index = HelmetType.ContainsItem(itemID);
		if (index >= 0) {
			return HelmetType[index];
		}
		index = ShoesType.ContainsItem(itemID);
		if (index >= 0) {
			return ShoesType[index];
		}
		return null;
	}
}
