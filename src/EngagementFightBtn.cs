/*
 * Asks the server for arena opponents if the current character has attack turns left. It then
 * opens the find-opponent frame and broadcasts the opponent list for the frame to fill its rows.
 */
using UnityEngine;

public class EngagementFightBtn : MonoBehaviour {
    public GameObject m_FindOpponentFrame;

    void OnClick()
    {
        // Only a count of exactly zero is blocked here.
        if(Account.Instance.CurrentCharacter.ArenaGameAvailable == 0)
        {
            Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, Localization.Get("Out of game"));
            return;
        }

        MonoSingleton<ServerHelper>.Instance.FindOpponent(Account.Instance.CurrentCharacter.CharacterID, (requestJSON, error) =>
        {
            if (error != null)
            {
                Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK,
                        Localization.Get("Connection to server failed"), () =>
                        {
                            // The retry goes back through OnClick, so the turn count is checked
                            // again first.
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
                // The frame is activated before the broadcast. That way its Awake listener is
                // registered when the opponent list arrives.
                m_FindOpponentFrame.SetActive(true);
                Messenger.Broadcast<JSONObject>(Constants.NOTIFICATION_ENGAGEMENT_POPULATE_OPPONENT_ROW, requestJSON["opponents"]);
            }
        });
    }
}
