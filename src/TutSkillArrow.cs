using UnityEngine;

/// <summary>
/// The arrow that points at the skill buttons once the tutorial pages are done.
/// </summary>
public class TutSkillArrow : MonoSingleton<TutSkillArrow>
{
    public GameObject m_Arrow;

    public void Enable(bool value)
    {
        m_Arrow.SetActive(value);
    }
}
