using UnityEngine;

public class WeaponProjectile : Weapon {

	/// <summary>
	/// Hidden from the Inspector, yet still serialized because the field stays public.
	/// </summary>
	[HideInInspector]
	public bool isTrigger;		// Is this projectile used as a trigger detector?
}
