/*
 * Holds the signed-in player's currencies, flags and character roster in one lazily created shared
 * instance. PopulateCharacterList rebuilds the roster from a server JSON list. For each character
 * it derives current stamina from the refill time and level, and hands the skill, item, material
 * and soul stone sections to that character's sub-models. CurrentCharacterIndex selects the entry
 * that CurrentCharacter reads and writes, so it must be in range of AllCharactersInfo before that
 * property is used. SaveEXP folds pending experience into that entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Account 
{   
    /// <summary>
    /// Backing field of Instance, created on first access and then reused.
    /// </summary>
    static Account instanceAccount;
    public string ID;

    public int Gold;
    public int Gem;
    public int Honor;

    public string AuthenticationToken;

    public string email;

    public bool canReceiveLoginGift;
    public int loginGiftDay = 1;

    public bool isGuest;

    int m_currentCharacterIndex;
    public List<CharacterStruct> AllCharactersInfo = new List<CharacterStruct>();

    public bool rated;

    /// <summary>
    /// Experience earned but not yet committed. The current character's level lookups add it, and
    /// SaveEXP moves it into the current character.
    /// </summary>
    public float tmpEXP;

    /// <summary>
    /// Offset in seconds added to DateTime.UtcNow when PopulateCharacterList measures time left
    /// until stamina is full; it holds NaN until assigned.
    /// </summary>
    public static double TimeDiff = double.NaN;

    public int CurrentCharacterIndex
    {
        get 
        {
            return m_currentCharacterIndex;
        }
        set
        {
            m_currentCharacterIndex = value;
        }
    }

    public static Account Instance
    {
        get
        {
            if (instanceAccount == null)
            {
                instanceAccount = new Account();
            }
            return instanceAccount;
        }

    }

    public void PopulateCharacterList(JSONObject characterListJSON)
    {
        // Clearing first makes each call replace the roster rather than append to it; an empty
        // JSON list leaves the roster empty.
        AllCharactersInfo.Clear();

        foreach (JSONObject obj in characterListJSON.list)
        {
            CharacterStruct cs = new CharacterStruct();
            cs.CharacterID = obj["id"].str;
            cs.Name = obj["name"].str;
            cs.EXP = obj["exp"].f;
            // The English class name is upper-cased and must then match a CharacterClassType
            // member name exactly, or Enum.Parse throws.
            cs.ClassType = (CharacterClassType)Enum.Parse(typeof(CharacterClassType), obj["class_type"]["en"].str.ToUpperInvariant());

            // The refill moment arrives as separate date and time fields and is built as UTC;
            // out-of-range fields make the DateTime constructor throw.
            cs.RefillTime = new DateTime((int)obj["energy_will_be_full_at"]["year"].f, (int)obj["energy_will_be_full_at"]["month"].f, (int)obj["energy_will_be_full_at"]["day"].f, (int)obj["energy_will_be_full_at"]["hour"].f, (int)obj["energy_will_be_full_at"]["min"].f, (int)obj["energy_will_be_full_at"]["sec"].f, DateTimeKind.Utc);
            cs.BonusStamina = (int)obj["bonus_energy"].f;

            // Positive means seconds still to wait until stamina is full; zero or negative means
            // it is already full, so nothing is subtracted below.
            double timeDiff = (cs.RefillTime - DateTime.UtcNow.AddSeconds(TimeDiff)).TotalSeconds;
            // RefillTime and EXP must be set first. Stamina is the cap minus the points still
            // refilling. For example, with the 600 s interval and 650 s left, 650/600 = 1, plus
            // 1, leaves it 2 short of the cap.
            cs.Stamina = Constants.ENERGY_BASE + ModelCharacter.CalculateLevelFromEXP(cs.EXP) * 2 
                - (timeDiff > 0 ? (int)(timeDiff / Constants.ENERGY_INTERVAL) + 1 : 0);
			
            cs.AvailableBuyStamina = (int)obj["energy_turn_available"].f;

            cs.Rank = (int)obj["rank"].f;
            cs.ArenaGamePlayed = (int)obj["rank_game_played"].f;
            cs.ArenaGameAvailable = (int)obj["rank_game_available"].f;
            cs.ItemSlotCap = (int)obj["item_slots"].f;

            // Each character owns its own sub-model objects, and each is filled from its matching
            // JSON section.
            cs.Skills.PopulateCharacterSkills(obj["skills"]);
            cs.Items.PopulateCharacterItems(obj["items"]);
            cs.Items.PopulateCharacterAvatars(obj["avatars"]);
            cs.Misc.PopulateMaterialData(obj["materials"]);
            cs.Misc.PopulateCharacterSoulStone(obj["soul_stones"]);

            cs.CharacterSceneModes = obj["character_scene_modes"];

            AllCharactersInfo.Add(cs);
        }
    }

    /// <summary>
    /// Indexes the roster directly, so an index outside AllCharactersInfo throws
    /// ArgumentOutOfRangeException on both get and set.
    /// </summary>
    public CharacterStruct CurrentCharacter
    {
        get 
        {
            return AllCharactersInfo[m_currentCharacterIndex];
        }
        set
        {
            AllCharactersInfo[m_currentCharacterIndex] = value;   
        }
    }

    public void SaveEXP()
    {
        // CharacterStruct is a class, so cs is the stored object itself and the addition already
        // changes the list entry.
        var cs = CurrentCharacter;
        cs.EXP += tmpEXP;
        CurrentCharacter = cs;
        // Reset after committing, because ModelCharacter's level lookup adds tmpEXP to the stored
        // EXP and would otherwise count it twice.
        tmpEXP = 0f;
    }
}
