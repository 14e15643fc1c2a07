/*
 * Buys one extra arena attack turn for gems after a yes/no confirmation. RequestBuyTurn sends the
 * IDs of the gem-holding quests along with the purchase. On success it adds the turn to the
 * current character, takes the price off the local gem balance, refreshes the labels and updates
 * those quests' progress.
 */
using UnityEngine;
using System.Collections;

internal class EngagementBuyAttackTurnBtn : MonoBehaviour {

    void OnClick()
    {
        // The confirmation text has the price filled in. RequestBuyTurn runs only when the player
        // answers yes.
        Messenger.Broadcast<string , System.Action>(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CALLBACK, 
                        string.Format(Localization.Get("Engagement Buy Attack Turn") , Constants.PRICE_ENGAGEMENT_BUY_ATTACK_TURN), () =>
                        {
                            RequestBuyTurn();
                        });
    }

    void RequestBuyTurn()
    {
        /*QUEST TRIGGER*/
        //gem
        System.Collections.ArrayList allQuestGem = MonoSingleton<QuestSystem>.Instance.GameStatistic(QuestType.HAS_GEM, string.Empty);
        // Each HAS_GEM quest becomes an object with only a quest_id, and all of them are sent
        // together in one array.
        JSONObject questGemJSON = JSONObject.arr;
        foreach (Quest quest in allQuestGem)
        {
            JSONObject obj = new JSONObject();
            obj.AddField("quest_id", quest.ID);
            questGemJSON.Add(obj);
        }
        
        MonoSingleton<ServerHelper>.Instance.BuyAttackTurn(Account.Instance.CurrentCharacter.CharacterID, questGemJSON, (requestJSON, error) =>
        {
            if (error != null)
            {
                Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK,
                        Localization.Get("Connection to server failed"), () =>
                        {
                            // A retry builds the quest list again and sends the request again
                            // without asking for confirmation a second time.
                            RequestBuyTurn();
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
                // The character is read, changed and assigned back, so the change goes through the
                // CurrentCharacter setter.
                CharacterStruct newChar = Account.Instance.CurrentCharacter;
                newChar.ArenaGameAvailable++;
                Account.Instance.CurrentCharacter = newChar;
                MonoSingleton<EngagementScene>.Instance.RefreshAttackTurnAndRank();
                // The local gem balance drops by the price, then the money labels refresh.
                Account.Instance.Gem = Account.Instance.Gem-Constants.PRICE_ENGAGEMENT_BUY_ATTACK_TURN;
                Messenger.Broadcast(Constants.NOTIFICATION_REFRESH_MONEY_STAT);
                
                /*QUEST TRIGGER*/
                //gem
                foreach (JSONObject qObj in questGemJSON.list) {
                    // An entry with no quest_progress field reports a progress of 0.
                    MonoSingleton<QuestSystem>.Instance.UpdateQuestProgress(qObj["quest_id"].str, qObj.HasField("quest_progress")?(int)qObj["quest_progress"].f:0, null);
                }
            }
        });
    }
}
