/*
 * Base Unity component for weapons, recording which Character is using it.
 */
using UnityEngine;

[AddComponentMenu("3War/Weapon/Weapon")]
public class Weapon : MonoBehaviour {
	public Character user;
}
