/*
 * When it hits a Player-tagged collider, the owning Enemy targets the player indexed by that
 * collider's name and deals damage.
 */
using UnityEngine;

public class CoopEnemyProjectile : EwpProjectile {
	private Enemy m_Enemy;
	
	private void Start(){
		m_Enemy = (Enemy)user;
	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player")){
			isTrigger = true;
			m_Enemy.SetTarget(Global.m_Players[int.Parse(other.name)]);
			m_Enemy.DealDamage("Player");
		}
	}
}
