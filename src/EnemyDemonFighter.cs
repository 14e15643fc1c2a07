/*
 * Demon fighter with a two-stage melee attack. AttackTrigger first plays the weapon swing once the
 * pre-atk clip has passed. After pre-atk plus attack, it moves a ground-hit effect in front of the
 * weapon and damages players near it. The effect is a separate object created in _Start, kept far
 * away at m_FarAway when idle, and shown or hidden together with the fighter.
 */
using UnityEngine;

[AddComponentMenu("3War/Character/EnemyDemonFighter")]
public class EnemyDemonFighter : Mob
{
    ParticleSystem m_Effect;
    Transform m_EffTrans;

    float m_TimeAttackSwing;
    bool isExploded;

    readonly Vector3 m_FarAway=new Vector3(77f, 77f, 77f);

    protected override void _Awake()
    {
        AttackTime = m_Animation["pre-atk"].length + m_Animation["attack"].length + m_Animation["post-atk"].length;
        // Example: clips of 0.4, 0.3 and 0.5 s give an AttackTime of 1.2. The swing fires when
        // CurrentAttackTime drops below 0.8, and the ground hit fires below 0.5.
        m_TimeAttackSwing = m_Animation["pre-atk"].length + m_Animation["attack"].length;
        base._Awake();
    }

    protected override void _Start()
    {
        base._Start();
        // The null check makes sure the effect is loaded and created only once per fighter.
        if (m_Effect == null)
        {
            m_Effect = Instantiate(Resources.Load("Prefabs/Effects/HitGround", typeof(ParticleSystem))) as ParticleSystem;
            m_EffTrans = m_Effect.transform;
            m_EffTrans.localPosition = m_FarAway;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (m_Effect != null)
        {
            m_Effect.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (m_Effect != null)
        {
            // When the fighter is disabled, the effect is moved back to m_FarAway and hidden along
            // with it.
            m_EffTrans.localPosition = m_FarAway;
            m_Effect.gameObject.SetActive(false);
        }
    }

    public override EnemyData GetSetting()
    {
        return ModelEnemy.GetEnemyConfig("DemonFighter",Level);
    }

    protected override void AttackTrigger()
    {
        if (!m_DidAttack && CurrentAttackTime < AttackTime - m_TimeAttackPoint)
        {
            for (int i = 0; i < m_WeaponEffect.Length; i++)
            {
                m_WeaponEffect[i].Play();
                m_Audio.PlayOneShot(m_AudioAttack);
            }
            m_DidAttack = true;
            // Clearing isExploded here arms the second stage, so each attack produces exactly one
            // ground hit.
            isExploded = false;
        }
        else if (!isExploded && CurrentAttackTime < AttackTime - m_TimeAttackSwing)
        {
            isExploded = true;
            // The impact point sits one unit ahead of the weapon along the fighter's forward, at
            // height 0.01.
            m_EffTrans.localPosition = weapon.position + m_Transform.forward;
            m_EffTrans.SetPositionY(0.01f);
            m_Effect.Play();
            DealDamage();
            m_Audio.PlayOneShot(m_AudioAttack);
        }
    }

    protected override void DealDamage()
    {
        for (int i = 0; i < Global.m_Players.Count; i++)
        {
            if (Global.m_Players[i] != null && Global.m_Players[i].CState != CharState.Dead)
            {
                // Players within 4 units of the impact (squared 16) take damage; the carriage
                // check uses 5 units (squared 25) and passes the Carriage tag to
                // DealDamage(string).
                if ((m_EffTrans.localPosition- Global.m_Players[i].m_Transform.localPosition).sqrMagnitude < 16)
                {
                    Global.m_Players[i].ApplyDamage(CalculateDamage());

                    if (Random.Range(0f, 1f) <= GetSetting().Break)
                    {
                        Global.m_Players[i].Break(m_Transform.localPosition);
                    }
                }
            }
        }
        if (carriageComp != null) {
            if ((m_EffTrans.localPosition - carriageComp.m_Transform.localPosition).sqrMagnitude < 25) {
                DealDamage("Carriage");
            }
        }
    }
}
