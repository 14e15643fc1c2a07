/*
 * If the tutorial is showing when this object starts, it turns off the object's UIDragScrollView,
 * if one exists, so the view can't be dragged.
 */
using UnityEngine;
public class DisableScrollViewIfPlayingTutorial : MonoBehaviour {

	void Start () {
        if (Global.tutorialIsDisplayed)
        {
            UIDragScrollView scrollView = GetComponent<UIDragScrollView>();
            if (scrollView != null)
                scrollView.enabled = false;
        }
	}
}
