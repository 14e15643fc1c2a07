/*
 * Restarts every tweener on this object from its beginning each time the object is enabled, using
 * the list gathered once in Awake.
 */
using UnityEngine;

public class ResetTween : MonoBehaviour
{
    UITweener[] mTweens;

    void Awake () {
        mTweens = GetComponents<UITweener>();
    }
    void OnEnable()
    {
        for (int i = 0; i < mTweens.Length; ++i)
        {
            mTweens[i].ResetToBeginning();
            mTweens[i].PlayForward();
        }
    }
}
