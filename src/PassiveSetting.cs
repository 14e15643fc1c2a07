/*
 * Combines skill passives and equipped-item effects into final player stats. LoadPassive writes
 * each skill effect by name into a private _Skill field, LoadItemPassive adds item effects into
 * _Item fields, and CalculateValue sums matching pairs into the public totals.
 * LoadPlayerItemPassive runs the item side in the needed order: reset, load the six equipped
 * slots, calculate. LoadPassive does not recalculate, so a skill change reaches the totals only
 * when CalculateValue runs again.
 */
using System;
using System.Collections.Generic;

///Use to hold playerdata or player setup as passive
public class PassiveSetting
{
    /// <summary>
    /// These totals are overwritten by CalculateValue; ChaosDamage is set directly by LoadPassive
    /// and BreakRate directly by item effects, with no skill/item split.
    /// </summary>
    public float WeaponAtk;
    public float CritRate;
    public float DodgeRate;
    public float BreakImmunity;
    public float BreakRate;
    public float ChaosDamage;
    public float CritDamage;
    public float BuffAtk;    //1 Atk => Use like cout[i] * dam * buffAtk
    public float BuffDef;    //1 Def => Use like defend  * BuffDef * 0.8

    public float HP;
    public float MP;
    ///Skill
    private float WeaponAtk_Skill;
    /// <summary>
    /// Skill-side values are replaced, not summed, by LoadPassive and are untouched by
    /// ResetItemPassive.
    /// </summary>
    private float CritRate_Skill;
    private float DodgeRate_Skill;
    private float BreakImmunity_Skill;
    private float HP_Skill;
    private float MP_Skill;
    private float CritDamage_Skill;

    ///Item 
    public float LifeDrain_Item;
    /// <summary>
    /// Item-side values are summed over all equipped items and zeroed by ResetItemPassive; the
    /// drain values and Def_Item are read as they are and never pass through CalculateValue.
    /// </summary>
    public float ManaDrain_Item;
    public float Def_Item;
    private float WeaponAtk_Item;
    private float CritRate_Item;
    private float DodgeRate_Item;
    private float BreakImmunity_Item;
    private float CritDamage_Item;
    private float HP_Item;
    private float MP_Item;

    public void LoadPassive(List<PassiveData> passives){
        foreach (PassiveData p in passives)
        {
            // Effect names must match exactly in lower case; unknown names are ignored, and a
            // later entry for the same effect overwrites an earlier one.
            switch(p.Effect){
                case "weapon attack":
                    WeaponAtk_Skill = p.value;
                    break;
                case "critical chance":
                    CritRate_Skill = p.value;
                    break;
                case "dodge chance":
                    DodgeRate_Skill =p.value;
                    break;
                case "break immunity":
                    BreakImmunity_Skill = p.value;
                    break;
                case "hp":
                    HP_Skill = p.value;
                    break;
                case "mp":
                    MP_Skill = p.value;
                    break;
                case "chaos power" :
                    ChaosDamage = p.value;
                    break;
                case "critical damage":
                    CritDamage_Skill = p.value;
                    break;
            }
        }
        // Every call sets these two to 0 and 1 regardless of the list, dropping any buff values
        // set before.
        BuffAtk = 0f;
        BuffDef = 1.0f;
    }

    public void LoadPlayerItemPassive()
    {
        // Must come first because the loaders add with +=; calling this method twice without a
        // reset would double every item bonus.
        ResetItemPassive();

        LoadItemPassive(Account.Instance.CurrentCharacter.Items.CharacterWeaponEquipped);
        LoadItemPassive(Account.Instance.CurrentCharacter.Items.CharacterAmuletEquipped);
        LoadItemPassive(Account.Instance.CurrentCharacter.Items.CharacterArmorEquipped);
        LoadItemPassive(Account.Instance.CurrentCharacter.Items.CharacterHelmetEquipped);
        LoadItemPassive(Account.Instance.CurrentCharacter.Items.CharacterShoesEquipped);
        LoadItemPassive(Account.Instance.CurrentCharacter.Items.CharacterAvatarEquipped);

        CalculateValue();
    }
    
