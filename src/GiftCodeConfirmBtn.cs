/*
 * Redeems a typed gift code for the current character. The gold and gem quest IDs are sent with it
 * so their progress can update. On success it shows the reward object and hands the reply to
 * GiftCodeForm. It then clears the input, updates quests from the local list and from the server's
 * quest_updated list, and closes the parent panel.
 */
using UnityEngine;
using System.Collections;

public class GiftCodeConfirmBtn : MonoBehaviour {

    public UIInput m_InputGiftCode;
    public GameObject m_RewardObj;

    void OnClick()
    {
        // Only an empty input is rejected before the request.
        if(m_InputGiftCode.value.Length == 0)
        {
            Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, Localization.Get("Not enter gift code"));
            return;
        }

        /*QUEST TRIGGER*/
        //gold
        System.Collections.ArrayList allQuestGold = MonoSingleton<QuestSystem>.Instance.GameStatistic(QuestType.HAS_GOLD, string.Empty);
        // HAS_GOLD and HAS_GEM quest IDs go into one array, gold first.
        JSONObject questJSON = JSONObject.arr;
        foreach (Quest quest in allQuestGold)
        {
            JSONObject obj = new JSONObject();
            obj.AddField("quest_id", quest.ID);
            questJSON.Add(obj);
        }
        //gem
        System.Collections.ArrayList allQuestGem = MonoSingleton<QuestSystem>.Instance.GameStatistic(QuestType.HAS_GEM, string.Empty);
        foreach (Quest quest in allQuestGem)
        {
            JSONObject obj = new JSONObject();
            obj.AddField("quest_id", quest.ID);
            questJSON.Add(obj);
        }

        MonoSingleton<ServerHelper>.Instance.InputGiftCode(
            Account.Instance.CurrentCharacter.CharacterID, m_InputGiftCode.value, questJSON, (requestJSON, error) =>
        {
            if (error != null)
            {
                Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK,
                        Localization.Get("Connection to server failed"), () =>
                        {
                            // The retry calls OnClick again, so the quest list is built afresh and
                            // the code is read from the input once more.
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
                m_RewardObj.SetActive(true);
                // GiftCodeForm gets the whole reply, not just one field of it.
                MonoSingleton<GiftCodeForm>.Instance.ReceiveReward(requestJSON);
                m_InputGiftCode.value = string.Empty;

                /*QUEST TRIGGER*/
                //gold & gem quests
                foreach (JSONObject qObj in questJSON.list) {
                    MonoSingleton<QuestSystem>.Instance.UpdateQuestProgress(qObj["quest_id"].str, qObj.HasField("quest_progress")?(int)qObj["quest_progress"].f:0, null);
                }
                //daily & weekly quests
                if (requestJSON["quest_updated"] != null) {
                    foreach (JSONObject dkqObj in requestJSON["quest_updated"].list) {
                        MonoSingleton<QuestSystem>.Instance.UpdateQuestProgress(dkqObj["quest_id"].str, dkqObj.HasField("quest_progress")?(int)dkqObj["quest_progress"].f:0, null);
                    }
                }

                // The parent panel is hidden after every success step has run.
                transform.parent.gameObject.SetActive(false);
            }
        });
    }
}
