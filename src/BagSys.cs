using UnityEngine;

public class BagSys : MonoSingleton<BagSys>
{
    public void ViewItemInfo() { }
    public void EquipItem() { }
    public void SellItem() { }
    public void BuyItemSlot() { }
}
