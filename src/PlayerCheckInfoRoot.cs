/*
 * Fills the info view from ModelOpponent.Instance.Opponent as it stands when Enable runs, then
 * shows the view only after every label is set.
 */
using UnityEngine;

/// <summary>
/// The info view of another player's character (ModelOpponent): name, level, class and the
/// equipped items and avatar. Its close button hides m_View.
/// </summary>
public class PlayerCheckInfoRoot : MonoSingleton<PlayerCheckInfoRoot>
{
    public GameObject m_View;
    public UILabel m_lbName;
    public UILabel m_lbLevel;
    public UILabel m_lbClass;
    public UISprite m_ClassIcon;
    public UILabel m_lbItems;

    public void Enable()
    {
        CharacterStruct opponent = ModelOpponent.Instance.Opponent;
        ModelItem items = opponent.Items;
        m_lbName.text = opponent.Name;
        m_lbLevel.text = "Lv." + opponent.Character.CurrentConfig.Level;
        m_lbClass.text = Localization.Get(opponent.ClassType.ToString().ToLower());
        m_ClassIcon.spriteName = "Layout/icon-" + opponent.ClassType.ToString().ConvertName();
        string text = string.Empty;
        // Equipment is listed one line per slot in a fixed order: weapon, armor, amulet, helmet,
        // shoes. Empty slots are skipped, and the avatar name, if any, comes last.
        foreach (Item item in new Item[] { items.CharacterWeaponEquipped, items.CharacterArmorEquipped, items.CharacterAmuletEquipped, items.CharacterHelmetEquipped, items.CharacterShoesEquipped })
        {
            if (item != null)
            {
                text += item.data.Name.DisplayNameWithRarity(item.Star) + "\n";
            }
        }
        if (items.CharacterAvatarEquipped != null)
        {
            text += items.CharacterAvatarEquipped.Name;
        }
        // Removes the trailing newline left when no avatar follows the last item.
        m_lbItems.text = text.TrimEnd('\n');
        m_View.SetActive(true);
    }
}
