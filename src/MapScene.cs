/*
 * On entering the map, reloads player data, asks the server for map notifications and may show a
 * rating prompt. Notification flags are rebroadcast through Messenger, quests are refreshed and
 * the loading screen released; a failed request shows an alert whose callback reruns Awake.
 * Accepting the rating prompt opens the store page and claims a gem reward from the server.
 * DisplayLoginGift adds the login gift panel under its parent.
 */
using UnityEngine;
using System;

public class MapScene : MonoSingleton<MapScene>
{
    public static bool needRequestNewData = true;

    public GameObject m_LoginGiftPanel;
    public GameObject m_LoginGiftParent;

    private void Awake()
    {
        Account.Instance.CurrentCharacter.Character.ReloadCurrentPlayerData();

        MonoSingleton<ServerHelper>.Instance.MapNotification(
            Account.Instance.CurrentCharacter.CharacterID,
            (JSONObject requestJSON, string error) =>
            {
                // Retrying reruns all of Awake, including the player data reload and the rating
                // check.
                if (error != null)
                {
                    Messenger.Broadcast<string, System.Action>(
                        Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK,
                        Localization.Get("Connection to server failed"),
                        () => { Awake(); });
                    return;
                }

                // Each flag triggers its parameterless broadcast only when the field is true.
                if (requestJSON["arena_notification"].b == true)
                    Messenger.Broadcast(Constants.NOTIFICATION_HAS_ARENA_NOTI);

                if (requestJSON["box_free"].b == true)
                    Messenger.Broadcast(Constants.NOTIFICATION_HAS_FREE_BOX);

                MonoSingleton<QuestSystem>.Instance.RefeshQuestState();
                Global.DestroyLoadingImmediate = true;
            }
        );

        if (!Global.tutorialIsDisplayed && !Account.Instance.rated)
        {
            // Declining stores today's day of the month, which blocks the prompt for the rest of
            // that day; it also needs more than 900 seconds of real run time.
            if (DateTime.Now.Day != PlayerPrefsX.GetInt("Rate", 0) && Time.realtimeSinceStartup > 900)
            {
                Messenger.Broadcast<string, System.Action, System.Action>(
                    Constants.NOTIFICATION_SHOW_ALERT_YESNO_CANCEL_CALLBACK,
                    string.Format(Localization.Get("rate string"), 15),
                    () =>
                    {
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
                        MonoSingleton<ServerHelper>.Instance.RateReward(
                            (responseJSON, error) =>
                            {
                                if (error != null)
                                {
                                    Messenger.Broadcast<string, System.Action>(
                                    Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK,
                                    Localization.Get("Connection to server failed"),
                                    () => { Awake(); });
                                }
                                else
                                {
                                    // A non-success status shows the server's error text and
                                    // leaves rated unset, so the prompt can return later.
                                    if (responseJSON["status"].str != "success")
                                    {
                                        Messenger.Broadcast<string>(
                                            Constants.NOTIFICATION_SHOW_ALERT_NOTICE,
                                            responseJSON["errors"].str);
                                    }
                                    else
                                    {
                                        // The server sends the new gem total; it is truncated to
                                        // int and the money display refreshed, and rated keeps the
                                        // prompt from showing again.
                                        Account.Instance.Gem = (int)responseJSON["gem"].f;
                                        Messenger.Broadcast(Constants.NOTIFICATION_REFRESH_MONEY_STAT);
                                        Account.Instance.rated = true; 
                                    }
                                }
                            }
                        );
                   },
                    () => { PlayerPrefsX.SetInt("Rate", DateTime.Now.Day); }
                );
            }
        }
    }

    public void DisplayLoginGift()
    {
        GameObject loginGiftObj = NGUITools.AddChild(m_LoginGiftParent, m_LoginGiftPanel);
        // The blurred background stretches against the parent's camera.
        loginGiftObj.transform.FindChild("bg-blur").
            GetComponent<UIStretch>().uiCamera = m_LoginGiftParent.camera;
    }
}
