/*
 * Login gift panel. It builds one item per configured gift day. On a claim it sends the gold and
 * gem quest IDs with the request, credits whichever rewards the response holds, and shows them in
 * an alert. It then clears the glow on today's item, advances the day counter and updates quest
 * progress.
 */
using UnityEngine;
using System.Collections;

public class LoginGift : MonoBehaviour {

	public GameObject m_Grid;

	public GameObject m_LoginGiftItem;

	// Use this for initialization
	void Start () {
		foreach (LoginGiftStruct lgs in ModelLoginGift.LoginGifts) {
			// Children are named "Gift Day N" so that ClaimReward can find today's item through
			// Account.Instance.loginGiftDay.
			Transform child = NGUITools.AddChild(m_Grid, m_LoginGiftItem).transform;
			child.GetComponent<LoginGiftItem>().PopulateLoginGift(lgs);
			child.localPosition = Vector3.zero;
			child.localScale = Vector3.one;
			child.name = "Gift Day " + lgs.Day;
		}
		m_Grid.GetComponent<UIGrid>().repositionNow = true;
	}

	public void OnClose() {
		gameObject.GetComponent<TweenAlpha>().PlayReverse();
		// The 0.3 s delay lets the reversed alpha tween play out before the object is destroyed.
		Destroy(gameObject, 0.3f);
	}

	public void ClaimReward() {
		// Gathers the HAS_GOLD and HAS_GEM quests into an array of {quest_id} objects sent with
		// the claim.
		ArrayList quests = MonoSingleton<QuestSystem>.Instance.GameStatistic(QuestType.HAS_GOLD, string.Empty);
		JSONObject questJSON = new JSONObject(JSONObject.Type.ARRAY);
		foreach (Quest quest in quests) {
			JSONObject js = new JSONObject();
			js.AddField("quest_id", quest.ID);
			questJSON.Add(js);
		}
		quests = MonoSingleton<QuestSystem>.Instance.GameStatistic(QuestType.HAS_GEM, string.Empty);
		foreach (Quest quest in quests) {
			JSONObject js = new JSONObject();
			js.AddField("quest_id", quest.ID);
			questJSON.Add(js);
		}
		MonoSingleton<ServerHelper>.Instance.ReceiveLoginGift(Account.Instance.CurrentCharacter.CharacterID, questJSON, delegate(JSONObject requestJSON, string error) {
			
			//error
			if (error != null) {
				Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("Connection to server failed"), delegate {
					// The retry rebuilds the quest list and sends the request again.
					ClaimReward();
				});
				return;
			}
			if (requestJSON["status"].str != "success") {
				MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
				Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJSON["errors"].str);
				return;
			}

			// Each reward field found overwrites reward, checked in the order gold, gem, honor,
			// material, stone. A response with gold 100 and gem 5 therefore reads "5 Gem".
			string reward = string.Empty;
			if (requestJSON.HasField("gold")) {
				Account.Instance.Gold += (int)requestJSON["gold"].f;
				reward = requestJSON["gold"].f + " " + Localization.Get("Gold");
			}
			if (requestJSON.HasField("gem")) {
				Account.Instance.Gem += (int)requestJSON["gem"].f;
				reward = requestJSON["gem"].f + " " + Localization.Get("Gem");
			}
			if (requestJSON.HasField("honor")) {
				Account.Instance.Honor += (int)requestJSON["honor"].f;
				reward = requestJSON["honor"].f + " " + Localization.Get("Honor");
			}
			if (requestJSON.HasField("material")) {
				foreach (JSONObject json in requestJSON["material"].list) {
					Account.Instance.CurrentCharacter.Misc.AddCharacterMaterial(json);
				}
				// Uses the first material's name in the current language plus the array length,
				// for example " x3" for three entries.
				reward = requestJSON["material"][0]["name"][Localization.Get("lang")].str + " x" + requestJSON["material"].Count;
			}
			if (requestJSON.HasField("stone")) {
				foreach (JSONObject json in requestJSON["stone"].list) {
					Account.Instance.CurrentCharacter.Misc.AddCharacterSoulStone(json);
				}
				reward = requestJSON["stone"].Count + " " + Localization.Get("Soul Stone");
			}			
			
			Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("You've received") + " " + reward, delegate() {
				OnClose();
			});
			Messenger.Broadcast(Constants.NOTIFICATION_REFRESH_MONEY_STAT);
			
			// Must run before the increment, since the child is looked up by the current day.
			transform.FindChild("Grid/Gift Day " + Account.Instance.loginGiftDay).GetComponent<LoginGiftItem>().m_Grow.SetActive(false);
			Account.Instance.loginGiftDay++;
			Account.Instance.canReceiveLoginGift = false;
			foreach (JSONObject json in questJSON.list) {
				MonoSingleton<QuestSystem>.Instance.UpdateQuestProgress(json["quest_id"].str, json.HasField("quest_progress") ? (int)json["quest_progress"].f : 0, null);
			}
		});
	}
}
