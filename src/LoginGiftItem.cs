/*
 * Fills one gift cell: an icon from the gift's name or type, the amount, and a day label coloured
 * and masked by comparing its day with the account's gift day.
 */
using UnityEngine;

public class LoginGiftItem : MonoBehaviour {

	public UISprite m_Icon;
	public UILabel m_Amount;
	public UILabel m_Day;
	public GameObject m_Mask;
	public GameObject m_Grow;

	public void PopulateLoginGift(LoginGiftStruct lgs) {
		if (lgs.Name != null) {
			// Removes spaces and lowercases, so "Soul Stone" becomes "icon-soulstone".
			m_Icon.spriteName = "icon-" + lgs.Name.Replace(" ", string.Empty).ToLower();
		} else {
			m_Icon.spriteName = "icon-" + lgs.Type.Replace(" ", string.Empty).ToLower();
		}
		m_Amount.text = "x" + lgs.Amount;
		if (lgs.Day < Account.Instance.loginGiftDay) {
			m_Day.text = "[00ffde]" + Localization.Get("Day") + " " + lgs.Day + "[-]";
		} else if (lgs.Day > Account.Instance.loginGiftDay) {
			m_Day.text = "[ffcc00]" + Localization.Get("Day") + " " + lgs.Day + "[-]";
			m_Mask.SetActive(true);
		} else {
			m_Day.text = "[00ffde]" + Localization.Get("Day") + " " + lgs.Day + "[-]";
			// Today's cell glows if the gift can be claimed, otherwise it is masked.
			if (Account.Instance.canReceiveLoginGift) {
				m_Grow.SetActive(true);
			} else {
				m_Mask.SetActive(true);
			}
		}
	}
}
