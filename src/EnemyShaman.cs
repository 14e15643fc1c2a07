/*
 * Shaman ranged mob using the Shaman settings with a 6 s shot cooldown. Its projectile homes on
 * TargetPosition at 5.3 units per second for up to DELAY_TIME_ATK - 2 = 4 s, or until isTrigger is
 * set. If the shaman dies mid-flight, the projectile keeps its last direction and faces a point 20
 * units ahead, and afterwards it returns to m_InitPos.
 */
using System.Collections;
using UnityEngine;

public class EnemyShaman : EnemyRange
{
    protected override void _Awake()
    {
        base._Awake();
        DELAY_TIME_ATK = 6f;
    }

    public override EnemyData GetSetting()
    {
        return ModelEnemy.GetEnemyConfig("Shaman",Level);
    }

    protected override void Shot()
    {
        StartCoroutine(Shot(DELAY_TIME_ATK-2));
    }

    IEnumerator Shot(float duration)
    {
        m_ProjectileTrigger.isTrigger = false;
        Vector3 direction = CurrentDirection;
        Vector3 target = TargetPosition;

        while (duration > 0 && !m_ProjectileTrigger.isTrigger)
        {
            if (CState != CharState.Dead)
            {
                direction = (TargetPosition - m_Projectile.localPosition).normalized;
                target = TargetPosition;
            }
            else
            {
                target = TargetPosition + direction * 20f;
            }
            m_Projectile.Move(direction * 5.3f * Time.fixedDeltaTime);
            m_Projectile.LookAtTarget(target);
            duration -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        m_Projectile.localPosition = m_InitPos;
    }
}
