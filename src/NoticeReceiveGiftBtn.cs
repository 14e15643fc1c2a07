using UnityEngine;

/// <summary>
/// The receive button of a gift row in the inbox: the server hands the gift over (its gold, gem
/// and honor amounts), the account gets them, and the row goes.
/// </summary>
public class NoticeReceiveGiftBtn : MonoBehaviour
{
    public string giftID;

    void OnClick()
    {
        MonoSingleton<ServerHelper>.Instance.Post("notice/receive_gift", (requestJSON, error) =>
        {
            if (ServerHelper.Failed(requestJSON, error, OnClick))
            {
                return;
            }
            Account account = Account.Instance;
            account.Gold += (int)requestJSON["gold"].f;
            account.Gem += (int)requestJSON["gem"].f;
            account.Honor += (int)requestJSON["honor"].f;
            Messenger.Broadcast(Constants.NOTIFICATION_REFRESH_MONEY_STAT);
            NoticeFriendActionBtn.RemoveRow(transform);
        }, null, "gift_id", giftID);
    }
}
