/*
 * Handles the OK and Back buttons of the character creation screen, chosen by m_BtnName. OK checks
 * the typed name, then asks the server to create a character of the class in
 * CreateCharacterLogic.CurrentCharacterType. The reply is turned into a CharacterStruct, which is
 * added to the account and made current before the intro scene loads through the loading scene.
 * Back goes to the main menu if the account already has characters, and otherwise clears the login
 * data and returns to the login scene.
 */
using UnityEngine;
using System;

public class CreateCharacterConfirmBtn : MonoBehaviour
{
    public string m_BtnName;
    public UIInput m_CharacterName;

    void OnClick()
    {
        switch(m_BtnName)
        {
        case "ok":
            // The name must be 3 to 12 characters long, ends included. A name of 2 characters and
            // a name of 13 characters both get this same alert.
            if(m_CharacterName.value == null || m_CharacterName.value.Length < 3 || m_CharacterName.value.Length > 12 )
            {
                Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, Localization.Get("Username too short"));
            }
		//if character is taoist , dont call server and alert "comming soon!" instead.
			else if(CreateCharacterLogic.CurrentCharacterType !=CharacterClassType.TAOIST   )
            {
				// The config is looked up by the lower-cased enum name, so config keys must match
				// it, e.g. WARRIOR looks up "warrior".
				string character_class_id = ModelCharacter.AllCharacterConfigs[CreateCharacterLogic.CurrentCharacterType.ToString().ToLower()]["id"].str;

                // On a connection error the retry calls OnClick again. That checks the name and
                // class again and reads the input's value as it is when the retry runs.
                MonoSingleton<ServerHelper>.Instance.CreateNewCharacter(
                    m_CharacterName.value, character_class_id,
                    (requestJSON, error) =>
                    {
                        if (error != null)
                        {
                            Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK,
                                    Localization.Get("Connection to server failed"), () =>
                                    {
                                        OnClick();
                                    });
                            return;
                        }

                        if(requestJSON["status"].str != "success")
                        {
                            MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
                            Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJSON["errors"].str);
                        }
                        else
                        {
                            // Each numeric field comes from JSON as a float and is cast to int,
                            // which drops any fraction, so 3.0 becomes 3.
                            CharacterStruct newChar = new CharacterStruct();
                            newChar.Name = requestJSON["character"]["name"].str;
                            newChar.EXP = requestJSON["character"]["exp"].f;
                            newChar.CharacterID = requestJSON["character"]["id"].str;
                            // The English class name is upper-cased and parsed into the enum, so
                            // "warrior" becomes WARRIOR. Enum.Parse throws if no enum member
                            // matches the name.
                            newChar.ClassType = (CharacterClassType) Enum.Parse(typeof(CharacterClassType), requestJSON["character"]["class_type"]["en"].str.ToUpperInvariant());
                            newChar.Rank = (int)requestJSON["character"]["rank"].f;
                            newChar.ArenaGamePlayed = (int)requestJSON["character"]["rank_game_played"].f;
                            newChar.ArenaGameAvailable = (int)requestJSON["character"]["rank_game_available"].f;
                            newChar.ItemSlotCap = (int)requestJSON["character"]["item_slots"].f;
                            newChar.Skills.PopulateCharacterSkills(requestJSON["character"]["skills"]);
                            newChar.Items.PopulateCharacterItems(requestJSON["character"]["items"]);
                            newChar.Items.PopulateCharacterAvatars(requestJSON["character"]["avatars"]);
                            newChar.Misc.PopulateMaterialData(requestJSON["character"]["materials"]);
                            newChar.Misc.PopulateCharacterSoulStone(requestJSON["character"]["soul_stones"]);
                            newChar.CharacterSceneModes = requestJSON["character"]["character_scene_modes"];

                            // The new character is always appended at the end, so Count-1 selects
                            // it. With two existing characters, Count becomes 3 and the index
                            // becomes 2.
                            Account.Instance.AllCharactersInfo.Add(newChar);
                            Account.Instance.CurrentCharacterIndex = Account.Instance.AllCharactersInfo.Count-1;

                            // The loading scene loads first, and Global.nextScene tells it to go
                            // on to Intro.
                            Global.nextScene = "Intro";
                            Application.LoadLevelAsync("Loading");
                        }
                    });
            }
            else
            {
               Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, Localization.Get("Coming soon"));
            }
            break;
        case "back":
            if(Account.Instance.AllCharactersInfo.Count > 0)
            {
                Global.DestroyLoadingImmediate = false;
                Global.nextScene = "MainMenu";
                Application.LoadLevel("Loading");
            }
            else
            {
                // Both the email and the authentication token are set to empty before the login
                // scene loads.
                Account.Instance.email = Account.Instance.AuthenticationToken = string.Empty;
                Application.LoadLevel("Login");
            }
            break;
        }
    }
}
