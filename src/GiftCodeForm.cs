using UnityEngine;

/// <summary>
/// The gift code form's reward view.
/// </summary>
public class GiftCodeForm : MonoSingleton<GiftCodeForm>
{
    public void ReceiveReward(JSONObject rewardJSON) { }
}
