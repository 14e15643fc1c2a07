/*
 * Young buffalo melee mob using the YoungBuffalo settings; AttackTime is the sum of its three
 * attack clip lengths and is set after base _Awake runs.
 */
using UnityEngine;

[AddComponentMenu("3War/Character/EnemyYoung")]
public class EnemyYoung : Mob
{
    EnemyData m_Data;

    protected override void _Awake()
    {
        base._Awake();
        AttackTime = m_Animation["pre-atk"].length + m_Animation["attack"].length + m_Animation["post-atk"].length;
    }

    public override EnemyData GetSetting()
    {
        return ModelEnemy.GetEnemyConfig("YoungBuffalo",Level);
    }
}
