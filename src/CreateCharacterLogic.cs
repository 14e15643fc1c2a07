using UnityEngine;

public class CreateCharacterLogic : MonoBehaviour {

    /// <summary>
    /// The selected class, shared across scripts. It starts at WARRIOR and SwitchCharacterBtn steps
    /// through it.
    /// </summary>
    public static CharacterClassType CurrentCharacterType = CharacterClassType.WARRIOR;
}
