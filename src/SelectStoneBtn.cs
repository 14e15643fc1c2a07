/*
 * Holds code-assigned stone data; clicking plays m_BtnSound through its AudioSource.
 */
using UnityEngine;

public class SelectStoneBtn : MonoBehaviour
{
	public AudioClip m_BtnSound;

    [HideInInspector]
    public MiscItem stoneData;

	void OnClick()
	{
		audio.PlayOneShot(m_BtnSound);
	}
}