    ///Item
    public void LoadItemPassive(Item item)
    {
        // An empty slot (null) adds nothing.
        if (item != null)
        {
            foreach (var effect in item.Passive)
            {
                // This overload has no Def case, so a Def effect on a regular item is skipped;
                // only the AvatarItem overload adds to Def_Item.
                switch (effect.Type)
                {
                    case ItemEffectType.Weapon_Attack:
                        WeaponAtk_Item += effect.Value;
                        break;

                    case ItemEffectType.Critical_Damage:
                        CritDamage_Item += effect.Value;
                        break;

                    case ItemEffectType.Critical_Rate:
                        CritRate_Item += effect.Value;
                        break;

                    case ItemEffectType.Dodge_Rate:
                        DodgeRate_Item += effect.Value;
                        break;

                    case ItemEffectType.Break_Rate:
                        // BreakRate has no skill counterpart, so items add straight into the
                        // public total.
                        BreakRate += effect.Value;
                        break;

                    case ItemEffectType.Life_Drain:
                        LifeDrain_Item += effect.Value;
                        break;

                    case ItemEffectType.Mana_Drain:
                        ManaDrain_Item += effect.Value;
                        break;

                    case ItemEffectType.UnBreak_Rate:
                        BreakImmunity_Item += effect.Value;
                        break;

                    case ItemEffectType.Life:
                        HP_Item += effect.Value;
                        break;

                    case ItemEffectType.Mana:
                        MP_Item += effect.Value;
                        break;
                }
            }
        }
    }

    public void LoadItemPassive(AvatarItem avatarData)
    {
        if (avatarData != null) 
        {
            for (int i = 0; i < avatarData.Passive.Count; i++)
            {
                switch (avatarData.Passive[i].Type)
                {
                    case ItemEffectType.Weapon_Attack:
                        WeaponAtk_Item += avatarData.Passive[i].Value;
                        break;

                    case ItemEffectType.Critical_Damage:
                        CritDamage_Item += avatarData.Passive[i].Value;
                        break;

                    case ItemEffectType.Critical_Rate:
                        CritRate_Item += avatarData.Passive[i].Value;
                        break;

                    case ItemEffectType.Dodge_Rate:
                        DodgeRate_Item += avatarData.Passive[i].Value;
                        break;

                    case ItemEffectType.Break_Rate:
                        BreakRate += avatarData.Passive[i].Value;
                        break;

                    case ItemEffectType.Life_Drain:
                        LifeDrain_Item += avatarData.Passive[i].Value;
                        break;

                    case ItemEffectType.Mana_Drain:
                        ManaDrain_Item += avatarData.Passive[i].Value;
                        break;

                    case ItemEffectType.UnBreak_Rate:
                        BreakImmunity_Item += avatarData.Passive[i].Value;
                        break;

                    case ItemEffectType.Life:
                        HP_Item += avatarData.Passive[i].Value;
                        break;

                    case ItemEffectType.Mana:
                        MP_Item += avatarData.Passive[i].Value;
                        break;

                    case ItemEffectType.Def:
                        Def_Item += avatarData.Passive[i].Value;
                        break;
                }
            }
        }
    }

    public void ResetItemPassive()
    {
        // The chained assignment zeroes every item field plus BreakRate; skill fields and
        // ChaosDamage keep their values.
        WeaponAtk_Item = 
        CritRate_Item = 
        DodgeRate_Item = 
        BreakImmunity_Item = 
        BreakRate = 
        HP_Item =            
        LifeDrain_Item =            
        ManaDrain_Item =
        CritDamage_Item = 
        MP_Item =
        Def_Item = 0f;
    }

    public void CalculateValue()
    {
        // Example: CritRate_Skill 0.05 plus CritRate_Item 0.1 gives CritRate 0.15.
        WeaponAtk       = WeaponAtk_Skill + WeaponAtk_Item;
        CritRate        = CritRate_Skill + CritRate_Item;
        DodgeRate       = DodgeRate_Skill + DodgeRate_Item;
        BreakImmunity   = BreakImmunity_Skill + BreakImmunity_Item;
        CritDamage      = CritDamage_Skill + CritDamage_Item;
        HP              = HP_Skill + HP_Item;
        MP              = MP_Skill + MP_Item;
        // Only DodgeRate is rounded, to three decimals with Math.Round's default midpoint-to-even
        // rule: 0.12345 becomes 0.123.
        DodgeRate       = (float)Math.Round((double)DodgeRate, 3);
    }
}
