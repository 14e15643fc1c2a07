/*
 * Boss variant that attacks by dropping a single reusable energy ball onto the target's spot and
 * exploding it. The ball and explosion are instantiated once in _Start and parked at a fixed point
 * between uses. AttackTrigger fires once per attack, placing the ball 17 units above the target.
 * The Shot coroutine lowers it, then Explode damages each player that isn't invulnerable within
 * range and may break them.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Globals;

public class BossBuca : Boss
{
    public Transform m_EnergyBall;
    public Transform m_Explosion;
    public AudioClip m_AudioExplode;
    private Transform m_Projectile;
    private Transform m_EffTrans;
    private ParticleSystem m_Eff;
    private Vector3 m_InitPos = new Vector3(77, 77, 77);

    protected override void _Awake()
    {
        base._Awake();

        // The attack cycle spans both the attack and idle clips, replacing the base value.
        AttackTime = m_Animation["attack"].length + m_Animation["idle"].length;
        m_TimeAttackPoint = 0.3f;
        m_FieldOfAttack = 45f;
    }

    protected override void _Start()
    {
        base._Start();

        m_Projectile = Instantiate(m_EnergyBall) as Transform;
        m_Projectile.localPosition = m_InitPos;

        m_EffTrans = Instantiate(m_Explosion) as Transform;
        m_EffTrans.localPosition = m_InitPos;
        m_Eff = m_EffTrans.GetComponent<ParticleSystem>();
    }

    public override void ApplyAtkSpeed()
    {
        m_Animation["attack"].speed = AttackSpeed;
    }

    protected override void ControlSkill()
    {
        if (DistanceToTPos < 16)
        {
            Skills.PreSkill("melee");
        }
        if (DistanceToTPos < 200)
        {
            Skills.PreSkill("range");
        }
    }

    public override BossData GetBossSetting() { return ModelEnemy.GetBossConfig("Buca", Level); }

    protected override void AttackTrigger()
    {
        // Attack sets CurrentAttackTime to AttackTime, so this fires once the timer has dropped by
        // more than 0.3; m_DidAttack keeps it to one shot per attack.
        if (!m_DidAttack && CurrentAttackTime < AttackTime - m_TimeAttackPoint)
        {
            m_DidAttack = true;

            m_Projectile.localPosition = new Vector3(PlayerComp.CurrentPosition.x, 17, PlayerComp.CurrentPosition.z);
            // The speed is 30 units per second, expressed per fixed step. Falling from 17 to y ≤ 1
            // takes about 16/30 ≈ 0.53 s, inside the 1 s limit.
            StartCoroutine(Shot(1, -30 * Time.fixedDeltaTime));
            m_Audio.PlayOneShot(m_AudioAttack);
        }
    }

    IEnumerator Shot(float time, float speed)
    {
        while (time > 0 && m_Projectile.localPosition.y > 1)
        {
            m_Projectile.localPosition = new Vector3(m_Projectile.localPosition.x, m_Projectile.localPosition.y + speed, m_Projectile.localPosition.z);
            time -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        // The explosion happens wherever the ball stopped, whichever limit ended the loop; the
        // ball then returns to the parking point.
        m_EffTrans.localPosition = m_Projectile.localPosition;
        m_Eff.Play();
        m_Audio.PlayOneShot(m_AudioExplode);
        Explode(m_Projectile.localPosition);
        m_Projectile.localPosition = m_InitPos;
    }

    private void Explode(Vector3 pos)
    {
        for (int i = 0; i < Global.m_Players.Count; ++i)
        {
            if (Global.m_Players[i])
            {
                if (!Global.m_Players[i].isInvulnerable)
                {
                    // The squared-distance check means a radius of about 1.73 units (√3).
                    if ((pos - Global.m_Players[i].m_Transform.localPosition).sqrMagnitude <= 3)
                    {
                        Global.m_Players[i].ApplyDamage(CalculateDamage());

                        // Each player that is hit gets a separate break roll against the setting's
                        // Break value.
                        if (Random.Range(0f, 1f) <= GetSetting().Break)
                        {
                            Global.m_Players[i].Break(m_Transform.localPosition);
                        }
                    }
                }
            }
        }
    }

    public override void Die(string AnimationName)
    {
        base.Die(AnimationName);

        // The shadow is moved to the parking point on death.
        m_Shadow.position = m_InitPos;
    }
}
