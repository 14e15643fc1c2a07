/*
 * Handles the bag panel's action buttons, each identified by m_btnName. A click runs the matching
 * BagSys or ForcePanel action for the selected item slot. Messenger notifications enable or
 * disable the buttons, either by name or all at once. Selling goes through a yes/no alert, and the
 * sale runs only if the user confirms.
 */
using UnityEngine;

public class BagButton : MonoBehaviour 
{
    public string m_btnName;

    // Use this for initialization
    void Start()
    {
        // Every bag button receives this notification, and Disable filters it by name. Both
        // listeners are removed in OnDestroy.
        Messenger.AddListener<bool, string>(Constants.NOTIFICATION_DISABLE_BAG_BUTTON, Disable);
        Messenger.AddListener(Constants.NOTIFICATION_DISABLE_ALL_BAG_BUTTON,DisableAll);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<bool, string>(Constants.NOTIFICATION_DISABLE_BAG_BUTTON, Disable);
        Messenger.RemoveListener(Constants.NOTIFICATION_DISABLE_ALL_BAG_BUTTON,DisableAll);
    }

    void OnClick()
    {
        switch (m_btnName)
        {
            case "info":
                MonoSingleton<BagSys>.Instance.ViewItemInfo();
                break;
            case "equip":
                MonoSingleton<BagSys>.Instance.EquipItem();
                break;
            case "sell":
                // Sell and upgrade need a selected slot in the item-slot toggle group. With none
                // selected, the click does nothing.
                if (UIToggle.GetActiveToggle(Constants.GROUP_ITEM_SLOT) != null)
                {
                    SellItem();
                }
                break;
            case "upgrade":
                if (UIToggle.GetActiveToggle(Constants.GROUP_ITEM_SLOT) != null)
                {
                    MonoSingleton<ForcePanel>.Instance.SetItemForce(UIToggle.GetActiveToggle(Constants.GROUP_ITEM_SLOT).gameObject);
                }
                break;
            case "buy-slot":
                MonoSingleton<BagSys>.Instance.BuyItemSlot();
                break;
        }
    }

    private void Disable(bool value,string btnName)
    {
        if(btnName == m_btnName)
        {
            if(value)
            {
                // Turning the collider off as well keeps the disabled button from receiving
                // clicks. Passing false re-enables both the button and the collider.
                GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled,true);
                collider.enabled = false;
            }
            else
            {
                GetComponent<UIButton>().SetState(UIButtonColor.State.Normal,true);
                collider.enabled = true;
            }
        } 
    }

    private void DisableAll()
    {
        // buy-slot stays usable, so slots can still be bought while every other action is blocked.
        if(m_btnName != "buy-slot")
        {
            GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled,true);
            collider.enabled = false;
        }
    }

    private void SellItem()
    {
        string notice = string.Empty;

        ItemSlotView view = UIToggle.GetActiveToggle(Constants.GROUP_ITEM_SLOT).GetComponent<ItemSlotView>();

        // The name comes from whichever data the slot holds, checked in order: equipment, then
        // misc item, then avatar.
        if (view.itemData != null)
        {
            notice = Localization.Get("Bag Sell Item") + " " + view.itemData.data.Name.DisplayNameWithRarity(view.itemData.Star);
        }
        else if (view.miscItemData != null)
        {
            notice = Localization.Get("Bag Sell Item") + " " + view.miscItemData.Name.DisplayMiscName();
        }
        else if (view.avatarData != null)
        {
            notice = Localization.Get("Bag Sell Item") + " " + view.avatarData.Name.DisplayNameWithColor(6);
        }

        // BagSys.SellItem runs only on confirm; declining just closes the alert.
        Messenger.Broadcast<string,System.Action>(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CALLBACK, notice,()=>{
            MonoSingleton<BagSys>.Instance.SellItem();
        });
    }
}
