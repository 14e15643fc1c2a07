using UnityEngine;

/// <summary>
/// The ring under the player that flashes in a colour when something is picked up or earned.
/// </summary>
public class CircleEffect : MonoBehaviour
{
    public Color m_Color = Color.white;
    public ParticleSystem m_Effect;

    public void SetColor(Color color)
    {
        m_Color = color;
        if (m_Effect != null)
        {
            m_Effect.startColor = color;
        }
    }

    public void StartAnimation()
    {
        if (m_Effect != null)
        {
            m_Effect.Play();
        }
    }
}
