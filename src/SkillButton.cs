using UnityEngine;

/// <summary>
/// One of the stage's skill buttons; m_Index is its equipped slot. A click casts the skill;
/// PlayerSkillController shows, fills and hides the button's "Disable" overlay.
/// </summary>
public class SkillButton : MonoBehaviour
{
    public int m_Index;
    public UISprite m_Sprite;
    public UITweener m_Tween;

    void OnClick()
    {
        MonoSingleton<PlayerSkillController>.Instance.UseSkill(m_Index);
    }
}
