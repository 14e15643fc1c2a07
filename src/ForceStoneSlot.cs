/*
 * Inspector-set references to a stone prefab and upgrade button.
 */
using UnityEngine;

public class ForceStoneSlot : MonoBehaviour
{
	public GameObject m_StonePrefab;
	public GameObject m_UpgradeBtn;
}
