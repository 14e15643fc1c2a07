using UnityEngine;

/// <summary>
/// What the hero picks up on a story stage, and reviving for gems.
/// </summary>
public class RewardSystem : MonoSingleton<RewardSystem>
{
    public AudioSource m_ItemSound;
    public int ReviveGem = 5;

    public void PickGold() { }
    public void PickGem(int amount) { }
    public void PickChest(int amount) { }
    public void Revive() { }
}
