/*
 * Routes a click on an alert button to its parent object by name. Cancel and ok first hide every
 * sibling, then send the matching handler message.
 */
using UnityEngine;

public class AlertButton : MonoBehaviour 
{
    public string m_buttonName;

	// Use this for initialization
    void Start() { }

    void OnClick()
    {
        switch (m_buttonName)
        {
            case "cancel":
                foreach( Transform child in transform.parent )
                {
                    child.gameObject.SetActive(false);
                }
                transform.parent.SendMessage("CancelBtnClicked", SendMessageOptions.DontRequireReceiver);
                break;
            case "confirm":
                // Confirm hides nothing here. AlertView's ConfirmBtnClicked hides the alert itself
                // through the set-active broadcast.
                transform.parent.SendMessage("ConfirmBtnClicked", SendMessageOptions.DontRequireReceiver);
                break;
            case "ok":
                foreach( Transform child in transform.parent )
                {
                    child.gameObject.SetActive(false);
                }
                transform.parent.SendMessage("OkBtnClicked", SendMessageOptions.DontRequireReceiver);
                break;
        }
    }
}
