using UnityEngine;

/// <summary>
/// The payment screen: lists the packs the server offers for Global.PaymentState, each named by
/// its price (Constants.DICT_GEM_PACK_MAPPING). Loading goes away once the list has arrived.
/// </summary>
public class PaymentScene : MonoSingleton<PaymentScene>
{
    public UIGrid m_Grid;
    public GameObject m_ItemPrefab;

    void Start()
    {
        DisplayItems();
    }

    /// <summary>
    /// Asks the server for the packs of the current payment state and lists them again.
    /// </summary>
    public void DisplayItems()
    {
        MonoSingleton<ServerHelper>.Instance.Post("payment/items", (JSONObject requestJSON, string error) =>
        {
            // The screen is up once the server answered, even with a refusal.
            Global.DestroyLoadingImmediate |= error == null;
            if (ServerHelper.Failed(requestJSON, error, DisplayItems))
            {
                return;
            }
            foreach (Transform old in m_Grid.transform)
            {
                old.gameObject.SetActive(false);
                Destroy(old.gameObject);
            }
            int index = 0;
            foreach (JSONObject pack in requestJSON["items"].list)
            {
                GameObject row = NGUITools.AddChild(m_Grid.gameObject, m_ItemPrefab);
                row.name = "Item" + index++;
                string price = ((int)pack["price"].f).ToString();
                row.GetComponent<UILabel>().text = string.Format(Localization.Get("Payment Item"), Constants.DICT_GEM_PACK_MAPPING[price], price, (int)pack["gem"].f);
            }
            m_Grid.repositionNow = true;
        }, null, "state", Global.PaymentState);
    }
}
