/*
 * Base boss enemy that chases one target (m_Player/PlayerComp), attacks when the target is in
 * range and inside a 90° view cone, and asks for melee or range skills by squared distance. Each
 * frame BeforeUpdate measures distance, checks attacks and skills unless a skill phase is under
 * way, and retargets; _Update fires the attack trigger and ends the break stun. m_Invulnerable is
 * a counter raised by PrepareSkill and Fly(true) and lowered by FinishSkill and Fly(false). On
 * death the boss rewards its target and, if ModelScene reports zero bosses and no other live boss
 * is found, declares a win and kills the remaining enemies.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Globals;

[AddComponentMenu("3War/Character/Boss")]
public class Boss : Enemy
{
    public AudioClip m_AudioBossDie;
    public ParticleSystem m_DeathEffect;
    protected BossSkillSystem Skills;

	/// <summary>
	/// Applied to the motor's turning speed in _Start.
	/// </summary>
	[HideInInspector]
	public float TURNING_SPEED = 575f;

    [HideInInspector]
	public bool AlreadyAppeared;

    protected float m_FieldOfView;
    private float m_Angle;
    private bool isBreaked = false;
    private int m_SkillIndex = 0;

    public override bool isInvulnerable
	{
		get 
		{
			// The counter must exceed 1, not 0: one active skill leaves it at 1, which isn't
			// invulnerable here but does block the stun check in Break.
			if (m_Invulnerable > 1 || CState == CharState.Dead || MonoSingleton<GameScene>.Instance.State != GameState.Running)
			{
				return true;
			}
			return false;
		}
	}
	
	protected override void _Awake()
	{
		base._Awake();
		m_CharType = CharType.Boss;
		Skills = GetComponent<BossSkillSystem>();
		AState = AtkState.NotAtk;
        // Attack duration is taken from the attack clip only when a weapon is set; BossBuca and
        // BossCerberus replace AttackTime in their own _Awake.
        if (weapon != null)
		    AttackTime = m_Animation["attack"].length;
        // Full cone in degrees; CheckAttackState accepts targets within half of it, 45° to either
        // side.
        m_FieldOfView = 90f;
	}
		
	protected override void _Start()
	{
		base._Start();
		// Attack speed from the setting is pushed onto the attack clip's playback speed.
		AttackSpeed = GetSetting().SpeedAttack;
		
		ApplyAtkSpeed();
		m_Motor.turningSpeed = TURNING_SPEED;
		m_FieldOfAttack = 85f;
	}

	protected override void OnPauseGame()
	{
		base.OnPauseGame();
        Skills.ForceStop(-1);
	}

	protected override void BeforeUpdate()
	{
        // Nothing runs, base.BeforeUpdate included, while there is no target or either side is
        // dead.
        if (m_Player != null && CState != CharState.Dead && PlayerComp.CState != CharState.Dead)
        {
            DistanceToTPos = GetDistance(m_TargetPosition);

            // While any skill phase is active, neither normal attacks nor new skills are
            // considered.
            if (CState != CharState.PreSkill && CState != CharState.Skill && CState != CharState.AfterSkill)
            {
                if (EnableAttack)
                    CheckAttackState();
                ControlSkill();
            }
            // Skipped during a break stun or an attack, so the facing set by CheckAttackState is
            // kept.
            if (CState != CharState.GetHit && CState != CharState.Attack && m_EnableControl)
                Targeting();

            base.BeforeUpdate();
        }
	}
	
	public override void _Update()
	{
		base._Update();
		
		switch (CState)
		{
		case CharState.Idle:
			break;
		case CharState.Attack:
			AttackTrigger();
			break;
		case CharState.Run:
			break;
        case CharState.Walk:
            break;
        case CharState.PreSkill:
            break;
        case CharState.Skill:
			break;
        case CharState.AfterSkill:
            break;
        case CharState.GetHit:
			// Break sets DisableAttackTime to the break clip length; once m_DisableAttackTime
			// drops below zero, the flag clears and a new break becomes possible.
			if (m_DisableAttackTime < 0)
			{
				isBreaked = false;
				SetState(CharState.Idle);
			}
            break;
		case CharState.Dead:
			break;
		default:
			Debug.LogWarning("CState<CharState> is undefined: " + CState);
			break;
		}
	}

	protected override void Targeting()
	{
        if (CState != CharState.Attack)
        {
            TargetPosition = PlayerComp.CurrentPosition;
            m_TargetPosition.y = CurrentPosition.y;
            CurrentDirection = (TargetPosition - CurrentPosition).normalized;
            // The move state is set only outside skill phases.
            if (CState != CharState.Skill && CState != CharState.PreSkill && CState != CharState.AfterSkill)
                ControlMove();
        }
 	}

    protected virtual void ControlSkill()
    {
        // Thresholds are squared distances: 15 is about 3.9 units and 225 is 15 units. The two
        // checks are independent, so a close target requests melee and then range in the same
        // frame.
        if (DistanceToTPos < 15)
        {
            Skills.PreSkill("melee");
        }
        if (DistanceToTPos < 225)
        {
            Skills.PreSkill("range");
        }
    }

	protected override void ControlMove()
	{
        SetState(CharState.Walk);
	}
	
	public override void SetState(CharState state)
	{
		// A dead boss accepts no state change, so the Dead case below runs only on the first
		// transition.
		if (CState != CharState.Dead)
		{
			base.SetState(state);
			switch (state)
			{
			case CharState.GetHit:
				DoAction("break", WrapMode.Once, false);
				// A kinematic rigidbody isn't moved by physics forces during the break.
				m_Motor.m_Rigidbody.isKinematic = true;
				break;
			case CharState.Dead:
                Die("die");
                Skills.ForceStop(-1);
				m_Audio.PlayOneShot(m_AudioBossDie);
                if (m_DeathEffect != null)
                    m_DeathEffect.Play();
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Switches the chase target, stops skills and re-enables control and attacks.
	/// </summary>
	public void ReTarget(GameObject target)
	{
		m_Player = target;
		SetState(CharState.Idle);
		EnableController = true;
		EnableAttack = true;
        Skills.ForceStop(-1);
	}
	
	public override void CheckAttackState()
    {
        bool isFound = false;

        // Range is squared to match DistanceToTPos: Range 3 allows a squared distance up to 9.
        if (PlayerComp != null && PlayerComp.CState != CharState.Dead && DistanceToTPos <= Mathf.Pow(GetSetting().Range, 2))
        {
            m_Angle = Vector3.Angle(PlayerComp.m_Transform.localPosition - m_Transform.localPosition, m_Transform.forward);
            // With the 90° cone, a target 50° off forward is ignored even when in range.
            if (m_Angle < m_FieldOfView * 0.5f)
            {
                m_Transform.LookAt(PlayerComp.m_Transform.localPosition);
                TargetPosition = PlayerComp.m_Transform.localPosition;
                CurrentDirection = (TargetPosition - CurrentPosition).normalized;
                SetState(CharState.Attack);
                isFound = true;
            }
		}
        
		// Attack is left for the previous state only after the current attack timer has run out.
		if (!isFound && CurrentAttackTime <= 0 && CState == CharState.Attack)
        {
            SetState(m_CPreViousState);
        }
    }

	public override int CalculateDamage()
	{
        // Example: Damage 100 with a skill multiplier of 2 gives 200, and a crit with CritMult 1.5
        // gives 300. There are no passive bonuses here, and the skill used is the m_SkillIndex set
        // by the last PrepareSkill.
        float pDamage = GetSetting().Damage;
		if (CState == CharState.Skill || CState == CharState.AfterSkill)
		{
			pDamage *= GetBossSetting().Skills[m_SkillIndex].Damage;
		}
        // critical hit determination
        if (Random.Range(0f, 1f) < GetSetting().CritRate)
        {
            pDamage *= GetSetting().CritMult;
        }
		return (int)(pDamage + 0.5f);
	}
	
	public override void Attack()
	{
		// A new attack starts only when the timer is spent. Clearing m_DidAttack lets
		// AttackTrigger land one hit; idle is queued after the single attack play.
		if (CurrentAttackTime <= 0)
		{
            CurrentAttackTime = AttackTime;

			m_Animation.Stop();
			m_DidAttack = false;
			m_Animation.wrapMode = WrapMode.Once;
			m_Animation.Play("attack");
			m_Animation.PlayQueued("idle");
		}
	}
	
    public override void ApplyDamage(int Damage)
	{
        base.ApplyDamage(Damage);
		if (CurrentHP <= 0)
		{
            MonoSingleton<QuestSystem>.Instance.UpdateKillQuestProgress(QuestType.KILL_BOSS, name);
			SetState(CharState.Dead);
            PlayerComp.EarnEXP(GetBossSetting().EXP, Level);
            MonoSingleton<ChaosSystem>.Instance.AbsorbChaosPower(GetBossSetting().ChaosPoint);
            PlayerComp.Circle.SetColor(Color.red);
            PlayerComp.Circle.StartAnimation();
			MonoSingleton<BloodDropSystem>.Instance.DropBlood(m_Transform.localPosition);

			// Searches both the enemy and immortal lists for a boss that isn't dead; this boss was
			// already set to Dead above, so it doesn't count itself.
			bool isOtherBosses = false;
			for (int i = 0; i < Global.m_Enemies.Count; ++i)
				if (Global.m_Enemies[i].CType == CharType.Boss && Global.m_Enemies[i].CState != CharState.Dead)
				{
					isOtherBosses = true;
					break;
				}
			for (int i = 0; i < Global.m_Immortals.Count; ++i)
				if (Global.m_Immortals[i].CType == CharType.Boss && Global.m_Immortals[i].CState != CharState.Dead)
				{
					isOtherBosses = true;
					break;
				}
			if (ModelScene.Scene.GetBossNumber() == 0 && !isOtherBosses)
            {
                // Win
                MonoSingleton<GameScene>.Instance.State = GameState.Win;
                // Zeroes the spawn cap, drops all items at the boss position and untags the boss;
                // every remaining enemy is killed by zeroing its HP and forcing Dead.
                ModelScene.Scene.MaxEnemyAtTime = 0;
                MonoSingleton<ItemManager>.Instance.GenerateAllItems(m_Transform.localPosition);
				tag = "Untagged";

				for (int i = 0; i < Global.m_Enemies.Count; ++i)
				{
					Global.m_Enemies[i].CurrentHP = 0;
					Global.m_Enemies[i].SetState(CharState.Dead);
				}
            }
		}
    }

    public override void Break(Vector3 AttackerPos)
    {
        if (!isInvulnerable && !m_Dodge)
        {
            // A break needs the counter below 1 (no skill or flight active), no break already in
            // progress, no stun, a roll under PlayerComp's BreakRate and a second roll above
            // UnBreak. Example: BreakRate 0.5 and UnBreak 0.3 give 0.5 × 0.7 = 35%.
            if ((m_Invulnerable < 1) && !isBreaked && ((Status & StatusEffect.Stun) != StatusEffect.Stun) && Random.Range(0f, 1f) < PlayerComp.BreakRate && Random.Range(0f, 1f) > GetSetting().UnBreak)
            {
                EnableAttack = false;
                EnableController = true;
                DisableAttackTime = m_Animation["break"].length;
                SetState(CharState.GetHit);
                isBreaked = true;
            }
            // Slash and blood effects play on every hit that gets past the first check, whether or
            // not it breaks.
            m_Slash.Play();
            m_Blood.Play();
        }
    }

    public override EnemyData GetSetting() { return GetBossSetting(); }

    /// <summary>
    /// Config is looked up by a fixed name and the boss level; subclasses override this with their
    /// own name.
    /// </summary>
    public virtual BossData GetBossSetting() { return ModelEnemy.GetBossConfig("Dote", Level); }

    public override void ApplyAtkSpeed()
    {
        m_Animation["attack"].speed = AttackSpeed;
    }

    public override float PrepareSkill(int pSkillIndex)
    {
        m_SkillIndex = pSkillIndex;
        // PrepareSkill and FinishSkill must pair up, since each moves the invulnerability counter
        // by one. The return value is the length of the skill's "pre-" clip.
        m_Invulnerable++;
        m_EnableControl = false;
        return m_Animation["pre-" + Extensions.ConvertName(GetBossSetting().Skills[pSkillIndex].Name)].length;
    }

    public override void FinishSkill()
    {
        m_Invulnerable--;
        // Re-reads the base attack speed and reapplies it to the attack clip.
        AttackSpeed = GetBossSetting().SpeedAttack;
        ApplyAtkSpeed();
    }

    public void Fly(bool value)
    {
        // Calls must pair true with false for the same reason as the skill calls.
        if(value)
            m_Invulnerable++;
        else
            m_Invulnerable--;
    }

	void OnBecameVisible()
    {
        if (AlreadyAppeared)
            return;
		StartCoroutine(BossAppear());
	}

    IEnumerator BossAppear()
    {
        yield return new WaitForSeconds(0.5f);
        AlreadyAppeared = true;
    }
}
