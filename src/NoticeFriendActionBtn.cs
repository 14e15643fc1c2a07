using UnityEngine;

/// <summary>
/// A button of a friend request row in the inbox, told apart by its name: "btn-accept" and
/// "btn-decline" answer the request (the row goes), "btn-check-info" shows the requester.
/// </summary>
public class NoticeFriendActionBtn : MonoBehaviour
{
    public string m_FriendID;
    public string m_OwnCharacterID;

    void OnClick()
    {
        if (name == "btn-check-info")
        {
            CheckInfo();
            return;
        }
        string path = name == "btn-accept" ? "friend/accept" : "friend/decline";
        MonoSingleton<ServerHelper>.Instance.Post(path, (requestJSON, error) =>
        {
            if (Failed(requestJSON, error, OnClick))
            {
                return;
            }
            RemoveRow(transform);
        }, null, "character_id", m_OwnCharacterID, "friend_id", m_FriendID);
    }

    /// <summary>As the arena's check-info button: the requester's character in the info view.</summary>
    void CheckInfo()
    {
        MonoSingleton<ServerHelper>.Instance.GetOtherPlayerInfo(m_FriendID, (requestJSON, error) =>
        {
            if (Failed(requestJSON, error, CheckInfo))
            {
                return;
            }
            if (!MonoSingleton<PlayerCheckInfoRoot>.isInstanced)
            {
                Instantiate(Resources.Load("Prefabs/UI/RootInfoView", typeof(GameObject)));
            }
            ModelOpponent.Instance.PopulateOpponent(requestJSON["character"]);
            MonoSingleton<PlayerCheckInfoRoot>.Instance.Enable();
        });
    }

    /// <summary>Alerts a failed request (a connection failure with retry); true when it failed.</summary>
    public static bool Failed(JSONObject requestJSON, string error, System.Action retry)
    {
        if (error != null)
        {
            Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("Connection to server failed"), retry);
            return true;
        }
        if (requestJSON["status"].str != "success")
        {
            MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
            Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJSON["errors"].str);
            return true;
        }
        return false;
    }

    /// <summary>Takes a button's row out of its table and lays the table out again.</summary>
    public static void RemoveRow(Transform button)
    {
        GameObject row = button.parent.gameObject;
        row.SetActive(false);
        row.transform.parent.GetComponent<UITable>().repositionNow = true;
        Destroy(row);
    }
}
