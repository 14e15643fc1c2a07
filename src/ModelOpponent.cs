/// <summary>
/// Keeps one lazily created shared opponent and fills its CharacterStruct from JSON, setting name,
/// EXP and class before reloading character data at the level derived from EXP, then loading items,
/// avatars and skills.
/// </summary>
public class ModelOpponent
{
    public CharacterStruct Opponent = new CharacterStruct();

    public ModelOpponent()
    {

    }

    static ModelOpponent _instance = null;
    public static ModelOpponent Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ModelOpponent();
            }
            return _instance;
        }
    }

    public void PopulateOpponent(JSONObject opponentJSON)
    {
        Opponent.Name = opponentJSON["name"].str;
        Opponent.EXP = (int)opponentJSON["exp"].f;
        // The English class name is upper-cased before parsing, so a lower-case name still matches
        // an upper-case enum member; a name with no match makes Enum.Parse throw.
        Opponent.ClassType = (CharacterClassType)System.Enum.Parse(typeof(CharacterClassType), opponentJSON["class_type"]["en"].str.ToUpperInvariant());
        Opponent.Character.ReloadCurrentData(Opponent.ClassType, ModelCharacter.CalculateLevelFromEXP(Opponent.EXP));
        Opponent.Items.PopulateCharacterItems(opponentJSON["items"]);
        Opponent.Items.PopulateCharacterAvatars(opponentJSON["avatars"]);
        Opponent.Skills.PopulateCharacterSkills(opponentJSON["skills"]);
    }
}
