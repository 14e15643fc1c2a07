/*
 * Opens another player's profile for the ID in m_ID when clicked. EngagementLeaderBroadItem sets
 * that ID. The reply fills ModelOpponent, and the info view is instantiated from its prefab if no
 * instance exists, then enabled.
 */
using UnityEngine;

public class EngagementCheckInfoButton : MonoBehaviour {
    [HideInInspector]
    public string m_ID;
    void OnClick()
    {
        CheckInfo();
    }
    
    void CheckInfo()
    {
        // A failed connection offers a retry that calls CheckInfo again with the same ID.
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
