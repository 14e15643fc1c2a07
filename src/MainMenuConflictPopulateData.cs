/*
 * Conflict popup. It lists the local characters and the server's characters side by side. It then
 * sends "local" or "server" with the Google user id and the stored old user id. On success it
 * saves the returned email and token and reloads the Login scene.
 */
using UnityEngine;

public class MainMenuConflictPopulateData : MonoBehaviour {

	public UILabel m_localLabel;
	public UILabel m_serverLabel;
	
	
	/// <summary>
	/// Set by PopulateData, which must run before either choice button sends a request.
	/// </summary>
	private string mOldUserID;
	
	public void PopulateData(string oldUserID, JSONObject dataJSON) {
		mOldUserID = oldUserID;
		
		string[] strs = new string[Account.Instance.AllCharactersInfo.Count];
		for (int i = 0; i < Account.Instance.AllCharactersInfo.Count; i++) {
			CharacterStruct cs = Account.Instance.AllCharactersInfo[i];
			strs[i] = cs.Name + " Lv" + ModelCharacter.CalculateLevelFromEXP(cs.EXP);
		}
		m_localLabel.text = string.Join("\n", strs);
		
		strs = new string[dataJSON.list.Count];
		for (int i = 0; i < dataJSON.list.Count; i++) {
			JSONObject js = dataJSON.list[i];
			// The server's level is a JSON float and is shown as it comes.
			strs[i] = js["name"].str + " Lv" + js["level"].f;
		}
		m_serverLabel.text = string.Join("\n", strs);
	}

	public void OnChooseLocal() {
		RequestChooseData("local");
	}

	public void OnChooseServer() {
		RequestChooseData("server");
	}
	
	private void RequestChooseData(string useData) {
		MonoSingleton<ServerHelper>.Instance.ChooseDataIfConflict(useData, Social.localUser.id, mOldUserID, delegate(JSONObject requestJSON, string error) {
			// A connection failure offers the retry; a refusal shows the server's error.
			if (ServerHelper.Failed(requestJSON, error, delegate { RequestChooseData(useData); })) {
				return;
			}
			
			//success
			PlayerPrefsX.SetString("email", requestJSON["email"].str);
			PlayerPrefsX.SetString("token", requestJSON["token"].str);
			Application.LoadLevel("Login");
		});
	}
}
