using UnityEngine;

/// <summary>
/// An ally's own chaos gauge, filled by the chaos stones it picks up.
/// </summary>
public class AIChaos : MonoBehaviour
{
    public Player m_Player;
    int m_Points;
    bool m_Active;

    public void AbsorbChaosPower(int points)
    {
        if (m_Active)
        {
            return;
        }
        m_Points = ChaosSystem.Fill(m_Points, points, null);
        if (m_Points >= ChaosSystem.MAX_CHAOS_POINT)
        {
            m_Active = true;
            StartCoroutine(ChaosSystem.ChaosMode(m_Player, this));
        }
    }

    void Exit()
    {
        if (m_Active)
        {
            ChaosSystem.EndChaos(m_Player);
        }
        m_Active = false;
        m_Points = 0;
    }
}
