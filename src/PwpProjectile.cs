/*
 * Player projectile that sets isTrigger on touching user.TargetTag colliders.
 */
using UnityEngine;

public class PwpProjectile : WeaponProjectile
{
    void OnTriggerEnter(Collider other) {
        if(other.CompareTag(user.TargetTag)){
            isTrigger = true;
        }
    }
}
