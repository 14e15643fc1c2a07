using UnityEngine;

/// <summary>
/// A mark shown when its notification is broadcast, e.g. the map's arena and free-box badges.
/// </summary>
public class NotificationBadge : MonoBehaviour
{
    public string m_Notification;
    public GameObject m_Mark;

    void Awake()
    {
        Messenger.AddListener(m_Notification, Show);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(m_Notification, Show);
    }

    void Show()
    {
        m_Mark.SetActive(true);
    }
}
