using UnityEngine;

/// <summary>
/// Opens the quest panel under the UI parent; the panel calls PanelExit when it closes, and the
/// button can open it again.
/// </summary>
public class QuestBtn : MonoBehaviour
{
    public GameObject m_QuestPanel;
    public GameObject m_Parent;

    private GameObject m_Panel;

    void OnClick()
    {
        if (m_Panel != null) return;
        m_Panel = NGUITools.AddChild(m_Parent, m_QuestPanel);
        m_Panel.GetComponent<QuestPanel>().m_QBtn = this;
    }

    public void PanelExit()
    {
        m_Panel = null;
    }
}
