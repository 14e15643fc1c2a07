/*
 * Main menu controller. It fills the three character buttons and 3D avatar slots from the account
 * and wires the story, sign-in, sign-up and gift-code buttons. It also handles Google Play Games
 * sign-in, including the server login that may report a conflict with other data. Awake fills the
 * slots; Start then reloads player data, registers for the reload-name notification and fetches
 * the mail flag.
 */
using UnityEngine;
using GooglePlayGames;
using System;

public class MainMenu : MonoBehaviour {

	public GameObject m_ParentCharacterBtns;
	public GameObject[] m_CharacterSlot;
	public GameObject m_Logout;
	public GameObject m_SignIn;
	public GameObject m_SignUp;
	public GameObject m_LoginForm;
	public GameObject m_SignUpForm;
	public GameObject m_GiftCodeForm;
	
	public GameObject m_MailNotification;
	public UILabel m_lbGoogle;
	
	void Awake() {
		MapScene.needRequestNewData = true;
		ReloadCharacter();
		Screen.sleepTimeout = -1;
		// Sign-up is clickable only for guests, and its collider follows the button state.
		if (Account.Instance.isGuest) {
			m_SignUp.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
			m_SignUp.collider.enabled = true;
		} else {
			m_SignUp.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			m_SignUp.collider.enabled = false;
		}
	}

