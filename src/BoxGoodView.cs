/*
 * Fills one reward slot from a JSON description of a good. It picks the icon and background
 * sprites from the "type" field. For equipment it also shows an arrow and a colored number that
 * compare the reward's scaled stat with the current character's equipped item of the same kind.
 * Currency, material, soul stone and avatar goods hide the arrow and clear the change label, and
 * only "item" goods read the character's equipment. A "type" that matches no case leaves all four
 * widgets as they were.
 */
using UnityEngine;

public class BoxGoodView : MonoBehaviour {
    public UISprite m_Bg;
    public UISprite m_Icon;

    public UISprite m_Arrow;
    public UILabel m_LbChange;

    public void SetGood( JSONObject goodJSON ) {
        // { "item_type": "material", "star": 3, "product_id": 9, "name": "burning_crystal", "type": "material", "display_amount": "x5", "index": 8, "amount": 5 }
        // { "item_type": "weapon", "star": 1, "class_type": "assassin", "main_indicator": 140, "name": "Excaliber 2", "type": "item", "display_amount": "x1", "index": 0, "amount": 1 }
        // { "type": "gold", "display_amount": "x5170", "amount": 5170, "index": 3 }
        // { "item_type": "avatar", "defense": 85, "class_type": "knight", "attack": 88, "skin": "green", "power": 97, "speed": 87, "star": 4, "health": 91, "name": "knight", "type": "avatar", "display_amount": "x1", "index": 30, "amount": 1 }
        switch( goodJSON["type"].str ) {
        case "gold":
        case "gem":
        case "honor":
            // The sprite name is built from the type string itself, so "gold" becomes
            // "Consume/goldpack" and "honor" becomes "Consume/honorpack".
            m_Icon.spriteName = "Consume/" + goodJSON["type"].str + "pack";
            m_Bg.spriteName = "Layout/bg-item-slot-uncommon";
            m_Arrow.gameObject.SetActive( false );
            m_LbChange.text = string.Empty;
            break;
        case "material":
            m_Icon.spriteName = "Consume/Material/" + goodJSON["name"].str.ConvertName();
            m_Bg.spriteName = "Layout/bg-item-slot-uncommon";
            m_Arrow.gameObject.SetActive( false );
            m_LbChange.text = string.Empty;
            break;
        case "soul_stone":
            m_Icon.spriteName = "Consume/soulstone";
            m_Bg.spriteName = "Layout/bg-item-slot-uncommon";
            m_Arrow.gameObject.SetActive( false );
            m_LbChange.text = string.Empty;
            break;
        case "item":
            string pType = goodJSON["item_type"].str;
            m_Icon.spriteName = "Equip/" + pType + "/" + goodJSON["name"].str.ConvertName();
            // The star count is read as a float and truncated to an int. It drives both the rarity
            // background and the stat scaling below.
            int star = (int)goodJSON["star"].f;

            string rarityStr = star.ConvertStarToRarityNoColor().ConvertName();
            // A "trash" rarity has no slot background of its own, so it reuses the common one.
            if( rarityStr == "trash" ) rarityStr = "common";
            m_Bg.spriteName = "Layout/bg-item-slot-" + rarityStr;

            // Each star above one adds 10% to the main stat. For example, a 3-star item with
            // main_indicator 140 gives 140 * (1 + 2 * 0.1) = 168.
            float rewardValue = goodJSON["main_indicator"].f * (1 + (star-1)*0.1f ) ;
            float equippedValue = 0f;
            // Item types other than these five, and an empty amulet, helmet or shoes slot, compare
            // against 0.
            switch( pType ) {
            case "weapon":
                // The equipped item's value becomes the baseline for the arrow and the difference
                // label below.
                equippedValue = Account.Instance.CurrentCharacter.Items.CharacterWeaponEquipped.GetItemValue();
                break;
            case "armor":
                equippedValue = Account.Instance.CurrentCharacter.Items.CharacterArmorEquipped.GetItemValue();
                break;
            case "amulet":
                equippedValue = Account.Instance.CurrentCharacter.Items.CharacterAmuletEquipped?.GetItemValue() ?? 0f;
                break;
            case "helmet":
                equippedValue = Account.Instance.CurrentCharacter.Items.CharacterHelmetEquipped?.GetItemValue() ?? 0f;
                break;
            case "shoes":
                equippedValue = Account.Instance.CurrentCharacter.Items.CharacterShoesEquipped?.GetItemValue() ?? 0f;
                break;
            }
            
            m_Arrow.gameObject.SetActive( true );
            // Equal values count as not better, so the arrow flips down and turns red. Only a
            // strictly higher reward value points up in cyan.
            m_Arrow.flip = rewardValue > equippedValue ? UISprite.Flip.Nothing : UISprite.Flip.Vertically;
            m_Arrow.color = rewardValue > equippedValue ? Color.cyan : Color.red;
            // The label uses NGUI color tags closed by "[-]". The difference is truncated toward
            // zero, so 168 against 150.5 shows 17, and a loss of 0.7 shows a red 0.
            m_LbChange.text = ( rewardValue > equippedValue ? "[01f0ff]" : "[ff0000]" ) + (int)(rewardValue - equippedValue) + "[-]";
            break;
        case "avatar":
            // The avatar icon path uses the current character's class, not the class_type field
            // from the JSON.
            m_Icon.spriteName = "Equip/avatar/" + Account.Instance.CurrentCharacter.ClassType.ToString().ConvertName() + "/" + goodJSON["name"].str.ConvertName();
            m_Bg.spriteName = "Layout/bg-item-slot-legend";
            m_Arrow.gameObject.SetActive( false );
            m_LbChange.text = string.Empty;
            break;
        
        }
    }
}
