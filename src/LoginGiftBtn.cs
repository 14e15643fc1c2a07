/*
 * Clicking adds the login gift panel under the given parent and hides the exclamation marker.
 */
using UnityEngine;

public class LoginGiftBtn : MonoBehaviour {
	public GameObject m_Exclamination;
	public GameObject m_LoginGiftPanel;
	public GameObject m_LoginGiftParent;

	private bool clicked = false;

	private void OnClick() {
		NGUITools.AddChild(m_LoginGiftParent, m_LoginGiftPanel);
		m_Exclamination.SetActive(false);
		clicked = true;
	}
}
