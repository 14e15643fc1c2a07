/*
 * Replays the scale tween from its start each time the label is enabled.
 */
using UnityEngine;

public class DamLabel : MonoBehaviour {
    public TweenScale m_Tween;
    
    void OnEnable()
    {
        m_Tween.ResetToBeginning();
        m_Tween.PlayForward();
    }
}
