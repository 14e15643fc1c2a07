/*
 * Steps the selected class forward or back with wrap-around. It updates the class name label and
 * broadcasts a stat refresh. It then shows only the avatar whose index equals the class's enum
 * value.
 */
using UnityEngine;

public class SwitchCharacterBtn : MonoBehaviour {
    public string m_btnName;
    public UILabel m_CharacterNameLabel;
    public GameObject[] m_CharacterAvatar;
    void OnClick()
    {
        switch(m_btnName)
        {
        case "next":
            // The wrap test compares the int value with the number of names. That assumes the enum
            // values run from 0 to n-1 with no gaps. With four classes, "next" on value 3 gives 4,
            // which is not a valid value, so the first value is chosen.
            int _charTypeInt = (int)CreateCharacterLogic.CurrentCharacterType+1;
            CreateCharacterLogic.CurrentCharacterType = (CharacterClassType)_charTypeInt;
            if(_charTypeInt >= System.Enum.GetNames(typeof(CharacterClassType)).Length)
            {
                CreateCharacterLogic.CurrentCharacterType = (CharacterClassType)System.Enum.GetValues(typeof(CharacterClassType)).GetValue(0);
            }
            break;
        case "prev":
            _charTypeInt = (int)CreateCharacterLogic.CurrentCharacterType-1;
            CreateCharacterLogic.CurrentCharacterType = (CharacterClassType)_charTypeInt;
            // "prev" on value 0 gives -1, so the last enum value is chosen.
            if(_charTypeInt < 0)
            {

                CreateCharacterLogic.CurrentCharacterType = (CharacterClassType)System.Enum.GetValues(typeof(CharacterClassType)).GetValue(System.Enum.GetNames(typeof(CharacterClassType)).Length-1);
            }
            break;
        }

        // Any other m_btnName leaves the class unchanged but still refreshes the label, the stats
        // and the avatars.
        m_CharacterNameLabel.text = Localization.Get(CreateCharacterLogic.CurrentCharacterType.ToString().ToLower());
        // DefaultCharacterStat listens for this broadcast and redraws the stats.
        Messenger.Broadcast(Constants.NOTIFICATION_UPDATE_CREATE_CHARACTER_STAT);

        for(int i = 0 ; i < m_CharacterAvatar.Length ; i++)
        {
            if(i == (int)CreateCharacterLogic.CurrentCharacterType)
            {
                m_CharacterAvatar[i].SetActive(true);
            }
            else
            {
                m_CharacterAvatar[i].SetActive(false);
            }
        }
    }
}
