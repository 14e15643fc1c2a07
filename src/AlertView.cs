/*
 * Shows one alert at a time in response to Messenger notifications: either a notice with an OK
 * button or a yes/no prompt, each with optional callbacks. The show handlers store the alert kind
 * and callbacks, then broadcast the set-active notification. SetActive handles that notification
 * by revealing the matching children and restarting the tweens. The click handlers are reached by
 * SendMessage, which AlertButton sends to its parent, and outside clicks come through OnClickOut.
 * Each handler clears its stored callback before invoking it.
 */
using UnityEngine;

public class AlertView : MonoBehaviour 
{
    /// <summary>
    /// This is Notice for ShowAlertNotice and None for yes/no prompts. OnClickOut acts only when it
    /// is not None, so an outside click dismisses notices but not prompts.
    /// </summary>
    private AlertType m_AlertType;
    /// <summary>
    /// Chooses which children SetActive reveals: YesNo hides btn-ok, and Notice hides both yes/no
    /// buttons.
    /// </summary>
    private AlertButtonType m_AlertBtnType;
    /// <summary>
    /// Run by the confirm or ok button, while the cancel callback is run by the cancel button. Both
    /// are cleared when a new alert is shown or when they run.
    /// </summary>
    private System.Action m_ConfirmCallback = null;
    private System.Action m_CancelCallback = null;

    /// <summary>
    /// All tweens on this object, replayed from the start each time the alert is shown.
    /// </summary>
    private UITweener[] m_Tweens;

