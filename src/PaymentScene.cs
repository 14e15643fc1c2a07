using UnityEngine;

public class PaymentScene : MonoSingleton<PaymentScene>
{
    public void DisplayItems() { }
}
