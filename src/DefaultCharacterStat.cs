/*
 * Fills the stat and description labels of the character creation screen for the selected class.
 * It refreshes once in Start and again on each NOTIFICATION_UPDATE_CREATE_CHARACTER_STAT
 * broadcast.
 */
using UnityEngine;

public class DefaultCharacterStat : MonoBehaviour {

    public UILabel m_StatLabel;
    public UILabel m_DescriptionLabel;

    void Start () {
        Messenger.AddListener(Constants.NOTIFICATION_UPDATE_CREATE_CHARACTER_STAT, UpdateCharacterStat);

        UpdateCharacterStat();
    }

    void UpdateCharacterStat()
    {
		JSONObject obj = ModelCharacter.AllCharacterConfigs[CreateCharacterLogic.CurrentCharacterType.ToString().ToLower()];
        // Stats are read only from the first "info" entry, one per line. The rate fields are
        // multiplied by 100 and printed with up to seven significant digits plus "%", so a
        // critical_rate of 0.15 shows as "15%".
        string _statStr = obj["info"][0]["hp"].f+"\n"+ obj["info"][0]["mana"].f+"\n"+ obj["info"][0]["attack_damage"].f+"\n"+
                obj["info"][0]["defend"].f+"\n"+ (obj["info"][0]["critical_rate"].f*100).ToString("G7")+"%\n"+
                (obj["info"][0]["critical_mult"].f*100).ToString("G7")+"%\n"+ (obj["info"][0]["dodge"].f*100).ToString("G7")+"%\n"+
                (obj["info"][0]["break"].f*100).ToString("G7")+"%\n"+ (obj["info"][0]["unbreak"].f*100).ToString("G7")+"%";

        m_StatLabel.text = _statStr;
        // The localized "lang" string is used as the key that picks the description's language.
        m_DescriptionLabel.text = obj["description"][Localization.Get("lang")].str;
    }
}
