/*
 * Freezes game time while the tutorial button is shown. A click unfreezes time, plays the button
 * sound and moves the tutorial to the next step.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour {
    public AudioClip m_BtnSound;

    void OnEnable()
    {
        Time.timeScale = 0;
    }

    void OnClick()
    {
        Time.timeScale = 1;
        audio.PlayOneShot(m_BtnSound);
        MonoSingleton<TutorialScene>.Instance.NextTut();
    }
}
