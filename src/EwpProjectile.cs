/*
 * Enemy projectile: reports every collider's tag to its user for damage, and flags isTrigger only
 * on Player or Carriage.
 */
using UnityEngine;

[AddComponentMenu("3War/Weapon/EwpProjectile")]
public class EwpProjectile : WeaponProjectile
{
    protected virtual void OnTriggerEnter(Collider other)
    {
        user.DealDamage(other.tag);
        if(other.CompareTag("Player") || other.CompareTag("Carriage")) {
            isTrigger = true;
        }
    }
}
