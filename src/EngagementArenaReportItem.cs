/*
 * Fills one arena report row and opens the opponent's profile when the row is clicked. Populate
 * stores the opponent ID, and CheckInfo uses that ID for its server request. On success the info
 * view is created if needed, then filled and enabled.
 */
using UnityEngine;

public class EngagementArenaReportItem : MonoBehaviour {
    
    string m_ID;

    public void Populate(EngagementArenaReportStruct ars)
    {
        m_ID = ars.OpponentID;

        UILabel reportLabel = transform.FindChild("lb").GetComponent<UILabel>();
        // Exactly one of the four branches matches, from the pair isAttacked and isWon. The
        // win-on-attack and lose-on-defence texts also take the player's rank as a second format
        // argument.
        if(!ars.isAttacked && ars.isWon)
        {
            reportLabel.text = string.Format(Localization.Get("Attack Win") , ars.OpponentName , ars.PlayerRank);
        }
        if(!ars.isAttacked && !ars.isWon)
        {
            reportLabel.text = string.Format(Localization.Get("Attack Lose") , ars.OpponentName);
        }
        if(ars.isAttacked && ars.isWon)
        {
            reportLabel.text = string.Format(Localization.Get("Defend Win") , ars.OpponentName);
        }
        if(ars.isAttacked && !ars.isWon)
        {
            // The revenge button is turned on only for a lost defence that allows revenge. It gets
            // the opponent's ID and rank for its own click.
            if (ars.canRevenge) {
                GameObject revengeBtn = transform.FindChild ("lb-btn-revenge").gameObject;
                revengeBtn.SetActive (true);
                revengeBtn.GetComponent<EngagementRevengeBtn> ().OpponentID = ars.OpponentID;
                revengeBtn.GetComponent<EngagementRevengeBtn> ().OpponentRank = ars.OpponentRank;
            }
            reportLabel.text = string.Format(Localization.Get("Defend Lose") , ars.OpponentName , ars.PlayerRank);
        }
    }

    void OnClick()
    {
        CheckInfo();
    }
    
    void CheckInfo()
    {
        MonoSingleton<ServerHelper>.Instance.GetOtherPlayerInfo(m_ID, (requestJSON, error) =>
        {
            if (error != null)
            {
                Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK,
                        Localization.Get("Connection to server failed"), () =>
                        {
                            CheckInfo();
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
                // The RootInfoView prefab is instantiated only when no PlayerCheckInfoRoot exists
                // yet. This lets the call to Instance that follows find one.
                if(!MonoSingleton<PlayerCheckInfoRoot>.isInstanced)
                {
                    GameObject.Instantiate(Resources.Load("Prefabs/UI/RootInfoView", typeof(GameObject)));
                }
                ModelOpponent.Instance.PopulateOpponent(requestJSON["character"]);
                MonoSingleton<PlayerCheckInfoRoot>.Instance.Enable();
            }
        });
    }
}
