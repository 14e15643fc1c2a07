using UnityEngine;

public class NoticeReceiveGiftBtn : MonoBehaviour
{
    public string giftID;
}
