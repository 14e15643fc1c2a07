using UnityEngine;

/// <summary>
/// The message panel shown while the config files are checked and downloaded.
/// </summary>
public class LoadingHUD : MonoBehaviour
{
    public GameObject m_Panel;
    public UILabel m_Label;

    public void showHUD()
    {
        m_Panel.SetActive(true);
    }

    public void hideHUD()
    {
        m_Panel.SetActive(false);
    }

    public void setText(string text)
    {
        m_Label.text = text;
    }
}
