using UnityEngine;

/// <summary>
/// The upgrade (force) panel of the bag: the chosen item, its force level and value now and after
/// the next level, and the gold that level costs (Constants.UPGRADE_ITEM_COST).
/// </summary>
public class ForcePanel : MonoSingleton<ForcePanel>
{
    public GameObject m_Panel;
    public UISprite m_Icon;
    public UILabel m_LbName;
    public UILabel m_LbLevel;
    public UILabel m_LbValue;
    public UILabel m_LbCost;

    /// <summary>
    /// Opens the panel on the item of the selected bag slot; materials, soul stones and avatars
    /// have no force, so they leave it as it is.
    /// </summary>
    public void SetItemForce(GameObject slot)
    {
        ItemSlotView view = slot.GetComponent<ItemSlotView>();
        Item item = view.itemData;
        if (item == null) return;
        m_Panel.SetActive(true);
        m_Icon.spriteName = view.m_Icon.spriteName;
        m_LbName.text = item.data.Name.DisplayNameWithRarity(item.Star);
        m_LbLevel.text = "+" + item.Level + " > +" + (item.Level + 1);
        m_LbValue.text = (int)item.GetItemValue() + " > " + (int)item.GetItemValueByForge(item.Level + 1);
        m_LbCost.text = Constants.UPGRADE_ITEM_COST(item.data.LevelRequired, item.Level).ToString();
    }
}
