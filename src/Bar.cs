using UnityEngine;

/// <summary>
/// A health or progress bar: Adjust shows a ratio from 0 (empty) to 1 (full).
/// </summary>
public class Bar : MonoBehaviour
{
    public UIProgressBar m_Progress;

    public virtual void Adjust(float ratio)
    {
        if (m_Progress == null)
        {
            m_Progress = GetComponent<UIProgressBar>();
        }
        m_Progress.value = Mathf.Clamp01(ratio);
    }
}
