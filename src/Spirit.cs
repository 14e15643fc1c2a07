/*
 * Weapon that only records in isTrigger contact with a collider carrying user.TargetTag; deals no
 * damage itself.
 */
using UnityEngine;

public class Spirit : Weapon
{
    [HideInInspector]
    public bool isTrigger;
    [HideInInspector]
    public Collider m_Collider;

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag(user.TargetTag))
        {
            isTrigger = true;
        }
    }
}
