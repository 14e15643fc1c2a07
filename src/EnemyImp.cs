/*
 * Imp melee mob using the Imp settings; its AttackTime is the sum of the pre-atk, attack and
 * post-atk clip lengths and is set before base _Awake runs.
 */
using UnityEngine;

[AddComponentMenu("3War/Character/EnemyImp")]
public class EnemyImp : Mob
{
    protected override void _Awake()
    {
        AttackTime = m_Animation["pre-atk"].length + m_Animation["attack"].length + m_Animation["post-atk"].length;
        base._Awake();
    }

    public override EnemyData GetSetting()
    {
        return ModelEnemy.GetEnemyConfig("Imp",Level);
    }
}
