/*
 * Demon boar melee mob using the DemonBoar settings; AttackTime is the sum of its three attack
 * clip lengths and is set before base _Awake runs.
 */
using UnityEngine;

public class EnemyBoar : Mob
{
    protected override void _Awake()
    {
        AttackTime = m_Animation["pre-atk"].length + m_Animation["attack"].length + m_Animation["post-atk"].length;
        base._Awake();
    }

    public override EnemyData GetSetting()
    {
        return ModelEnemy.GetEnemyConfig("DemonBoar",Level);
    }
}
