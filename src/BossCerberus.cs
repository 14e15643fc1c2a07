/*
 * Boss variant that switches between running and walking toward its target. It uses the run and
 * walk clip lengths as minimum hold times before switching back.
 */
using UnityEngine;
using Globals;

public class BossCerberus : Boss
{
	protected float m_DelayToRun;
	protected float m_DelayToWalk;
	protected float TIME_RUN;
	protected float TIME_WALK;

	protected override void _Awake()
	{
		base._Awake();
        AttackTime = m_Animation["attack"].length + m_Animation["idle"].length;
		m_TimeAttackPoint = 0.75f;

		m_DelayToRun = m_DelayToWalk = 0;
	}
	
	protected override void _Start()
	{
		base._Start();

        TIME_RUN = m_Animation["run"].length;
        TIME_WALK = m_Animation["walk"].length;
	}
	
    public override void _Update()
    {
        // Both delays count down before the base update, which may call ControlMove.
        if (m_DelayToRun > 0)
        {
            m_DelayToRun -= Time.deltaTime;
        }
        if (m_DelayToWalk > 0)
        {
            m_DelayToWalk -= Time.deltaTime;
        }
        base._Update();
    }

	protected override void ControlMove()
	{
		// Using if else-if because the conditions exclude each other
		if ((TargetPosition - CurrentPosition).sqrMagnitude > 10)
		{
			if (CState == CharState.Walk)
				m_DelayToWalk = TIME_RUN;
			SetState(CharState.Run);
		}
		else if (m_DelayToWalk <= 0)
		{
			if (CState == CharState.Run)
				m_DelayToRun = TIME_WALK;
			SetState(CharState.Walk);
		}
		else if (m_DelayToRun <= 0)
		{
			if (CState == CharState.Walk)
				m_DelayToWalk = TIME_RUN;
			SetState(CharState.Run);
		}
	}
	
	public override void Attack()
	{
		if (CurrentAttackTime <= 0)
		{
            CurrentAttackTime = AttackTime;

			m_Animation.Stop();
			m_DidAttack = false;
			m_Animation.wrapMode = WrapMode.Once;
			m_Animation.Play("attack");
			// Idle cross-fades in after the attack instead of being queued directly.
			m_Animation.CrossFadeQueued("idle");
		}
	}

    public override void ApplyAtkSpeed()
    {
        m_Animation["attack"].speed = AttackSpeed;
    }

    protected override void ControlSkill()
    {
        // Squared thresholds: 10 is about 3.2 units and 125 about 11.2.
        if (DistanceToTPos < 10)
        {
            Skills.PreSkill("melee");
        }
        if (DistanceToTPos < 125)
        {
            Skills.PreSkill("range");
        }
    }

    public override BossData GetBossSetting() { return ModelEnemy.GetBossConfig("Cerberus", Level); }
}
