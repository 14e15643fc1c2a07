/*
 * Hides the parent object, which closes the panel the button sits in.
 */
using UnityEngine;

internal class EngagementCloseBtn : MonoBehaviour {

    void OnClick()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
