/*
 * Loads all notices from the server and builds three lists under NGUI tables: messages, gifts and
 * friend requests. Each entry is a prefab instance whose labels are filled from the JSON and whose
 * button components receive the IDs they act on. The gift and friend badges show when their lists
 * are non-empty, and ResetScroll hides a badge when its tab button is pressed. If the request
 * fails, an alert sends the player to the main menu through the loading scene.
 */
using UnityEngine;
using System;

public class NoticeScene : MonoSingleton<NoticeScene>
{
    /// <summary>
    /// Used to pick one comma-separated message variant per friend request.
    /// </summary>
    System.Random rnd = new System.Random();

    public GameObject m_MessagePrefab;
    public GameObject m_MessageParent;

    public GameObject m_GiftPrefab;
    public GameObject m_GiftParent;
    public GameObject m_GiftNoti;

    public GameObject m_FriendPrefab;
    public GameObject m_FriendParent;
    public GameObject m_FriendNoti;

    void Start()
    {
        MonoSingleton<ServerHelper>.Instance.GetAllNotice(
            (JSONObject requestJSON, string error) =>
            {
                if (error != null)
                {
                    Messenger.Broadcast<string, System.Action>(
                        Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK,
                        Localization.Get("Connection to server failed"),
                        () => { Global.nextScene = "MainMenu"; Application.LoadLevelAsync("Loading"); });
                    return;
                }

                foreach (JSONObject messageData in requestJSON["messages"].list)
                {
                    GameObject message = NGUITools.AddChild(m_MessageParent, m_MessagePrefab);
                    message.transform.FindChild("lb-title").GetComponent<UILabel>().text = messageData["title"].str;
                    message.transform.FindChild("lb-time").GetComponent<UILabel>().text = messageData["delta_time"].str;
                    message.transform.FindChild("Tween/lb-content").GetComponent<UILabel>().text = messageData["content"].str;
                }
                // repositionNow makes the table lay out the children just added.
                m_MessageParent.GetComponent<UITable>().repositionNow = true;

                if (requestJSON["gifts"].list.Count > 0)
                    m_GiftNoti.SetActive(true);
                else
                    m_GiftNoti.SetActive(false);
                // The gift list is reversed in place, so gifts are added in reverse server order.
                requestJSON["gifts"].list.Reverse();
                foreach (JSONObject giftData in requestJSON["gifts"].list)
                {
                    GameObject gift = NGUITools.AddChild(m_GiftParent, m_GiftPrefab);
                    gift.transform.FindChild("btn-receive").GetComponent<NoticeReceiveGiftBtn>().giftID = giftData["id"].str;
                    gift.transform.FindChild("lb-title").GetComponent<UILabel>().text = giftData["title"].str;
                    gift.transform.FindChild("lb-time").GetComponent<UILabel>().text = giftData["delta_time"].str;
                    UISprite giftImage = gift.transform.FindChild("gift").GetComponent<UISprite>();
                    UILabel giftCount = gift.transform.FindChild("lb-gift-count").GetComponent<UILabel>();
                    // A gift with more than one currency field shows the last one found in the
                    // order gold, gem, honor; one with none keeps the prefab's sprite and count.
                    if (giftData.HasField("gold"))
                    {
                        giftImage.spriteName = "Consume/gold";
                        // The float value is appended as is, so 100 shows as "x100".
                        giftCount.text = "x" + giftData["gold"].f;
                    }
                    if (giftData.HasField("gem"))
                    {
                        giftImage.spriteName = "Consume/gem";
                        giftCount.text = "x" + giftData["gem"].f;
                    }
                    if (giftData.HasField("honor"))
                    {
                        giftImage.spriteName = "Consume/honor";
                        giftCount.text = "x" + giftData["honor"].f;
                    }
                }
                m_GiftParent.GetComponent<UITable>().repositionNow = true;


                if (requestJSON["friend_request"].list.Count > 0)
                    m_FriendNoti.SetActive(true);
                else
                    m_FriendNoti.SetActive(false);
                foreach (JSONObject friendRqData in requestJSON["friend_request"].list)
                {
                    GameObject friendRq = NGUITools.AddChild(m_FriendParent, m_FriendPrefab);
                    // The text is split again for each request; in each variant {0} is the
                    // requester name and {1} the own character name.
                    string[] tmpTitles = Localization.Get("Friend Message").Split(',');
                    friendRq.transform.FindChild("lb-title").GetComponent<UILabel>().text = string.Format(tmpTitles[rnd.Next(tmpTitles.Length)], friendRqData["request_name"].str, friendRqData["own_character_name"].str);
                    // All three buttons get the request id; only accept and decline also get the
                    // own character id.
                    friendRq.transform.FindChild("btn-accept").GetComponent<NoticeFriendActionBtn>().m_FriendID = friendRqData["request_id"].str;
                    friendRq.transform.FindChild("btn-decline").GetComponent<NoticeFriendActionBtn>().m_FriendID = friendRqData["request_id"].str;
                    friendRq.transform.FindChild("btn-check-info").GetComponent<NoticeFriendActionBtn>().m_FriendID = friendRqData["request_id"].str;

                    friendRq.transform.FindChild("btn-accept").GetComponent<NoticeFriendActionBtn>().m_OwnCharacterID = friendRqData["own_character_id"].str;
                    friendRq.transform.FindChild("btn-decline").GetComponent<NoticeFriendActionBtn>().m_OwnCharacterID = friendRqData["own_character_id"].str;
                }
                m_FriendParent.GetComponent<UITable>().repositionNow = true;

                // The loading screen is released only after all three lists are built.
                Global.DestroyLoadingImmediate = true;
            }
        );
    }

    public void ResetScroll(GameObject btn)
    {
        // Each table's parent holds the scroll view, so every tab switch returns all three lists
        // to their start.
        m_GiftParent.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        m_MessageParent.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        m_FriendParent.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        // Update noti
        if (btn.name == "btn-gift")
            m_GiftNoti.SetActive(false);
        if (btn.name == "btn-friend")
            m_FriendNoti.SetActive(false);
    }
}
