/*
 * Holds one avatar's display, sale, class and flag fields plus its passive effects.
 */
using System.Collections.Generic;

public class AvatarItem
{
    public string ID;
    public string Name;
    public string SpriteName;
    public bool IsEquipped;
    public bool IsDefaultAvatar;    
    public CharacterClassType CharClass;
    public int SellPrice;
    public string SellCurrency;
    public bool IsNew;
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public List<AvatarEffect> Passive = new List<AvatarEffect>();
}
