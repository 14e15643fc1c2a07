/*
 * One row in the quest list, holding either a regular quest or a daily quest. Whichever populate
 * method runs sets isQuest, which later routes Claim to the matching server request. Populating
 * disables the claim button; only a completed quest tints the labels, renames the object and turns
 * the button back on. A successful claim credits the account, broadcasts the reward so the panel
 * can show it and drop this row, marks the quest rewarded in its model, destroys the row and asks
 * the parent table to re-layout. A failed connection offers a retry that repeats the whole claim.
 */
using UnityEngine;

public class QuestItem : MonoBehaviour {
    public UILabel		m_lbName;
    public UILabel		m_lbRequire;
    public UILabel		m_lbProgress;
    public UILabel		m_lbRewardAmount;  
    public UISprite     m_RewardIcon;
    public UIButton		m_btnClaim;

    /// <summary>
    /// Both fields are set only by the populate methods, so one of them must run before Claim.
    /// </summary>
    private string 		id;
    private bool		isQuest;

    public void PopulateQuestItem( Quest q ) {
        id = q.ID;
        isQuest = true;

        m_lbName.text = q.Name;
        m_lbRequire.text = q.Description;
        // The progress text joins the two values with a slash; for example, 3 and 10 give "3/10".
        m_lbProgress.text = q.Progress + "/" + q.Unit;
        m_lbRewardAmount.text = "x" + q.Reward;
        // Gem and gold reward types map straight to an icon name. Any other type has its hyphens
        // removed first, so "a-b" would use "icon-ab".
        if (q.RewardType == "gem" || q.RewardType == "gold")
            m_RewardIcon.spriteName = "icon-" + q.RewardType;
        else
            m_RewardIcon.spriteName = "icon-" + q.RewardType.Replace("-", string.Empty);
        
        // The button starts disabled with its collider off, so the row can't be clicked. Only the
        // completed branch below turns both back on.
        m_btnClaim.SetState( UIButtonColor.State.Disabled, true );
        m_btnClaim.collider.enabled = false;

        if( q.State == QuestState.Completed ) {
            m_lbName.text = "[00ffcc]" + m_lbName.text + "[-]";
            m_lbRequire.text = "[00ffcc]" + m_lbRequire.text + "[-]";
            m_lbProgress.text = "[00ffcc]" + m_lbProgress.text + "[-]";    
            m_lbRewardAmount.text = "[00ffcc]" + m_lbRewardAmount.text + "[-]";
            // Only completed rows get the object name "Completed"; other rows keep the name of the
            // instantiated prefab.
            this.name = "Completed";

            m_btnClaim.SetState( UIButtonColor.State.Normal, true );
            m_btnClaim.collider.enabled = true;
        }
    }

    public void PopulateDailyQuestItem( DailyQuest dq ) {
        id = dq.ID;
        // Setting isQuest to false makes Claim send the daily-quest request.
        isQuest = false;

        m_lbName.text = dq.Name;
        m_lbRequire.text = dq.Description;
        m_lbProgress.text = dq.Progress + "/" + dq.Unit;
        m_lbRewardAmount.text = "x" + dq.Reward;
        if (dq.RewardUnit == "gem" || dq.RewardUnit == "gold")
            m_RewardIcon.spriteName = "icon-" + dq.RewardUnit;
        else
            m_RewardIcon.spriteName = "icon-" + dq.RewardUnit.Replace("-", string.Empty);
        
        m_btnClaim.SetState( UIButtonColor.State.Disabled, true );
        m_btnClaim.collider.enabled = false;

        if( dq.State == DailyQuestState.Completed ) {
            m_lbName.text = "[00ffcc]" + m_lbName.text + "[-]";
            m_lbRequire.text = "[00ffcc]" + m_lbRequire.text + "[-]";
            m_lbProgress.text = "[00ffcc]" + m_lbProgress.text + "[-]";    
            m_lbRewardAmount.text = "[00ffcc]" + m_lbRewardAmount.text + "[-]";
            this.name = "Completed";

            m_btnClaim.SetState( UIButtonColor.State.Normal, true );
            m_btnClaim.collider.enabled = true;
        }
    }

    /// <summary>
    /// Dispatches to the claim request that matches the last populate call.
    /// </summary>
    public void Claim() {
        if( isQuest == true ) ClaimQuest();
        else ClaimDailyQuest();
    }

