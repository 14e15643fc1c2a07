/// <summary>
/// Holds one item's combat stats, price and currency, required level and character class; fields
/// start at zero or null.
/// </summary>
public class ItemType
{
    public string ID;
    public string Type;
    public int Damage;
    public int LevelRequired;
    public int Price;
    public int Health;
    public int Defense;
    public string Name;
    public float Range;
    public float Speed;
    public string CurrencyType;
    public string Description;
    public CharacterClassType CharacterClass;
    public int AmountEvolutionMaterial;
}
