/*
 * Holds the game's shared settings and helpers: server and socket endpoints with their event
 * names, energy and price numbers, resource folder paths, item code prefixes, Messenger
 * notification keys, analytics action names and PlayerPrefs keys. A few static methods turn an
 * item's required level, level or star count into gold costs and soul stone amounts.
 * NOT_ENOUGH_MONEY_TO_PAYMENT uses the alert notification keys defined here. It also moves the
 * player to the Payment scene when they accept. Other classes read these members directly; nothing
 * here keeps state.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Constants {
	public static readonly string SERVER_URL = "http://api.game.example";
    public static readonly string SOCKET_URL = "ws://api.game.example:3001/websocket";
	/// <summary>
	/// Socket event names; a listener only fires for the exact string, so renaming a value here
	/// breaks the match with the other side.
	/// </summary>
	public static readonly string SOCKET_EVENT_MESSAGE = "message";
	public static readonly string SOCKET_EVENT_CONNECTED = "connected";
	public static readonly string SOCKET_EVENT_LOGIN = "client_login";

	public static readonly int GAME_VERSION = 10;

	public static readonly int REQUEST_TIMEOUT = 30;
	public static readonly string SECRET_KEY = "YOUR_SECRET_KEY";

	public static readonly int GROUP_ITEM_SLOT = 9;
	public static readonly int GROUP_LOGIN_GIFT = 5;
	public static readonly float SELL_ITEM_FACTOR = 0.1f;

	public static readonly int ENERGY_BASE = 48;
	public static readonly float ENERGY_INTERVAL = 600;
	public static readonly int ENERGY_STAGE_COST = 5;
	public static readonly int ENERGY_ARENA_COST = 3;
	public static readonly int ENERGY_BOSS_COST = 3;
	public static readonly int ENERGY_BUY_PRICE = 15;
	public static readonly int ENERGY_BUY_AMOUNT = 30;
	public static readonly int ENERGY_BUY_TURN = 3;

	/// <summary>
	/// Folder paths end with a slash so an asset name can be appended directly, e.g. WEAPON_ASSETS
	/// + name.
	/// </summary>
	public static readonly string BUTTON_ASSETS = "GUI/Buttons/";
	public static readonly string LAYOUT_ASSETS = "GUI/Layout/";
	public static readonly string WEAPON_ASSETS = "Items/Equip/Weapon/";
	public static readonly string ARMOR_ASSETS = "Items/Equip/Armor/";
	public static readonly string ACCESSORY_ASSETS = "Items/Equip/Accessory/";
	public static readonly string CONSUME_ASSETS = "Items/Consume/";
	public static readonly string CHARACTER_PREFAS = "Prefabs/Characters/";
	public static readonly string EFFECT_PREFABS = "Prefabs/Effects/";
	public static readonly string SKILL_PREFABS = "Prefabs/SkillControllers/";
	public static readonly string ENEMY_PREFABS = "Prefabs/Enemies/";

	/// <summary>
	/// Single-letter item code prefixes. The equipped prefix is a space and is combined with a
	/// letter in GET_PREFIX_EUIPPED_BY_ITEM, so " a" (equipped weapon) stays distinct from "a"
	/// (box) only by that leading space.
	/// </summary>
	public static readonly string ITEM_PREFIX_EQUIPPED = " ";
	public static readonly string ITEM_PREFIX_STONE = "b";
	public static readonly string ITEM_PREFIX_BOX = "a";
	public static readonly string ITEM_PREFIX_MATERIAL = "c";
	public static readonly string ITEM_PREFIX_SOUL_STONE = "d";

	public static readonly int PRICE_ENGAGEMENT_BUY_ATTACK_TURN = 2;
	public static readonly int PRICE_BAG_BUY_ITEM_SLOT = 2000;
	public static readonly int PRICE_BOSSCAVE_BOOST = 5;

	/// <summary>
	/// Messenger keys are matched by value, not by field name, and several values differ from their
	/// names (NOTIFICATION_HAS_FREE_BOX is "hasShopBox"). The values here are all distinct; a
	/// duplicate would deliver one event to the other's listeners.
	/// </summary>
	public static readonly string NOTIFICATION_POPULATE_CHARACTER_SCENE = "populateCharacterScene";
	public static readonly string NOTIFICATION_PLAYER_SLOT_ITEM = "playerSlotItem";
	public static readonly string NOTIFICATION_PLAYER_SLOT_ITEM_RESET = "playerSlotItemReset";
	public static readonly string NOTIFICATION_PLAYER_SLOT_ITEM_UNSELECT = "playerSlotItemUnselect";
	public static readonly string NOTIFICATION_PLAYER_INFO = "playerGetInfo";
	public static readonly string NOTIFICATION_UPDATE_PLAYER_STAT = "updatePlayerStat";
	public static readonly string NOTIFICATION_UPDATE_PLAYER_STAT_RESET = "resetPlayerStat";
	public static readonly string NOTIFICATION_REFRESH_MONEY_STAT = "refreshMoneyStat";
	public static readonly string NOTIFICATION_POPULATE_ITEM_SLOT_DATA = "populateItemSlotData";
	public static readonly string NOTIFICATION_RELOAD_CHARACTER_NAME = "reloadCharacterName";
	public static readonly string NOTIFICATION_UPDATE_CREATE_CHARACTER_STAT = "updateCreateCharacterStat";
	public static readonly string NOTIFICATION_DISABLE_BAG_BUTTON = "disableBagBtn";
	public static readonly string NOTIFICATION_DISABLE_ALL_BAG_BUTTON = "disableAllBagBtn";
	public static readonly string NOTIFICATION_SET_FUSION_TRIBUTE = "setFusionTribute";
	public static readonly string NOTIFICATION_HAS_FREE_BOX = "hasShopBox";
	public static readonly string NOTIFICATION_HAS_ARENA_NOTI = "hasArenaNotification";
	public static readonly string NOTIFICATION_EQUIP_ITEM = "resetBagItemAfterEquip";
	public static readonly string NOTIFICATION_SHOW_ALERT_NOTICE = "showAlertNotice";
	public static readonly string NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK = "showAlertNoticeCallback";
	public static readonly string NOTIFICATION_SHOW_ALERT_YESNO_CALLBACK = "showAlertYesNoCallback";
	public static readonly string NOTIFICATION_SHOW_ALERT_YESNO_CANCEL_CALLBACK = "showAlertYesNoCancelCallback";
	public static readonly string NOTIFICATION_ALERT_SET_ACTIVE = "alertSetActive";
	public static readonly string NOTIFICATION_ENGAGEMENT_UPDATE_REWARD_LABEL = "engagementUpdateRewardLabel";
	public static readonly string NOTIFICATION_ENGAGEMENT_UPDATE_LEADER_BROAD = "engagementUpdateLeaderBroad";
	public static readonly string NOTIFICATION_ENGAGEMENT_UPDATE_ARENA_REPORT = "engagementUpdateArenaReport";
	public static readonly string NOTIFICATION_ENGAGEMENT_POPULATE_OPPONENT_ROW = "engagementPopulateOpponentRow";
	public static readonly string NOTIFICATION_BOSS_CAVE_UPDATE_LEADER_BOARD = "bossCaveUpdateLeaderBroad";
	public static readonly string NOTIFICATION_BOSS_CAVE_UPDATE_WORLD_ALLIES = "bossCaveUpdateWorldAllies";
	public static readonly string NOTIFICATION_BOSS_CAVE_UPDATE_FRIEND_ALLIES = "bossCaveUpdateFriendAllies";
	/// <summary>
	/// The value says "World" although the field name does not, so search by value when tracing
	/// this event.
	/// </summary>
	public static readonly string NOTIFICATION_BOSS_CAVE_UPDATE_PARTY = "bossCaveUpdateWorldParty";
	public static readonly string NOTIFICATION_BOSS_CAVE_UPDATE_BOOST = "bossCaveUpdateBoost";
	public static readonly string NOTIFICATION_QUEST_CLAIM_TREASURE = "questClaimTreasure";
	public static readonly string NOTIFICATION_QUEST_CLAIM_MISC = "questClaimMisc";
	public static readonly string NOTIFICATION_BOX_RESET_TIME_LABEL = "boxResetTimeLabel";
	public static readonly string NOTIFICATION_SHOW_ARROW_AFTER_TUT = "showArrowAfterTut";
	public static readonly string NOTIFICATION_MAP_NAVIGATOR_CLICKED = "mapNavigatorClicked";

	public static readonly string STRING_NEW_VERSION = "New game version is available. Press OK to download";

	public static readonly string ANALYTICS_ACTION_USER_LOGIN = "Login";
	public static readonly string ANALYTICS_ACTION_USER_SIGNUP = "Signup";
	public static readonly string ANALYTICS_ACTION_ITEM_SELL = "Item Sell";
	public static readonly string ANALYTICS_ACTION_ITEM_RANKUP = "Item Rankup";
	public static readonly string ANALYTICS_ACTION_ITEM_EVOLVE = "Item Evolve";
	public static readonly string ANALYTICS_ACTION_ITEM_FUSE = "Item Fuse";
	public static readonly string ANALYTICS_ACTION_SKILL_UPGRADE = "Skill Upgrade";
	public static readonly string ANALYTICS_ACTION_SKILL_USE = "Skill Use";
	public static readonly string ANALYTICS_ACTION_SHOP_OPEN_BOX = "Shop Open Box";
	public static readonly string ANALYTICS_ACTION_FINISH_SCENE = "FinishScene";
	public static readonly string ANALYTICS_ACTION_FINISH_ARENA = "FinishArena";
	public static readonly string ANALYTICS_ACTION_FINISH_BOSS = "FinishBoss";
	public static readonly string ANALYTICS_ACTION_REVIVE = "Revive";
	public static readonly string ANALYTICS_ACTION_CHARACTER_LEVEL = "Level";

	/// <summary>
	/// PlayerPrefs keys; changing a value makes existing saved flags unreadable under the new key.
	/// </summary>
	public static readonly string PLAYER_PREF_GOOGLE_LOGINED = "googleLoggedIn";
	public static readonly string PLAYER_PREF_GOOGLE_LOGIN_FIRST_TIME = "googleLoggedInFirstTime";

	/// <summary>
	/// Builds the equipped prefix for an item type: "weapon" gives " a", "avatar" gives " c", and
	/// any other value (including null) falls through to " b". The comparison is case-sensitive, so
	/// "Weapon" also yields " b".
	/// </summary>
	public static string GET_PREFIX_EUIPPED_BY_ITEM(string type) {
		return type == "weapon" ? ITEM_PREFIX_EQUIPPED + 'a' :
			(type == "avatar" ? ITEM_PREFIX_EQUIPPED + 'c' : ITEM_PREFIX_EQUIPPED + 'b');
	}

	/// <summary>
	/// Maps card display names to short lowercase codes that do not always match the display
	/// spelling. Keys are case-sensitive, so a lookup must use the exact display text.
	/// </summary>
	public static readonly Dictionary<string, string> DICT_CARD_NAME_MAPPING = new Dictionary<string, string>() {
		{"Vinaphone", "vinaphone"},
		{"Mobiphone", "mobifone"},
		{"Viettel", "viettel"},
		{"FPT Gate", "fpt"},
		{"MegaCard", "mega"},
	};

	/// <summary>
	/// Keys are amounts written as plain digit strings, e.g. "50000" gives "Box of Gem". An int
	/// amount must be formatted without separators to match.
	/// </summary>
	public static readonly Dictionary<string, string> DICT_GEM_PACK_MAPPING = new Dictionary<string, string>() {
		{"10000", "Pack of Gem"},
		{"20000", "Bag of Gem"},
		{"50000", "Box of Gem"},
		{"100000", "Bundle of Gem"},
		{"200000", "Chest of Gem"},
		{"500000", "Treasure of Gem"},
	};

	/// <summary>
	/// Cost grows with the next level: required level 10 at level 2 costs 10 * 50 * 3 = 1500.
	/// </summary>
	public static int UPGRADE_ITEM_COST(int itemLevelReq, int itemLevel) {
		return itemLevelReq * 50 * (itemLevel + 1);
	}
	/// <summary>
	/// Required level 10 at 3 stars costs 3 * 10 * 50 = 1500; 0 stars costs nothing.
	/// </summary>
	public static int RANKUP_ITEM_COST(int itemLevelReq, int itemStar) {
		return itemStar * itemLevelReq * 50;
	}
	/// <summary>
	/// Required level 10 costs 10 * 500 = 5000.
	/// </summary>
	public static int EVOLVE_ITEM_COST(int itemLevelReq) {
		return itemLevelReq * 500;
	}
	/// <summary>
	/// The product is an int, then it is halved as a float, plus one, and truncated. Required level
	/// 10 at 2 stars gives 30 / 2 + 1 = 16. Required level 5 at 2 stars gives 7.5 + 1 = 8.5, which
	/// truncates to 8.
	/// </summary>
	public static int RANKUP_SOUL_STONE_AMOUNT(int itemLevelReq, int itemStar) {
		return (int)(itemLevelReq * (itemStar + 1) / 2.0f + 1f);
	}
	/// <summary>
	/// Shows a yes/no alert with the localized "Not enough money" text. The callback runs only when
	/// the player accepts, and `state` tells the Payment scene which view to open.
	/// </summary>
	public static void NOT_ENOUGH_MONEY_TO_PAYMENT(string state = "payment") {
		Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CALLBACK,
			Localization.Get("Not enough money"),
			() => {
				// Set before either branch so the Payment scene, whether refreshed or freshly
				// loaded, reads the requested state.
				Global.PaymentState = state;

				// Already on Payment: only redisplay items instead of reloading the scene.
				if (Application.loadedLevelName == "Payment") MonoSingleton<PaymentScene>.Instance.DisplayItems();
				else {
					// Records the current scene so the back button can return to it. The Payment
					// scene is then reached through the Loading scene, with Global.nextScene
					// naming the destination.
					PersonalBackButton.PrevScene.Add(Application.loadedLevelName);
					Global.nextScene = "Payment";
					Global.DestroyLoadingImmediate = false;
					Application.LoadLevelAsync("Loading");
				}
			});
	}
}
