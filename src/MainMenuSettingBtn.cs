/*
 * Clicking shows the settings form; Exit hides it.
 */
using UnityEngine;

public class MainMenuSettingBtn : MonoBehaviour {

	public GameObject m_Form;

	void OnClick() {
		m_Form.SetActive(true);
	}

	public void Exit() {
		m_Form.SetActive(false);
	}
}
