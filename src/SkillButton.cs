using UnityEngine;

/// <summary>
/// One of the stage's skill buttons; m_Index is its equipped slot. A click casts the skill, and a
/// cast that started the cooldown shows the button's "Disable" overlay, which PlayerSkillController
/// then fills and hides.
/// </summary>
public class SkillButton : MonoBehaviour
{
    public int m_Index;
    public UISprite m_Sprite;
    public UITweener m_Tween;

    void OnClick()
    {
        PlayerSkillController controller = MonoSingleton<PlayerSkillController>.Instance;
        controller.UseSkill(m_Index);
        if (controller.m_System.m_CdTime[m_Index] > 0)
        {
            transform.FindChild("Disable").gameObject.SetActive(true);
        }
    }
}
