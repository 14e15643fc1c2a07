using UnityEngine;

/// <summary>
/// The gift code form's reward view: lists what a redeemed code gave (the answer's gold, gem and
/// honor amounts) and adds it to the account.
/// </summary>
public class GiftCodeForm : MonoSingleton<GiftCodeForm>
{
    public UILabel m_RewardLabel;

    public void ReceiveReward(JSONObject rewardJSON)
    {
        m_RewardLabel.text = string.Empty;
        Account account = Account.Instance;
        account.Gold += Given(rewardJSON, "gold");
        account.Gem += Given(rewardJSON, "gem");
        account.Honor += Given(rewardJSON, "honor");
        Messenger.Broadcast(Constants.NOTIFICATION_REFRESH_MONEY_STAT);
    }

    /// <summary>Adds the amount's line to the list (none for 0) and returns it.</summary>
    int Given(JSONObject rewardJSON, string key)
    {
        int amount = (int)rewardJSON[key].f;
        if (amount == 0)
        {
            return 0;
        }
        m_RewardLabel.text += (m_RewardLabel.text.Length > 0 ? "\n" : string.Empty) + Localization.Get(key) + " x" + amount;
        return amount;
    }
}
