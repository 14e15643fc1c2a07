/*
 * One class serves three buttons, chosen by m_btnName: "delete" opens the confirm form for the
 * selected character, "confirm" sends the deletion with the typed password, and "cancel" closes
 * the form. The selected id and index are static, so what the delete button stores is seen by the
 * confirm button's instance.
 */
using UnityEngine;

public class MainMenuDeleteBtn : MonoBehaviour {
	
	public string m_btnName;
	
	public GameObject m_DeleteForm;
	public UIInput m_InputPass;
	public UILabel m_LabelQuestion;
	
	public GameObject m_DeleteBtn;
	
	private static string selectedCharacterID = string.Empty;
	private static int selectedCharacterIndex = 0;
	
	void OnClick() {
		switch (this.m_btnName) {
		case "delete":
			DisplayDeleteCharacterForm();
			this.gameObject.SetActive(false);
			break;
		case "confirm":
			// An empty password is refused locally, and no request is sent.
			if (m_InputPass.value.Length == 0) {
				Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, Localization.Get("Pass is none"));
				return;
			}
			MonoSingleton<ServerHelper>.Instance.DeleteCharacter(selectedCharacterID, m_InputPass.value, delegate(JSONObject requestJson, string error) {
				if (error != null) {
					Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("Connection to server failed"), delegate {
						// The retry runs OnClick again, sending the current field values.
						OnClick();
					});
					return;
				}
				
				if (requestJson["status"].str != "success") {
					MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
					Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJson["errors"].str);
					return;
				}
				m_InputPass.value = string.Empty;
				// On success the entry is removed locally, the selection resets to the first
				// character, and MainMenu refreshes through the reload-name notification. Deleting
				// the last character leads to CreateCharacter.
				Account.Instance.AllCharactersInfo.RemoveAt(selectedCharacterIndex);
				Account.Instance.CurrentCharacterIndex = 0;
				Messenger.Broadcast(Constants.NOTIFICATION_RELOAD_CHARACTER_NAME);
				if (Account.Instance.AllCharactersInfo.Count > 0) {
					m_DeleteForm.SetActive(false);
					m_DeleteBtn.SetActive(true);
				} else {
					Application.LoadLevel("CreateCharacter");
				}
			});
			break;
		case "cancel":
			m_DeleteForm.SetActive(false);
			m_DeleteBtn.SetActive(true);
			break;
		}
	}
	
	void DisplayDeleteCharacterForm() {
		// Reads the active toggle in group 1: userData "btn2" gives index 1, "btn3" gives index 2,
		// and anything else gives 0.
		UIToggle selectedToggle = UIToggle.GetActiveToggle(1);
		string selectToggleUserData = selectedToggle.gameObject.GetComponent<MainMenuToggleBtn>().userData;
		selectedCharacterIndex = 0;
		if (selectToggleUserData == "btn2") {
			selectedCharacterIndex = 1;
		}
		if (selectToggleUserData == "btn3") {
			selectedCharacterIndex = 2;
		}
		
		CharacterStruct cs = Account.Instance.AllCharactersInfo[selectedCharacterIndex];
		
		m_DeleteForm.SetActive(true);
		m_LabelQuestion.text = Localization.Get("Delete chararacter question") + cs.Name;
		
		selectedCharacterID = cs.CharacterID;
	}
	
}
