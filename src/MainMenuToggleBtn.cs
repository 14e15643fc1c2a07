using UnityEngine;

/// <summary>
/// A character slot of the main menu (userData "btn1" to "btn3"): a slot holding a character makes
/// it the current one; an empty slot leads to character creation.
/// </summary>
public class MainMenuToggleBtn : MonoBehaviour
{
    public string userData;
    [HideInInspector] public bool hasCharater;

    void OnClick()
    {
        if (!hasCharater)
        {
            Application.LoadLevel("CreateCharacter");
            return;
        }
        // The same slot numbering as MainMenuDeleteBtn: anything but "btn2" or "btn3" is slot 0.
        Account.Instance.CurrentCharacterIndex = userData == "btn3" ? 2 : userData == "btn2" ? 1 : 0;
        Account.Instance.CurrentCharacter.Character.ReloadCurrentPlayerData();
        Messenger.Broadcast(Constants.NOTIFICATION_UPDATE_PLAYER_STAT_RESET);
    }
}
