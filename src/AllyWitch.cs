/*
 * Ally variant whose attack effect, weapon orbs and weapon audio all go through the attached
 * WitchController.
 */
using UnityEngine;
using Globals;

public class AllyWitch : AllyPlayer {
	
	public WitchController m_Witch;

	protected override void ActivateAttackEffect()
	{
		m_Witch.ActiveEffect();
	}
	
    protected override void OnAttackState()
    {
		m_Motor.FreezeRotation();
		// While attacking it moves opposite its facing.
		Move(-CurrentDirection, 1);
	}

	protected override void LoadWeapon()
	{
		m_Witch.LoadOrbs(GetItem("weapon"));
		m_WeaponAudio = m_Witch.m_HandLeft.audio;
	}
}
