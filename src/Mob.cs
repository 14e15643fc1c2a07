using UnityEngine;

/// <summary>
/// Base of the common monsters: chase the target, swing when it is in range and in front, get
/// broken by hits, and die at 0 HP giving the target EXP and chaos power.
/// </summary>
public abstract class Mob : Enemy
{
    /// <summary>
    /// On the escort stage the target is the carriage while it is nearer than the hero.
    /// </summary>
    bool m_AtCarriage;

    Vector3 TargetPoint { get { return m_AtCarriage ? carriageComp.transform.position : PlayerComp.CurrentPosition; } }

    /// <summary>
    /// How far a swing reaches: the range, plus the carriage's half size when aimed at it.
    /// </summary>
    float Reach { get { return GetSetting().Range + (m_AtCarriage ? carriageComp.GetDistanceToBound() : 0); } }

    protected override void _Awake()
    {
        base._Awake();
        m_CharType = CharType.Mob;
        m_FieldOfAttack = 60f;
    }

    protected override void _Start()
    {
        base._Start();
        AttackSpeed = GetSetting().SpeedAttack > 0 ? GetSetting().SpeedAttack : 1f;
        ApplyAtkSpeed();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // A pooled monster comes back alive.
        if (m_Transform != null)
        {
            CurrentHP = GetSetting().HP;
            m_CState = CharState.Idle;
            m_Collider.enabled = true;
            EnableAttack = true;
            m_Motor.m_Rigidbody.isKinematic = false;
        }
    }

    protected override void BeforeUpdate()
    {
        if (m_Player != null && m_CState != CharState.Dead && PlayerComp.CState != CharState.Dead)
        {
            m_AtCarriage = carriageComp != null && GetDistance(carriageComp.transform.position) < GetDistance(PlayerComp.CurrentPosition);
            DistanceToTPos = GetDistance(TargetPoint);
            if (m_CState != CharState.GetHit)
            {
                if (EnableAttack)
                    CheckAttackState();
                if (m_CState != CharState.Attack && m_EnableControl)
                    Targeting();
            }
        }
        else if (m_CState == CharState.Walk || m_CState == CharState.Run)
        {
            SetState(CharState.Idle);
            DoAction("idle", WrapMode.Loop, true);
            Move(CurrentDirection, 0);
        }
        base.BeforeUpdate();
    }

    public override void _Update()
    {
        base._Update();
        switch (m_CState)
        {
            case CharState.Attack:
                AttackTrigger();
                break;
            case CharState.GetHit:
                if (m_DisableAttackTime <= 0)
                {
                    EnableAttack = true;
                    SetState(CharState.Idle);
                }
                break;
        }
    }

    protected override void Targeting()
    {
        TargetPosition = TargetPoint;
        m_TargetPosition.y = CurrentPosition.y;
        CurrentDirection = (TargetPosition - CurrentPosition).normalized;
        ControlMove();
    }

    /// <summary>
    /// Runs while far (over 5 units), walks when close.
    /// </summary>
    protected override void ControlMove()
    {
        SetState(DistanceToTPos > 25 ? CharState.Run : CharState.Walk);
    }

    /// <summary>
    /// Swings at a target within Reach and under 90° off its facing; once the swing is over and the
    /// target is gone, goes back to what it did before.
    /// </summary>
    public override void CheckAttackState()
    {
        bool isFound = false;
        if (DistanceToTPos <= Reach * Reach)
        {
            float angle = Vector3.Angle(TargetPoint - CurrentPosition, m_Transform.forward);
            if (angle < 90f || m_CState == CharState.Attack)
            {
                m_Transform.LookAtTarget(TargetPoint);
                TargetPosition = TargetPoint;
                CurrentDirection = (TargetPosition - CurrentPosition).normalized;
                SetState(CharState.Attack);
                isFound = true;
            }
        }
        if (!isFound && CurrentAttackTime <= 0 && m_CState == CharState.Attack)
        {
            SetState(CharState.Idle);
            DoAction("idle", WrapMode.Loop, true);
        }
    }

    /// <summary>
    /// A swing at the carriage lands on it when it is still within reach.
    /// </summary>
    protected override void DealDamage()
    {
        base.DealDamage();
        if (m_AtCarriage && DistanceToTPos <= Reach * Reach)
        {
            DealDamage("Carriage");
        }
    }

    /// <summary>
    /// A blow on the carriage hurts it and freezes it for a while.
    /// </summary>
    public override void DealDamage(string objTag)
    {
        if (objTag != "Carriage")
        {
            base.DealDamage(objTag);
        }
        else if (carriageComp != null)
        {
            carriageComp.ApplyDamage(CalculateDamage());
            Messenger.Broadcast<CarriageState>("carriage state changer", CarriageState.Hit);
        }
    }

    /// <summary>
    /// Set dead from outside (the last boss's fall), a monster dies as when killed.
    /// </summary>
    public override void SetState(CharState state)
    {
        if (state == CharState.Dead && m_CState != CharState.Dead) Die();
        else base.SetState(state);
    }

    public override int CalculateDamage()
    {
        float pDamage = GetSetting().Damage;
        if (Random.Range(0f, 1f) < GetSetting().CritRate)
        {
            pDamage *= GetSetting().CritMult;
        }
        return (int)(pDamage + 0.5f);
    }

    public override void ApplyDamage(int Damage)
    {
        if (m_CState == CharState.Dead)
        {
            return;
        }
        base.ApplyDamage(Damage);
        if (CurrentHP <= 0)
        {
            Die();
        }
    }

    /// <summary>
    /// A hit breaks the monster by the attacker's break rate against its own resistance.
    /// </summary>
    public override void Break(Vector3 attackerPos)
    {
        if (isInvulnerable || m_Dodge || m_CState == CharState.Dead)
        {
            return;
        }
        if ((Status & StatusEffect.Stun) != StatusEffect.Stun && Random.Range(0f, 1f) < PlayerComp.BreakRate && Random.Range(0f, 1f) > GetSetting().UnBreak)
        {
            EnableAttack = false;
            CurrentAttackTime = 0;
            DisableAttackTime = m_Animation["break"] != null ? m_Animation["break"].length : 0.5f;
            SetState(CharState.GetHit);
            DoAction("break", WrapMode.Once, false);
        }
        m_Slash.Play();
        m_Blood.Play();
    }

    public override void Die()
    {
        CState = CharState.Dead;
        m_Collider.enabled = false;
        m_Motor.m_Rigidbody.isKinematic = true;
        Move(CurrentDirection, 0);

        Die("die");
        PlayerComp.EarnEXP(GetSetting().EXP, Level);
        MonoSingleton<ChaosSystem>.Instance.AbsorbChaosPower(GetSetting().ChaosPoint);
        PlayerComp.Circle.SetColor(Color.red);
        PlayerComp.Circle.StartAnimation();
        MonoSingleton<BloodDropSystem>.Instance.DropBlood(m_Transform.localPosition);
    }
}
