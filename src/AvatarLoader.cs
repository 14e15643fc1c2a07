/*
 * Sets this sprite to the player's class avatar on start, so class value Mage gives
 * avatar/avatar-mage.
 */
using UnityEngine;

public class AvatarLoader : MonoBehaviour 
{
    private UISprite m_Avatar;

	// Use this for initialization
	void Start () 
    {
        m_Avatar = GetComponent<UISprite>();
        m_Avatar.spriteName = "avatar/avatar-" + MonoSingleton<GameScene>.Instance.getPlayer.CharClass.ToString().ToLower();
	}
}
