using UnityEngine;

/// <summary>
/// One bag slot: an owned item, a material or soul stone (with how many are owned) or an avatar.
/// It is a toggle of group GROUP_ITEM_SLOT, so one slot at a time is selected; selecting it tells
/// BagSys, which enables the bag buttons that fit it.
/// </summary>
public class ItemSlotView : MonoBehaviour
{
    public Item itemData;
    public MiscItem miscItemData;
    public AvatarItem avatarData;

    public UISprite m_Bg;
    public UISprite m_Icon;
    public UILabel m_LbAmount;
    public GameObject m_Equipped;

    void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        toggle.group = Constants.GROUP_ITEM_SLOT;
        EventDelegate.Add(toggle.onChange, () => { if (UIToggle.current.value) MonoSingleton<BagSys>.Instance.SelectSlot(this); });
    }

    /// <summary>
    /// The item's, avatar's or material type's id (soul stones share one slot).
    /// </summary>
    public string ID
    {
        get { return itemData != null ? itemData.ID : avatarData != null ? avatarData.ID : miscItemData.ID; }
    }

    /// <summary>
    /// Shows an Item, a MiscItem with its amount, or an AvatarItem, with the art names the loot
    /// box uses (BoxGoodView): trash items take the common background.
    /// </summary>
    public void Show(object data, int amount)
    {
        itemData = data as Item;
        miscItemData = data as MiscItem;
        avatarData = data as AvatarItem;
        m_LbAmount.text = amount > 0 ? "x" + amount : string.Empty;
        m_Equipped.SetActive(itemData != null ? itemData.IsEquipped : avatarData != null && avatarData.IsEquipped);
        m_Bg.spriteName = "Layout/bg-item-slot-uncommon";
        if (itemData != null)
        {
            m_Icon.spriteName = "Equip/" + itemData.data.Type + "/" + itemData.data.Name.ConvertName();
            string rarity = itemData.Star.ConvertStarToRarityNoColor().ConvertName();
            m_Bg.spriteName = "Layout/bg-item-slot-" + (rarity == "trash" ? "common" : rarity);
        }
        else if (avatarData != null)
        {
            m_Icon.spriteName = "Equip/avatar/" + avatarData.CharClass.ToString().ConvertName() + "/" + avatarData.SpriteName;
            m_Bg.spriteName = "Layout/bg-item-slot-legend";
        }
        else
        {
            m_Icon.spriteName = miscItemData.MiscType == "material" ? "Consume/Material/" + miscItemData.SpriteName.ConvertName() : "Consume/soulstone";
        }
    }
}
