using UnityEngine;

/// <summary>
/// The pop-up a quest claim shows over the quest panel: the reward's icon and amount. A click
/// closes it.
/// </summary>
public class QuestClaimReward : MonoBehaviour
{
    public UISprite m_Icon;
    public UILabel m_Amount;

    public void DisplayTreasure(string currency, int value)
    {
        m_Icon.spriteName = "icon-" + currency;
        m_Amount.text = "x" + value;
    }

    public void DisplayMisc(MiscItem misc)
    {
        m_Icon.spriteName = "icon-" + misc.SpriteName.Replace(" ", string.Empty).ToLower();
        m_Amount.text = misc.Name;
    }

    void OnClick()
    {
        gameObject.SetActive(false);
    }
}
