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
            if (ServerHelper.Failed(requestJSON, error, OnClick))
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
            if (ServerHelper.Failed(requestJSON, error, CheckInfo))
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


    /// <summary>Takes a button's row out of its table and lays the table out again.</summary>
    public static void RemoveRow(Transform button)
    {
        GameObject row = button.parent.gameObject;
        row.SetActive(false);
        row.transform.parent.GetComponent<UITable>().repositionNow = true;
        Destroy(row);
    }
}
