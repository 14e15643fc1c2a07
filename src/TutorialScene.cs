/*
 * Steps through five tutorial prompts, each a numbered sprite with text from a '~'-separated
 * localized string, shown after a delay. NextTut hides the prompt and schedules the next, and
 * after the fifth enables the skill arrow and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class TutorialScene : MonoSingleton<TutorialScene>
{
    int m_ScriptOrder;
    string[] m_Scripts;
    public UISprite m_Image;
    public UILabel m_Label;

    void Start()
    {
        m_ScriptOrder = 0;
        m_Scripts = Localization.Get("tutorial-scene-1").Split('~');
        
        StartCoroutine(ActivateTut(4f));
    }

    void SetActive(bool value)
    {
        m_Image.gameObject.SetActive(value);
    }

    IEnumerator ActivateTut(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Sprite names are 1-based: script 0 shows sprite "1".
        m_Image.spriteName = (m_ScriptOrder + 1).ToString();
        m_Label.text = m_Scripts[m_ScriptOrder];
        if(!m_Image.gameObject.activeSelf)
            SetActive(true);
    }

    public void NextTut()
    {
        SetActive(false);
        m_ScriptOrder++;
        // The count of five is fixed here and does not follow the number of '~' parts.
        if (m_ScriptOrder < 5) // number of scripts
            StartCoroutine(ActivateTut(7f));
        else
        {
            TutSkillArrow.Instance.Enable(true);
            Destroy(gameObject);
        }
    }
}