    private void Awake()
    {
        Messenger.AddListener<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, ShowAlertNotice);
        Messenger.MarkAsPermanent(Constants.NOTIFICATION_SHOW_ALERT_NOTICE);
        Messenger.AddListener<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, ShowAlertNoticeWithCallback);
        Messenger.MarkAsPermanent(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK);
        Messenger.AddListener<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CALLBACK, ShowAlertYesNoWithCallback);
        Messenger.MarkAsPermanent(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CALLBACK);
        Messenger.AddListener<string, System.Action, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CANCEL_CALLBACK, ShowAlertYesNoCancelWithCallback);
        Messenger.MarkAsPermanent(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CANCEL_CALLBACK);
        Messenger.AddListener<bool>(Constants.NOTIFICATION_ALERT_SET_ACTIVE, SetActive);
        Messenger.MarkAsPermanent(Constants.NOTIFICATION_ALERT_SET_ACTIVE);

        UISprite bg = transform.FindChild("bg").GetComponent<UISprite>();

        m_Tweens = GetComponents<UITweener>();
    }

    private void OnDestroy()
    {
        // Removes each of the five listeners added in Awake.
        Messenger.RemoveListener<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, ShowAlertNotice);
        Messenger.RemoveListener<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, ShowAlertNoticeWithCallback);
        Messenger.RemoveListener<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CALLBACK, ShowAlertYesNoWithCallback);
        Messenger.RemoveListener<string, System.Action, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CANCEL_CALLBACK, ShowAlertYesNoCancelWithCallback);
        Messenger.RemoveListener<bool>(Constants.NOTIFICATION_ALERT_SET_ACTIVE, SetActive);
    }

    private void ShowAlertNotice(string notice)
    {
        m_AlertType = AlertType.Notice;
        m_AlertBtnType = AlertButtonType.Notice;

        // Clearing both drops callbacks left from an earlier alert, so a plain notice runs nothing
        // on OK.
        m_ConfirmCallback = null;
        m_CancelCallback = null;

        // Broadcasting lets every listener of this notification react, not only SetActive.
        // Children are activated before the label text is set.
        Messenger.Broadcast<bool>(Constants.NOTIFICATION_ALERT_SET_ACTIVE, true);

        foreach (Transform child in transform)
        {
            switch (child.name)
            {
                case "Label":
                    child.GetComponent<UILabel>().text = notice;
                    break;
            }
        }
    }

    private void ShowAlertNoticeWithCallback(string notice, System.Action callback)
    {
        // Order matters here. ShowAlertNotice nulls the callbacks, so the callback must be
        // assigned after it, not before.
        ShowAlertNotice(notice);
        m_ConfirmCallback = callback;
    }

    private void ShowAlertYesNoWithCallback(string notice, System.Action callback)
    {
        // A yes/no prompt without a cancel action, so cancel then only hides the alert.
        ShowAlertYesNoCancelWithCallback(notice, callback, null);
    }

    private void ShowAlertYesNoCancelWithCallback(string notice, System.Action confirmCallback, System.Action cancelCallback)
    {
        m_ConfirmCallback = confirmCallback;
        m_CancelCallback = cancelCallback;

        // None keeps OnClickOut from dismissing the prompt, so the user must pick a button.
        m_AlertType = AlertType.None;
        m_AlertBtnType = AlertButtonType.YesNo;

        Messenger.Broadcast<bool>(Constants.NOTIFICATION_ALERT_SET_ACTIVE, true);

        foreach (Transform child in transform)
        {
            switch (child.name)
            {
                case "Label":
                    child.GetComponent<UILabel>().text = notice;
                    break;
            }
        }
    }

    private void ConfirmBtnClicked()
    {
        // The alert is hidden first, so an alert shown by the callback is not hidden right after.
        // The callback is copied and cleared before the call, which keeps any new callback it
        // sets.
        Messenger.Broadcast<bool>(Constants.NOTIFICATION_ALERT_SET_ACTIVE, false);

        if (m_ConfirmCallback != null)
        {
            System.Action callback = m_ConfirmCallback;
            m_ConfirmCallback = null;
            callback();
        }
    }

    private void CancelBtnClicked()
    {
        // There is no hide broadcast here, because AlertButton already deactivated the alert's
        // children before sending this message.
        if (m_CancelCallback != null)
        {
            System.Action callback = m_CancelCallback;
            m_CancelCallback = null;
            callback();
        }
    }

    private void OkBtnClicked()
    {
        // Uses the same copy, clear and invoke order as ConfirmBtnClicked. For an ok click,
        // AlertButton has already hidden the children.
        if (m_ConfirmCallback != null)
        {
            System.Action callback = m_ConfirmCallback;
            m_ConfirmCallback = null;
            callback();
        }
    }

    private void SetActive(bool active)
    {
        if (active)
        {
            // With button type None nothing is revealed here, though the tweens below still
            // restart.
            switch (m_AlertBtnType)
            {
                case AlertButtonType.YesNo:
                    foreach (Transform child in transform)
                    {
                        if (child.name != "btn-ok")
                        {
                            child.gameObject.SetActive(true);

                            UISprite panel = child.GetComponent<UISprite>();
                            if (panel)
                            {
                                panel.MakePixelPerfect();
                            }
                        }
                        else
                        {
                            child.gameObject.SetActive(false);
                        }
                    }
                    break;

                case AlertButtonType.Notice:
                    foreach (Transform child in transform)
                    {
                        if (child.name != "btn-yesno-1" && child.name != "btn-yesno-2")
                        {
                            child.gameObject.SetActive(true);

                            UISprite panel = child.GetComponent<UISprite>();
                            if (panel)
                            {
                                panel.MakePixelPerfect();
                            }
                        }
                        else
                        {
                            child.gameObject.SetActive(false);
                        }
                    }
                    break;
            }

            // Calling ResetToBeginning before PlayForward makes every show animate from the start,
            // even if the previous tween had not finished.
            for (int i = 0; i < m_Tweens.Length; i++)
            {
                m_Tweens[i].ResetToBeginning();
                m_Tweens[i].PlayForward();
            }
        }
        else
        {
            // Hiding deactivates every child, including the label and all buttons.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    public void OnClickOut()
    {
        if (m_AlertType != AlertType.None)
        {
            Messenger.Broadcast<bool>(Constants.NOTIFICATION_ALERT_SET_ACTIVE, false);

            // The type is copied so the switch below still sees it after the fields are reset.
            AlertButtonType btnType = m_AlertBtnType;
            // Reset before the callback, so a second outside click does nothing until another alert
            // is shown, and an alert the callback shows keeps its own types.
            m_AlertType = AlertType.None;
            m_AlertBtnType = AlertButtonType.None;

            switch (btnType)
            {
                case AlertButtonType.YesNo:
                    CancelBtnClicked();
                    break;
                case AlertButtonType.Notice:
                    // An outside click on a notice counts as pressing OK and runs its callback.
                    OkBtnClicked();
                    break;
            }
        }
    }
}
