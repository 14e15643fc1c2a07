/*
 * Builds the Map scene and the prefabs its panels use. RegisterMap binds the scene name and four
 * prefab paths to builder methods. The scene and panel builders then fetch those prefabs back
 * through Prefab, so the paths must be registered before Map, LoginGiftPanel or QuestPanelPrefab
 * runs. The login gift button and MapScene get the same panel prefab and the same UI camera object
 * as parent, and the quest panel holds the quest row prefab.
 */
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The Map: MapScene, the arena and free-box badges, the login gift button and panel, the quest
    /// button and panel (rows, tabs, the claim pop-up).
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Builders are stored under string keys, and Map and the panel builders read these exact
        /// paths back, so a path changed here must also change in the matching Prefab call.
        /// </summary>
        public static void RegisterMap()
        {
            Engine.RegisterScene("Map", Map);
            Resources.Register("Prefabs/LoginGift", LoginGiftPanel);
            Resources.Register("Prefabs/LoginGiftItem", LoginGiftItem);
            Resources.Register("Prefabs/QuestPanel", QuestPanelPrefab);
            Resources.Register("Prefabs/QuestItem", QuestItemPrefab);
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when the path yields something other than
        /// a GameObject; a null result passes through as null.
        /// </summary>
        static GameObject Prefab(string path) { return (GameObject)Resources.Load(path); }

        /// <summary>
        /// Adds a child named "Label" with the given text under the new button, so callers get a
        /// captioned button in one call.
        /// </summary>
        static UIButton TextButton(GameObject parent, string name, MonoBehaviour target, string method, string text)
        {
            UIButton button = Button(parent, name, target, method);
            Label(button.gameObject, "Label", text);
            return button;
        }

        static void Map()
        {
            MapScene map = Go("Map").Add<MapScene>();
            GameObject ui = Go("Camera", Go("UI Root"));
            ui.Add<Camera>();
            // The gift button below receives this same prefab and the same parent object as
            // MapScene.
            map.m_LoginGiftPanel = Prefab("Prefabs/LoginGift");
            map.m_LoginGiftParent = ui;

            LoginGiftBtn gift = Clickable<LoginGiftBtn>(ui, "btn-login-gift");
            Label(gift.gameObject, "Label", "Login gift");
            gift.m_Exclamination = Sprite(gift.gameObject, "Exclamation", "Layout/exclamation").gameObject;
            gift.m_LoginGiftPanel = map.m_LoginGiftPanel;
            gift.m_LoginGiftParent = ui;

            QuestBtn quest = Clickable<QuestBtn>(ui, "btn-quest");
            Label(quest.gameObject, "Label", "Quests");
            quest.m_QuestPanel = Prefab("Prefabs/QuestPanel");
            quest.m_Parent = ui;

            // Each badge is paired with one notification key from Constants, and its mark starts
            // hidden (see Badge).
            Badge(ui, "Arena", Constants.NOTIFICATION_HAS_ARENA_NOTI);
            Badge(ui, "Shop", Constants.NOTIFICATION_HAS_FREE_BOX);
        }

        static void Badge(GameObject parent, string name, string notification)
        {
            NotificationBadge badge = Go(name, parent).Add<NotificationBadge>();
            badge.m_Notification = notification;
            badge.m_Mark = Sprite(badge.gameObject, "Badge", "Layout/badge").gameObject;
            // The mark starts inactive, so anything that wants it shown must activate m_Mark.
            badge.m_Mark.SetActive(false);
        }

        static GameObject LoginGiftPanel()
        {
            LoginGift gift = Go("LoginGift").Add<LoginGift>();
            GameObject go = gift.gameObject;
            go.Add<TweenAlpha>().duration = 0.3f;
            Sprite(go, "bg-blur", "Layout/bg-blur").gameObject.Add<UIStretch>();
            gift.m_Grid = Go("Grid", go);
            gift.m_Grid.Add<UIGrid>();
            gift.m_LoginGiftItem = Prefab("Prefabs/LoginGiftItem");
            // Handlers are named by string, so renaming LoginGift.ClaimReward or OnClose breaks
            // the wiring without a compile error.
            TextButton(go, "btn-claim", gift, "ClaimReward", "Claim");
            TextButton(go, "btn-close", gift, "OnClose", "Close");
            return go;
        }

        static GameObject LoginGiftItem()
        {
            LoginGiftItem item = Go("LoginGiftItem").Add<LoginGiftItem>();
            item.m_Icon = Sprite(item.gameObject, "Icon");
            item.m_Amount = Label(item.gameObject, "Amount");
            item.m_Day = Label(item.gameObject, "Day");
            item.m_Mask = Sprite(item.gameObject, "Mask", "Layout/mask").gameObject;
            item.m_Grow = Sprite(item.gameObject, "Glow", "Layout/glow").gameObject;
            // Mask and glow start hidden on every item built from this prefab.
            item.m_Mask.SetActive(false);
            item.m_Grow.SetActive(false);
            return item.gameObject;
        }

        static GameObject QuestPanelPrefab()
        {
            QuestPanel panel = Go("QuestPanel").Add<QuestPanel>();
            GameObject go = panel.gameObject;
            go.Add<TweenAlpha>().duration = 0.3f;
            // The row parent is the Table nested inside the Scroll View, not the panel itself, and
            // UITable is added to that same Table object.
            panel.m_Parent = Go("Table", Go("Scroll View", go).Add<UIScrollView>().gameObject);
            panel.m_Parent.Add<UITable>();
            panel.m_Prefab = Prefab("Prefabs/QuestItem");
            TextButton(go, "tab-quest", panel, "OnQuestClicked", "Quests");
            TextButton(go, "tab-daily", panel, "OnDailyQuestClicked", "Daily");
            TextButton(go, "btn-close", panel, "OnCloseBtnClicked", "Close");
            // The claim pop-up is a clickable QuestClaimReward inside the panel, with its own icon
            // and amount, stored as m_ClaimObject.
            QuestClaimReward reward = Clickable<QuestClaimReward>(go, "QuestClaimReward");
            reward.m_Icon = Sprite(reward.gameObject, "Icon");
            reward.m_Amount = Label(reward.gameObject, "Amount");
            panel.m_ClaimObject = reward;
            return go;
        }

        static GameObject QuestItemPrefab()
        {
            QuestItem item = Go("QuestItem").Add<QuestItem>();
            GameObject go = item.gameObject;
            item.m_lbName = Label(go, "Name");
            item.m_lbRequire = Label(go, "Require");
            item.m_lbProgress = Label(go, "Progress");
            item.m_lbRewardAmount = Label(go, "Reward");
            item.m_RewardIcon = Sprite(go, "RewardIcon");
            // The claim button calls Claim, named by string, on this row's own QuestItem.
            item.m_btnClaim = TextButton(go, "btn-claim", item, "Claim", "Claim");
            return go;
        }
    }
}