    private void ClaimQuest() {
        // Builds an array of {"quest_id": id} objects from the quests QuestSystem returns for
        // HAS_GOLD and then HAS_GEM. The array is sent with the claim and walked again after a
        // successful reply.
        JSONObject questIDs = JSONObject.arr;

        var quests = MonoSingleton<QuestSystem>.Instance.GameStatistic(QuestType.HAS_GOLD, string.Empty);
        	foreach (Quest q in quests) {
        		JSONObject jsonQuestId = new JSONObject();
                jsonQuestId.AddField("quest_id", q.ID);
            	questIDs.Add(jsonQuestId);
            }

        quests = MonoSingleton<QuestSystem>.Instance.GameStatistic(QuestType.HAS_GEM, string.Empty);
        	foreach (Quest q in quests) {
        		JSONObject jsonQuestId = new JSONObject();
                jsonQuestId.AddField("quest_id", q.ID);
            	questIDs.Add(jsonQuestId);
            }

        MonoSingleton<ServerHelper>.Instance.ClaimQuest( id, Account.Instance.CurrentCharacter.CharacterID, questIDs, ( JSONObject requestJSON, string error ) => {
            if( error != null ) {
                // The retry action calls ClaimQuest again, which rebuilds the quest ID array from
                // scratch before resending.
                Messenger.Broadcast<string, System.Action>( Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get( "Connection to server failed" ), () => { ClaimQuest(); } );
                return;
            }
            
            if( requestJSON["status"].str != "success" ) {
                // A rejected claim sets ForceStopRequesting on the server helper and shows the
                // server's error text. The account and the row stay unchanged.
                MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
                Messenger.Broadcast<string>( Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJSON["errors"].str );
                return;
            }
            
            // Only the gem, gold and honor types credit the account and broadcast the reward, with
            // the amount truncated to an int. Any other type goes straight to the money refresh
            // and row removal.
            if( requestJSON["type"].str == "gem" ) {
                Account.Instance.Gem += (int)requestJSON["amount"].f;
                Messenger.Broadcast<string, int, GameObject>( Constants.NOTIFICATION_QUEST_CLAIM_TREASURE, "gem", (int)requestJSON["amount"].f, this.gameObject );
            } else if( requestJSON["type"].str == "gold" ) {
                Account.Instance.Gold += (int)requestJSON["amount"].f;
                Messenger.Broadcast<string, int, GameObject>( Constants.NOTIFICATION_QUEST_CLAIM_TREASURE, "gold", (int)requestJSON["amount"].f, this.gameObject );
            } else if( requestJSON["type"].str == "honor" ) {
                Account.Instance.Honor += (int)requestJSON["amount"].f;
                Messenger.Broadcast<string, int, GameObject>( Constants.NOTIFICATION_QUEST_CLAIM_TREASURE, "honor", (int)requestJSON["amount"].f, this.gameObject );
            }
            
            Messenger.Broadcast( Constants.NOTIFICATION_REFRESH_MONEY_STAT );
            
            ModelQuest.RewardedQuest( id );
            
            this.gameObject.SetActive( false );
            // Destroy takes effect at the end of the frame, so transform.parent is still reachable
            // on the next line. Deactivating first hides the row right away.
            Destroy( this.gameObject );
            this.transform.parent.GetComponent<UITable>().repositionNow = true;

            // Update Quest Progress from Server
            foreach (JSONObject questInfos in questIDs.list) {
				// An entry without a quest_progress field updates that quest with a progress of 0.
				MonoSingleton<QuestSystem>.Instance.UpdateQuestProgress(questInfos["quest_id"].str, (questInfos.HasField("quest_progress") ? (int)questInfos["quest_progress"].f : 0) );
     		}
		});
    }

    private void ClaimDailyQuest() {
        // Follows the same reply handling as ClaimQuest, but sends no quest ID list, marks the
        // reward in ModelDailyQuest and runs no progress update afterward.
        MonoSingleton<ServerHelper>.Instance.ClaimDailyQuest( id, Account.Instance.CurrentCharacter.CharacterID, ( JSONObject requestJSON, string error ) => {
            if( error != null ) {
                Messenger.Broadcast<string, System.Action>( Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get( "Connection to server failed" ), () => { ClaimDailyQuest(); } );
                return;
            }

            if( requestJSON["status"].str != "success" ) {
                MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
                Messenger.Broadcast<string>( Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJSON["errors"].str );
                return;
            }
            
            if( requestJSON["type"].str == "gem" ) {
                Account.Instance.Gem += (int)requestJSON["amount"].f;
                Messenger.Broadcast<string, int, GameObject>( Constants.NOTIFICATION_QUEST_CLAIM_TREASURE, "gem", (int)requestJSON["amount"].f, this.gameObject );
            } else if( requestJSON["type"].str == "gold" ) {
                Account.Instance.Gold += (int)requestJSON["amount"].f;
                Messenger.Broadcast<string, int, GameObject>( Constants.NOTIFICATION_QUEST_CLAIM_TREASURE, "gold", (int)requestJSON["amount"].f, this.gameObject );
            } else if( requestJSON["type"].str == "honor" ) {
                Account.Instance.Honor += (int)requestJSON["amount"].f;
                Messenger.Broadcast<string, int, GameObject>( Constants.NOTIFICATION_QUEST_CLAIM_TREASURE, "honor", (int)requestJSON["amount"].f, this.gameObject );
            }
            
            Messenger.Broadcast( Constants.NOTIFICATION_REFRESH_MONEY_STAT );
            
            ModelDailyQuest.RewardedQuest( id );
            
            this.gameObject.SetActive( false );
            Destroy( this.gameObject );
            this.transform.parent.GetComponent<UITable>().repositionNow = true;
        });
    }
}