	void Start () {
		Account.Instance.CurrentCharacter.Character.ReloadCurrentPlayerData();
		Messenger.Broadcast(Constants.NOTIFICATION_UPDATE_PLAYER_STAT_RESET);
		Messenger.AddListener(Constants.NOTIFICATION_RELOAD_CHARACTER_NAME, ReloadCharacter);
		// Signs in to Google automatically only while the first-time flag is false. Success sets
		// both flags, so later visits skip this step.
		if (PlayerPrefsX.GetBool (Constants.PLAYER_PREF_GOOGLE_LOGIN_FIRST_TIME, false) == false) {
			Social.localUser.Authenticate ((bool success) => {
				if (!success) {
					PlayerPrefsX.SetBool (Constants.PLAYER_PREF_GOOGLE_LOGINED, false);
					PlayerPrefsX.SetBool (Constants.PLAYER_PREF_GOOGLE_LOGIN_FIRST_TIME, false);
					m_lbGoogle.text = Localization.Get ("Connect");
				} else {
					PlayerPrefsX.SetBool (Constants.PLAYER_PREF_GOOGLE_LOGINED, true);
					PlayerPrefsX.SetBool (Constants.PLAYER_PREF_GOOGLE_LOGIN_FIRST_TIME, true);
					m_lbGoogle.text = Localization.Get ("Disconnect");

				}
			});
		}
		MonoSingleton<ServerHelper>.Instance.GetNoticeNotication (delegate(JSONObject requestJSON, string error) {
			
			//error
			if (error != null) {
				Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("Connection to server failed"), delegate {
					Global.nextScene = "MainMenu";
					// The retry returns to MainMenu by way of the Loading scene.
					Application.LoadLevelAsync("Loading");
				});
				return;
			}
			
			m_MailNotification.SetActive(requestJSON["mail_noti"].b);
			// Lets the loading screen go; it waits on this flag before destroying itself.
			Global.DestroyLoadingImmediate = true;
		});
	}
	
	public void OnClickBtnStory() {
		// A character with no scene modes goes to Intro, otherwise to Map; both pass through the
		// Loading scene, which reads Global.nextScene.
		if (Account.Instance.CurrentCharacter.CharacterSceneModes.Count == 0) {
			Global.nextScene = "Intro";
			
			Application.LoadLevelAsync("Loading");
		} else {
			Global.nextScene = "Map";
		
			Application.LoadLevelAsync("Loading");
		}
	}

	public void OnClickBtnGoogle(GameObject ggLabel, GameObject conflictAlert) {
		
		// When already signed in, clears both flags, signs out and reloads Login.
		if (Social.localUser.authenticated) {
			PlayerPrefsX.SetBool(Constants.PLAYER_PREF_GOOGLE_LOGINED, false);
			PlayerPrefsX.SetBool (Constants.PLAYER_PREF_GOOGLE_LOGIN_FIRST_TIME, false);
			((PlayGamesPlatform) Social.Active).SignOut();

			ggLabel.GetComponent<UILabel>().text = "Connect";
			
			Application.LoadLevel("Login");
		} else {
			Social.localUser.Authenticate((bool success) => {
				Debug.LogWarning(Social.localUser.id);
				Debug.LogWarning(Social.localUser.userName);
				if (success == false) {
					PlayerPrefsX.SetBool(Constants.PLAYER_PREF_GOOGLE_LOGINED, false);
					PlayerPrefsX.SetBool (Constants.PLAYER_PREF_GOOGLE_LOGIN_FIRST_TIME, false);
					Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, Localization.Get("Connect Google Failed"));
				} else {
					PlayerPrefsX.SetBool (Constants.PLAYER_PREF_GOOGLE_LOGINED, true);
					PlayerPrefsX.SetBool (Constants.PLAYER_PREF_GOOGLE_LOGIN_FIRST_TIME, true);
					RequestGoogleLogin(ggLabel, conflictAlert);
				} 
			});
		}
	}
	
	private void RequestGoogleLogin(GameObject ggLabel, GameObject conflictAlert) {
		MonoSingleton<ServerHelper>.Instance.LoginGoogle(Social.localUser.id, delegate(JSONObject requestJSON, string error) {
			
			//error
			if (error != null) {
				Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("Connection to server failed"), delegate {
					RequestGoogleLogin(ggLabel, conflictAlert);
				});
				return;
			}
			if (requestJSON["status"].str != "success") {
				MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
				Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJSON["errors"].str);
				return;
			}
			Debug.LogWarning(requestJSON);
			// On a conflict, opens the popup with the old user id and the server's character list,
			// so the player can choose which data to keep.
			if (requestJSON["conflict"].b == false) {
				ggLabel.GetComponent<UILabel>().text = Localization.Get("Disconnect");
			} else {
				// show conflict
				conflictAlert.SetActive(true);
				conflictAlert.GetComponent<MainMenuConflictPopulateData>().PopulateData(requestJSON["old_user_id"].str, requestJSON["user"]);
			}
		});
	}
	
	public void OnClickBtnSignIn() {
		m_LoginForm.SetActive(true);
	}
	
	public void OnClickBtnSignUp() {
		m_SignUpForm.SetActive(true);
	}

	public void OnClickBtnGiftCode() {
		m_GiftCodeForm.SetActive(true);
	}

	private void ReloadCharacter() {
		// Expects buttons named characterBtn1 to characterBtn3. Slots past the account's character
		// count show a plus sign and no text. The others show name and level, and the current
		// index has its toggle turned on.
		for (int i = 0; i < 3; i++) {
			GameObject btn = m_ParentCharacterBtns.transform.FindChild("characterBtn" + (i+1)).gameObject;
			GameObject label = btn.transform.FindChild("Label").gameObject;
			GameObject plus = btn.transform.FindChild("plus").gameObject;
			if (i >= Account.Instance.AllCharactersInfo.Count) {
				btn.GetComponent<MainMenuToggleBtn>().hasCharater = false;
				label.GetComponent<UILabel>().text = string.Empty;
				plus.SetActive(true);
			} else {
				CharacterStruct cs = Account.Instance.AllCharactersInfo[i];
				label.GetComponent<UILabel>().text = cs.Name + " Lv" + ModelCharacter.CalculateLevelFromEXP(cs.EXP);
				btn.GetComponent<MainMenuToggleBtn>().hasCharater = true;
				plus.SetActive(false);
				if (Account.Instance.CurrentCharacterIndex == i) {
					btn.GetComponent<UIToggle>().value = true;
				}
			}
		}

		// Clears every slot's avatar, then creates one for each used slot's character class.
		for (int i = 0; i < m_CharacterSlot.Length; i++) {
			foreach (Transform child in m_CharacterSlot[i].transform) {
				Destroy(child.gameObject);
			}
			if (i >= Account.Instance.AllCharactersInfo.Count) {
				continue;
			}

			try {
				// The prefab path is the lowercased class type under Prefabs/CharacterMainMenu.
				// Any exception, such as Instantiate receiving null for a missing prefab, leaves
				// that slot empty.
				Transform avatar = Resources.Load("Prefabs/CharacterMainMenu/" + Account.Instance.AllCharactersInfo[i].ClassType.ToString().ToLowerInvariant(), typeof(Transform)) as Transform;
				Transform ava = Instantiate(avatar) as Transform;
				ava.parent = m_CharacterSlot[i].transform;
				// The prefab's own position and rotation become the offset inside the slot.
				ava.localPosition = avatar.position;
				ava.localRotation = avatar.rotation;
				ava.localScale = avatar.localScale;
				ava.GetComponent<PlayerAvatarLoader>().LoadAvatar(Account.Instance.AllCharactersInfo[i].Items.CharacterAvatarEquipped);
			}
			catch (Exception) {
				
			}
		}
	}
}
