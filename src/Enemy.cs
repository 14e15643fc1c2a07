/*
 * Shared behaviour for enemies that fight the player. _Awake links the enemy to the scene's player
 * and to its EnemyTrigger when one is attached, and _Update counts down the attack, state-change,
 * disable and move timers every frame. Attack restarts m_CurrentAttackTime at AttackTime and
 * queues the pre-atk, attack and post-atk clips. AttackTrigger watches that countdown and strikes
 * once per attack after the pre-atk part has passed. ApplyDamage applies dodge, defence and
 * clamping before HPChange shows a label and drains HP to the player, and Die plays the death
 * clip, updates scene counters and drops an item before CharacterDieRecycle returns pooled mobs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("3War/Character/Enemy")]
public abstract class Enemy : Character {
    public static float DELAY_TIME_CHANGE_STATE=0.5f;

    public ParticleSystem m_Slash;
    public ParticleSystem m_Blood;
    public ParticleSystem[] m_WeaponEffect;
    public AudioClip m_AudioAttack;
    [HideInInspector]
    public GameObject m_Player;
    [HideInInspector]
    public GameObject m_Target;

    /// <summary>
    /// Player this enemy attacks and damages; it is taken from GameScene in _Awake and can be
    /// replaced through SetTarget, which also updates m_Player.
    /// </summary>
    protected Player        		PlayerComp;
    protected Bar						m_HealthBar;
    protected EnemyNavigator			m_Navigator;

	protected float 					m_CurrentAttackTime;
	protected float 					m_DelayTimeToChangeState;
	/// <summary>
	/// Length of the pre-atk clip, or 0 when there is none; AttackTrigger waits this long into an
	/// attack before striking.
	/// </summary>
	protected float 					m_TimeAttackPoint;
	/// <summary>
	/// DealDamage compares this with the angle between the enemy's forward and the direction to a
	/// player, so it is the half-width of the attack cone in degrees.
	/// </summary>
	protected float 					m_FieldOfAttack;

	protected bool						m_ChangeToWalk;
	protected bool						m_ChangeToRun;
	/// <summary>
	/// Marks that the current attack has already landed, so AttackTrigger strikes only once per
	/// Attack call; Attack clears it.
	/// </summary>
	protected bool						m_DidAttack;

	public virtual float CurrentAttackTime
	{
		get { return m_CurrentAttackTime; }
		set { m_CurrentAttackTime = value; }
	}
	public Bar HealthBar
	{
		get { return m_HealthBar; }
		set { m_HealthBar = value; }
	}
    public EnemyNavigator Navigator
    {
        get { return m_Navigator; }
        set { m_Navigator = value; }
    }

    protected override void _Awake()
    {
        base._Awake();
		
		TargetTag = "Player";
        // The player comes from the GameScene singleton; an enemy without an EnemyTrigger is
        // accepted, but when one is present it is linked to both the player and this enemy.
        PlayerComp = MonoSingleton<GameScene>.Instance.getPlayer;
        m_Player = PlayerComp.gameObject;
        EnableAttack = true;

        m_DelayTimeToChangeState = 0;
        m_ChangeToWalk = false;
        m_ChangeToRun = false;

        EnemyTrigger trigger = GetComponent<EnemyTrigger>();
        if (trigger != null)
        {
            trigger.player = PlayerComp;
            trigger.user = this;
        }
    }

    protected override void _Start()
    {
        // HP starts at the configured maximum for the current Level, so GetSetting must already
        // return data here.
        CurrentHP = GetSetting().HP;
        // Without a pre-atk clip m_TimeAttackPoint stays 0, and AttackTrigger strikes as soon as
        // the countdown drops below AttackTime.
        if (m_Animation["pre-atk"] != null) {
            m_TimeAttackPoint = m_Animation["pre-atk"].length;
        }
    }

    protected virtual void OnEnable()
    {
        // This runs again each time a pooled instance is re-enabled, so a reused enemy never
        // starts paused.
        paused=false;
    }

    protected override void BeforeUpdate()
    {
        base.BeforeUpdate();
    }

	public override void _Update()
    {
        base._Update();
        // Each timer counts down only while it is positive, so it can finish slightly below zero
        // rather than exactly at zero.
        if (m_DisableAttackTime > 0)
        {
            DisableAttackTime -= Time.deltaTime;
        }
        if (CurrentAttackTime > 0)
        {
            m_CurrentAttackTime -= Time.deltaTime;
        }
        if (m_DelayTimeToChangeState > 0)
        {
            m_DelayTimeToChangeState -= Time.deltaTime;
        }
        if (TimeToMove > 0)
        {
            TimeToMove -= Time.deltaTime;
        }
    }

    public override void Attack()
    {
        // A new attack starts only after the previous countdown has run out, so calls made during
        // an attack do nothing.
        if (CurrentAttackTime <= 0)
        {
            CurrentAttackTime = AttackTime;
            m_DidAttack = false;

            // WrapMode.Once with the two queued clips plays the three phases back to back a single
            // time; ApplyAtkSpeed sets their playback speed.
            m_Animation.wrapMode = WrapMode.Once;
            m_Animation.Play("pre-atk");
            m_Animation.PlayQueued("attack");
            m_Animation.PlayQueued("post-atk");
        }
    }

    protected virtual void AttackTrigger()
    {
        // Example: with AttackTime 2 and a 0.5 s pre-atk clip, the strike fires once
        // CurrentAttackTime drops below 1.5, which is about half a second after Attack.
        if (!m_DidAttack && CurrentAttackTime < AttackTime - m_TimeAttackPoint)
        {
            for(int i = 0; i < m_WeaponEffect.Length; i++) {
                m_WeaponEffect[i].Play();
                m_Audio.PlayOneShot(m_AudioAttack);
            }
            DealDamage();
            m_DidAttack = true;
        }
    }

    public override void DealDamage(string objTag)
    {
        // Only the Player tag is handled here. The break roll succeeds when a random value from 0
        // to 1 is at most Break, so Break 0.3 gives about a 30% chance.
        if (objTag == "Player")
        {
            PlayerComp.ApplyDamage(CalculateDamage());

            if (Random.Range(0f, 1f) <= GetSetting().Break)
            {
                PlayerComp.Break(CurrentPosition);
            }
        }
    }

    protected override void DealDamage() {
        // Every living player within Range and inside the attack cone is hit. Squared distances
        // avoid a square root: Range 3 accepts a sqrMagnitude of up to 9.
        for (int i = 0; i < Global.m_Players.Count; i++)
        {
            if (Global.m_Players[i] != null && Global.m_Players[i].CState != CharState.Dead)
            {
                if ((Global.m_Players[i].m_Transform.localPosition - m_Transform.localPosition).sqrMagnitude <= GetSetting().Range * GetSetting().Range)
                {
                    float angle = Vector3.Angle(Global.m_Players[i].m_Transform.localPosition - m_Transform.localPosition, m_Transform.forward);
                    if (angle < m_FieldOfAttack)
                    {
                        Global.m_Players[i].ApplyDamage(CalculateDamage());

                        AttackEffect();

                        if (Random.Range(0f, 1f) <= GetSetting().Break)
                        {
                            Global.m_Players[i].Break(m_Transform.localPosition);
                        }
                    }
                }
            }
        }
    }

    protected virtual void AttackEffect()
    {
        if (PlayerComp.QuantityOfHpChange == 0 && PlayerComp.CState == CharState.Dead)
        {
            return;
        }
    }

    public override void ApplyAtkSpeed() {
        m_Animation["attack"].speed = AttackSpeed;
        if (m_Animation["pre-atk"] != null) {
            m_Animation["pre-atk"].speed = AttackSpeed;
        }
        m_Animation["post-atk"].speed = AttackSpeed;
    }

    public override void CancelAttack() {
        // Instead of stopping at once, the remaining attack countdown is drained in fixed steps,
        // and then the enemy returns to Idle, which turns attacking back on.
        StartCoroutine(CancelAtkSmooth());
    }

    IEnumerator CancelAtkSmooth() {
        while (CurrentAttackTime>0) {
            yield return new WaitForFixedUpdate();
            CurrentAttackTime -= Time.fixedDeltaTime;
        }
        SetState(CharState.Idle);
    }

    public override void ApplyDamage(int Damage)
    {
        // Heals (negative Damage) always apply. Damage applies only if the enemy is not
        // invulnerable and the roll reaches the Dodge chance: Dodge 0.2 lets rolls from 0.2 to 1
        // land.
        if (Damage < 0 || (!isInvulnerable && Random.Range(0f, 1f) >= GetSetting().Dodge))
        {
            m_Dodge = false;
            if (Damage > 0)
            {
                // Defence is subtracted, but any hit costs at least 1 HP: Damage 10 against Defend
                // 12 gives -2, which is raised to 1.
                m_QuantityOfHpChange = Damage - GetSetting().Defend;
                if (m_QuantityOfHpChange<= 0) {
                    m_QuantityOfHpChange = 1;
                }
            }
            else
            {
                m_QuantityOfHpChange = Damage;
            }

            CurrentHP -= m_QuantityOfHpChange;
            // HPChange runs before the max-HP cap and the overkill correction below, so it
            // receives the full amount.
            HPChange(-m_QuantityOfHpChange);
            if (CurrentHP >= GetSetting().HP)
            {
                CurrentHP = GetSetting().HP;
            }

            if (CurrentHP < 0)
            {
                // Overkill is trimmed so that m_QuantityOfHpChange records the HP actually lost.
                // For example, 3 HP hit for 8 ends at -5, which gives 8 + (-5) = 3 and leaves HP
                // at 0.
                m_QuantityOfHpChange += CurrentHP;
                CurrentHP = 0;
            }

            UpdateHpBar();
        }
        else
        {
            m_Dodge = true;
            m_QuantityOfHpChange = 0;
            HPChange(0);
        }
    }

    /// <summary>
    /// A negative amount is damage (gold when the player crit, and drained back to the player),
    /// positive a heal, zero a miss.
    /// </summary>
    public override void HPChange(int amount)
    {
        UpdateHpBar();
        if (amount < 0)
        {
            if (PlayerComp.m_IsCrit)
            {
                // Crit labels are also drawn 1.25 times larger than normal ones.
                MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("[ffd700]" + -amount + "[-]", CurrentPosition, 1.25f);
            }
            else
            {
                MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel(string.Empty + -amount, CurrentPosition, 1f);
            }
            PlayerComp.Drain(-amount);
        }
        else if (amount > 0)
        {
            MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("[33ff00]+" + amount + "[-]", CurrentPosition, 1f);
        }
        else
        {
            MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("miss", CurrentPosition, 1f);
        }
    }

    public override void UpdateHpBar()
    {
		// Multiplying by 1f forces float division, so 30 of 120 HP gives 0.25 instead of the
		// integer result 0.
		m_HealthBar.Adjust(CurrentHP*1f/ GetSetting().HP);
    }

    public virtual void Die(string AnimationName)
    {
        // ClampForever holds the last death frame until the object is recycled.
        DoAction(AnimationName, WrapMode.ClampForever, false);
        // Lowers GameScene's live enemy count and drops an item at the death spot before attacking
        // is switched off.
        MonoSingleton<GameScene>.Instance.m_CurNumberEnemy--;
        MonoSingleton<ItemManager>.Instance.GenerateItem(m_Transform.localPosition);
        EnableAttack = false;

        m_Slash.Play();
        m_Blood.Play();

        StartCoroutine(CharacterDieRecycle());
    }

    protected virtual IEnumerator CharacterDieRecycle()
    {        
        // For mobs the health bar goes back to the pool at once. The body stays for three seconds,
        // then leaves Global.m_Enemies and, again only for mobs, is despawned.
        m_Navigator.Disable();

        if (CType == CharType.Mob)
        {
            PoolManager.Despawn(m_HealthBar.gameObject);
        }

        yield return new WaitForSeconds(3);
        Global.m_Enemies.Remove(this);

        if(CType == CharType.Mob)
            PoolManager.Despawn(gameObject);
    }

    protected virtual void Targeting()
    {        
    }

    protected virtual void ControlMove()
    {        
    }

    public override void SetTarget(Player pComp) {
        PlayerComp = pComp;
        m_Player = PlayerComp.gameObject;
    }

    /// <summary>
    /// After the base state change, Idle turns attacking back on. Attack makes the rigidbody
    /// kinematic so that physics does not push the enemy during the swing, while Walk, Run and
    /// GetHit make it dynamic again.
    /// </summary>
    public override void SetState(CharState state) {
        base.SetState(state);

        switch (state) {
            case CharState.Idle:
                EnableAttack = true;
                break;
            case CharState.Walk:
                // Walk and Run move along CurrentDirection at the configured walk or run speed,
                // scaled by the speed factor.
                Move(CurrentDirection, GetSetting().SpeedWalk * SpeedFactor, true, Vector3.zero);
                DoAction("walk", WrapMode.Loop, false);
                m_Motor.m_Rigidbody.isKinematic = false;
                break;
            case CharState.Run:
                Move(CurrentDirection, GetSetting().SpeedRun * m_SpeedFactor, true, Vector3.zero);
                DoAction("run", WrapMode.Loop, true);
                m_Motor.m_Rigidbody.isKinematic = false;
                break;
            case CharState.GetHit:
                m_Motor.m_Rigidbody.isKinematic = false;
                break;
            case CharState.Attack:
                Attack();
                m_Motor.m_Rigidbody.isKinematic = true;
                break;
        }
    }

    /// <summary>
    /// Swaps the single-player trigger for the co-op one.
    /// </summary>
    public virtual void SetCoopComponent()
    {
        Destroy(GetComponent(typeof(EnemyTrigger)));
        gameObject.AddComponent<CoopEnemyTrigger>().user = this;
    }

    /// <summary>
    /// Returns null here. The concrete enemies shown override it with ModelEnemy.GetEnemyConfig,
    /// using their type name and Level, and _Start, ApplyDamage, DealDamage and UpdateHpBar read
    /// it.
    /// </summary>
    public virtual EnemyData GetSetting() {
        return null;
    }
}
