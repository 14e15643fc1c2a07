/*
 * Defines an owned item, whose stat value scales with star rating and with an enchant bonus drawn
 * from its level, and a MiscItem record for shop and chest goods. The Item copy constructor builds
 * a new Passive list, so adding or removing effects on the copy leaves the source's list
 * unchanged.
 */
using System.Collections.Generic;
public class Item
{
    public ItemType data;
    public string ID;
    public List<ItemEffect> Passive = new List<ItemEffect>();
    public int Star;
    public int shopPrice;
    public int EXP;
    public string shopCurrency;
    public bool IsEquipped;
    public bool isNewItem;
    public bool isNoReqLevel;

    public Item()
    {
    }

    public Item(string pID, ItemType pData)
    {
        data = pData;
        ID = pID;
    }

    public Item(Item source)
    {
        data = source.data;
        ID = source.ID;
        Star = source.Star;
        EXP = source.EXP;
        IsEquipped = source.IsEquipped;
        isNewItem = source.isNewItem;
        shopPrice = source.shopPrice;
        shopCurrency = source.shopCurrency;
        isNoReqLevel = source.isNoReqLevel;
        Passive = source.Passive.GetRange(0, source.Passive.Count);
    }

    public int Level
    {
        // Every 100 EXP is one level, truncated: 250 EXP gives level 2.
        get { return EXP / 100; }
    }

    public float GetItemValue()
    {
        int enchant = 0;
        // Enchant sums i + 4 over levels 1..Level, e.g. level 3 gives 5 + 6 + 7 = 18, a +18%
        // bonus; level 0 gives none.
        for (int i = 1; i <= Level; i++)
            enchant += (i + 4);
        
        float baseValue;
        // Weapons use Damage, amulets Health, and every other type Defense.
        if (data.Type == "weapon") baseValue = data.Damage;            
        else if (data.Type == "amulet") baseValue = data.Health;        
        else baseValue = data.Defense;

        // Example: Damage 100, Star 3, level 3 gives 100 × 1.2 × 1.18 = 141.6. With Star 0 or less
        // the base is returned and enchant is ignored.
        if (Star > 0)
            return baseValue * (1.0f + (Star - 1) * 0.1f) * (1.0f + enchant * 0.01f);
        
        return baseValue;
    }

    /// <summary>
    /// Same formula as GetItemValue, but the enchant sum runs to the given forge level instead of
    /// the EXP-based Level.
    /// </summary>
    public float GetItemValueByForge(int forge)
    {
        int enchant = 0;
        for (int i = 1; i <= forge; i++)
            enchant += (i + 4);

        float baseValue;
        if (data.Type == "weapon") baseValue = data.Damage;
        else if (data.Type == "amulet") baseValue = data.Health;
        else baseValue = data.Defense;

        if (Star > 0)
            return baseValue * (1.0f + (Star - 1) * 0.1f) * (1.0f + enchant * 0.01f);

        return baseValue;
    }
}

public class MiscItem
{
    //Display
    public string ID;
    public string Name;
    public string SpriteName;
    public string Currency;
    public string SellCurrency;
    public int Price;
    public int PriceX10;
    public int SellPrice;
    public float Value;
    public string Description;
    public string MiscType;

    public string SpecialDes = string.Empty;

    //For Chest
    public List<string> ItemTypes;

    public GoodsData Goods;
    
    //For Free Item
    public int TotalFree;
    public int OpenedFree;
    public int FreeIn;

    public MiscItem()
    {
    }

    /// <summary>
    /// Copies only the display and price fields; ItemTypes, Goods, the free counters and SpecialDes
    /// keep their defaults.
    /// </summary>
    public MiscItem(MiscItem source)
    {
        ID = source.ID;
        Name = source.Name;
        SpriteName = source.SpriteName;
        Currency = source.Currency;
        SellCurrency = source.SellCurrency;
        Price = source.Price;
        PriceX10 = source.PriceX10;
        SellPrice = source.SellPrice;
        Value = source.Value;
        Description = source.Description;
        MiscType = source.MiscType;
    }
}
