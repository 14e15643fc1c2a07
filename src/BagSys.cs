using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Personal scene's bag: one slot per item, material type, soul stones and avatar of the
/// current character, the slots used out of ItemSlotCap, the gold, and the selected slot's info.
/// Equip, sell and buying a slot go to the server, whose answer (the character and the gold)
/// updates the account and redraws the bag. Loading goes away once the first answer is in.
/// </summary>
public class BagSys : MonoSingleton<BagSys>
{
    public GameObject m_SlotPrefab;
    public UIGrid m_Grid;
    public UILabel m_LbSlots;
    public UILabel m_LbGold;
    public UILabel m_LbInfo;

    int m_SlotCount;

    void Start()
    {
        Request("bag", null, null, null);
    }

    /// <summary>
    /// The selected slot's view, or null.
    /// </summary>
    static ItemSlotView Selected
    {
        get
        {
            UIToggle toggle = UIToggle.GetActiveToggle(Constants.GROUP_ITEM_SLOT);
            return toggle == null ? null : toggle.GetComponent<ItemSlotView>();
        }
    }

    /// <summary>
    /// Enables the buttons that fit the slot: equip for an item or avatar not worn, sell for all
    /// but what is worn, upgrade for items.
    /// </summary>
    public void SelectSlot(ItemSlotView view)
    {
        bool worn = view.itemData != null ? view.itemData.IsEquipped : view.avatarData != null && view.avatarData.IsEquipped;
        DisableButton("info", false);
        DisableButton("equip", worn || view.miscItemData != null);
        DisableButton("sell", worn);
        DisableButton("upgrade", view.itemData == null);
    }

    static void DisableButton(string name, bool disabled)
    {
        Messenger.Broadcast<bool, string>(Constants.NOTIFICATION_DISABLE_BAG_BUTTON, disabled, name);
    }

    /// <summary>
    /// The selected slot's name; an item's force, main stat, required level and description, an
    /// avatar's effects or a material's description; the gold it sells for.
    /// </summary>
    public void ViewItemInfo()
    {
        ItemSlotView view = Selected;
        if (view == null) return;
        Item item = view.itemData;
        string text = view.miscItemData != null ? view.miscItemData.Name.DisplayMiscName() + "\n" + view.miscItemData.Description : string.Empty;
        int price = view.miscItemData != null ? view.miscItemData.SellPrice : 0;
        if (item != null)
        {
            string stat = item.data.Type == "weapon" ? "Damage" : item.data.Type == "amulet" ? "Health" : "Defense";
            text = item.data.Name.DisplayNameWithRarity(item.Star) + " +" + item.Level + "\n" + Localization.Get(stat) + " " + (int)item.GetItemValue()
                + "\n" + string.Format(Localization.Get("Bag Level Required"), item.data.LevelRequired) + "\n" + item.data.Description;
            price = (int)(item.data.Price * Constants.SELL_ITEM_FACTOR);
        }
        else if (view.avatarData != null)
        {
            text = view.avatarData.Name.DisplayNameWithColor(6);
            foreach (AvatarEffect effect in view.avatarData.Passive) text += "\n" + effect.Name + " +" + effect.Value + "%";
            price = view.avatarData.SellPrice;
        }
        m_LbInfo.text = text + "\n" + string.Format(Localization.Get("Bag Sell Price"), price);
    }

    /// <summary>
    /// Wears the selected item or avatar in place of the one of its kind; it stays selected.
    /// </summary>
    public void EquipItem()
    {
        ItemSlotView view = Selected;
        if (view == null || view.miscItemData != null) return;
        Request("bag/equip", view.itemData != null ? "items" : "avatars", view.ID, view.ID);
    }

