/*
 * Shows the downloaded banner once per run, unless today's day of the month matches the "Banner"
 * value saved by the do-not-show toggle. The static fields keep their values across scene loads.
 */
using UnityEngine;

public class MainMenuBanner : MonoBehaviour {

	public static bool showed = false;
	public static WWW BannerImageWWW = null;
	private bool justStart = true;

	// Use this for initialization
	void Start () {
		// Only the day of the month is compared, so a value saved on the 5th also hides the banner
		// on the 5th of later months.
		if (System.DateTime.Now.Day == PlayerPrefsX.GetInt("Banner", 0)) {
			showed = true;
		}
		if (BannerImageWWW == null || showed) {
			CloseBanner();
		} else {
			GetComponent<UITexture>().mainTexture = BannerImageWWW.texture;
			showed = true;
		}
	}

	public void CloseBanner() {
		gameObject.SetActive(false);
	}

	private void OnClick() {
		CloseBanner();
		float time = Time.timeSinceLevelLoad;
		Application.OpenURL("fb://page/000000000000000");
		if (Time.timeSinceLevelLoad - time <= 1) {
			Application.OpenURL("https://www.facebook.com/examplegamepage");
		}
	}

	public void OnNotShowClick(GameObject obj) {
		// Ignores the first toggle callback, so the initial event does not write the preference.
		if (justStart) {
			justStart = false;
			return;
		}
		UIToggle toggle = obj.GetComponent<UIToggle>();
		if (toggle.value) {
			PlayerPrefsX.SetInt("Banner", System.DateTime.Now.Day);
		} else {
			PlayerPrefsX.DeleteKey("Banner");
		}
	}
}
