/*
 * Per-character record that Account.PopulateCharacterList fills with identity, experience, stamina
 * and arena counters, plus sub-models for skills, items and materials. It is a class, so
 * Account.CurrentCharacter hands out a shared reference rather than a copy.
 */
using System;

[Serializable]
public class CharacterStruct
{
    public string           CharacterID;
    public string           Name;
    public float            EXP;
    public CharacterClassType ClassType;
    /// <summary>
    /// Derived on load from RefillTime and level rather than read directly from JSON.
    /// </summary>
    public int              Stamina;
    public int              BonusStamina;
    public int              AvailableBuyStamina;
    public DateTime         RefillTime;
    public int              Rank;
    public int              ItemSlotCap;
    public int              AvailableFreeRefreshBossCave;
    public int              ArenaGamePlayed;
    public int              ArenaGameAvailable;
    public int              BossCaveGamePlayed;
    public int              BossCaveGameAvailable;
    public int              BP;

    public bool isFriendOrRequested;

    public ModelCharacter  Character = new ModelCharacter();
    public ModelSkill      Skills = new ModelSkill();
    public ModelItem       Items = new ModelItem();
    public ModelMiscItem   Misc = new ModelMiscItem();

    /// <summary>
    /// Starts empty and is replaced by the server's raw section on load.
    /// </summary>
    public JSONObject      CharacterSceneModes = new JSONObject();

    public CharacterStruct() { }
}
