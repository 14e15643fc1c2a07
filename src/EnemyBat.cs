/*
 * Bat demon ranged enemy using the BatDemon settings; it waits AttackTime plus one idle clip
 * length between shots and flies its projectile in a straight line along CurrentDirection.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("3War/Character/EnemyBat")]
public class EnemyBat : EnemyRange
{
    protected override void _Awake() {
        base._Awake();
        // Example: a 1.5 s attack and a 1 s idle clip allow the next shot 2.5 s after the last
        // one.
        DELAY_TIME_ATK = AttackTime + m_Animation["idle"].length;
    }

    public override EnemyData GetSetting() {
        return ModelEnemy.GetEnemyConfig("BatDemon",Level);
    }

    protected override void Shot()
    {
        StartCoroutine(Shot(CurrentDirection, 0.15f, 2));
    }

    protected virtual IEnumerator Shot(Vector3 direction, float distance, float duration)
    {
        m_Projectile.rotation = Quaternion.LookRotation(direction) * ProjectilePrefab.rotation;
        m_ProjectileTrigger.isTrigger = false;
        // Each fixed step moves the projectile 0.15 units until the duration of 2 is used up or
        // isTrigger becomes true, and then it is parked back at m_InitPos.
        while (duration >= 0 && !m_ProjectileTrigger.isTrigger)
        {
            yield return new WaitForFixedUpdate();
            duration -= Time.fixedDeltaTime;
            m_Projectile.localPosition += direction * distance;
        }

        m_Projectile.localPosition = m_InitPos;
    }
}