    /// <summary>
    /// Sells the selected slot's item or avatar, or one of its materials or soul stones.
    /// </summary>
    public void SellItem()
    {
        ItemSlotView view = Selected;
        if (view == null) return;
        ModelMiscItem misc = Account.Instance.CurrentCharacter.Misc;
        if (view.itemData != null) Request("bag/sell", "items", view.ID, null);
        else if (view.avatarData != null) Request("bag/sell", "avatars", view.ID, null);
        else if (view.miscItemData.MiscType == "material") Request("bag/sell", "materials", misc.CharacterMaterials[view.miscItemData][0], null);
        else Request("bag/sell", "soul_stones", misc.CharacterSoulStone[0], null);
    }

    /// <summary>
    /// One more slot for PRICE_BAG_BUY_ITEM_SLOT gold; short of it, offers the payment screen.
    /// </summary>
    public void BuyItemSlot()
    {
        if (Account.Instance.Gold < Constants.PRICE_BAG_BUY_ITEM_SLOT)
        {
            Constants.NOT_ENOUGH_MONEY_TO_PAYMENT();
            return;
        }
        ItemSlotView view = Selected;
        Request("bag/buy_slot", null, null, view == null ? null : view.ID);
    }

    /// <summary>
    /// Sends a bag request for the current character; its answer refills the character's goods,
    /// slot count and the gold, and the bag is drawn again with the slot of keepID selected.
    /// </summary>
    void Request(string path, string kind, string id, string keepID)
    {
        MonoSingleton<ServerHelper>.Instance.Post(path, (JSONObject requestJSON, string error) =>
        {
            if (ServerHelper.Failed(requestJSON, error, () => Request(path, kind, id, keepID)))
            {
                return;
            }
            Account.Instance.Gold = (int)requestJSON["gold"].f;
            JSONObject character = requestJSON["character"];
            CharacterStruct cs = Account.Instance.CurrentCharacter;
            cs.ItemSlotCap = (int)character["item_slots"].f;
            cs.Items.PopulateCharacterItems(character["items"]);
            cs.Items.PopulateCharacterAvatars(character["avatars"]);
            cs.Misc.PopulateMaterialData(character["materials"]);
            cs.Misc.PopulateCharacterSoulStone(character["soul_stones"]);
            Populate(keepID);
            Global.DestroyLoadingImmediate = true;
        }, null, "character_id", Account.Instance.CurrentCharacter.CharacterID, "kind", kind, "id", id);
    }

    /// <summary>
    /// Draws the slots again; with no slot selected, every button but buy-slot is disabled.
    /// </summary>
    void Populate(string keepID)
    {
        foreach (Transform old in m_Grid.transform)
        {
            old.gameObject.SetActive(false);
            Destroy(old.gameObject);
        }
        m_SlotCount = 0;
        bool kept = false;
        CharacterStruct cs = Account.Instance.CurrentCharacter;
        foreach (Item item in cs.Items.CharacterItems) kept |= AddSlot(item, 0, keepID);
        foreach (KeyValuePair<MiscItem, List<string>> material in cs.Misc.CharacterMaterials) kept |= AddSlot(material.Key, material.Value.Count, keepID);
        if (cs.Misc.CharacterSoulStone.Count > 0) kept |= AddSlot(ModelMiscItem.SoulStone, cs.Misc.CharacterSoulStone.Count, keepID);
        foreach (AvatarItem avatar in cs.Items.CharacterAvatar) kept |= AddSlot(avatar, 0, keepID);
        m_Grid.repositionNow = true;
        m_LbSlots.text = m_SlotCount + "/" + cs.ItemSlotCap;
        m_LbGold.text = Account.Instance.Gold.ToString();
        if (!kept)
        {
            m_LbInfo.text = string.Empty;
            Messenger.Broadcast(Constants.NOTIFICATION_DISABLE_ALL_BAG_BUTTON);
        }
    }

    bool AddSlot(object data, int amount, string keepID)
    {
        GameObject slot = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
        slot.name = "Slot" + (m_SlotCount++).ToString("00");
        ItemSlotView view = slot.GetComponent<ItemSlotView>();
        view.Show(data, amount);
        if (keepID == null || view.ID != keepID) return false;
        slot.GetComponent<UIToggle>().value = true;
        return true;
    }
}
