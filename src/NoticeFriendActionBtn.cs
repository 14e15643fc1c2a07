using UnityEngine;

public class NoticeFriendActionBtn : MonoBehaviour
{
    public string m_FriendID;
    public string m_OwnCharacterID;
}
