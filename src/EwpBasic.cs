using UnityEngine;

/// <summary>
/// Enemy weapon.
/// Inherit this class to define melee attacks
/// </summary>
[AddComponentMenu("3War/Weapon/EwpBasic")]
public class EwpBasic : Weapon
{
    /// <summary>
    /// When the weapon hits its target, tell the user
    /// </summary>
    protected virtual void OnTriggerEnter(Collider other)
    {
        // Runs for every trigger entry, whatever the tag; only the tag is passed on.
        user.DealDamage(other.tag);
    }
}
