using UnityEngine;

public class QuestClaimReward : MonoBehaviour
{
    public void DisplayTreasure(string currency, int value) { }
    public void DisplayMisc(MiscItem misc) { }
}
