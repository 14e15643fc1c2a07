/*
 * Mummy melee mob using the Mummy settings. Whenever AttackEffect runs after a hit, it also asks
 * StatusManagerSystem to poison PlayerComp with the arguments 5 and 0.02.
 */
using UnityEngine;

[AddComponentMenu("3War/Character/EnemyMummy")]
public class EnemyMummy : Mob
{
    protected override void _Awake()
    {
        AttackTime = m_Animation["pre-atk"].length + m_Animation["attack"].length + m_Animation["post-atk"].length;
        base._Awake();
    }

    public override EnemyData GetSetting()
    {
        return ModelEnemy.GetEnemyConfig("Mummy",Level);
    }

    protected override void AttackEffect()
    {
        base.AttackEffect();
        MonoSingleton<StatusManagerSystem>.Instance.InfectPoison(PlayerComp, 5, 0.02f);
    }
}
