using UnityEngine;

/// <summary>
/// Base of every fighter, player side and enemy side: state (CharState, AtkState), HP, movement
/// through the MovementMotor, animation through DoAction, invulnerability layers and pause. The
/// engine's Awake/Start/Update call the _Awake/_Start/BeforeUpdate/_Update chain that subclasses
/// extend.
/// </summary>
public abstract class Character : MonoBehaviour
{
    [HideInInspector] public Transform m_Transform;
    [HideInInspector] public Animation m_Animation;
    [HideInInspector] public AudioSource m_Audio;
    [HideInInspector] public MovementMotor m_Motor;
    [HideInInspector] public Collider m_Collider;
    public Renderer m_Skin;
    public Transform m_Shadow;
    public Transform m_HeadPos;
    public Transform weapon;

    public int Level = 1;
    public string TargetTag;
    [HideInInspector] public bool paused;
    [HideInInspector] public Carriage carriageComp;
    [HideInInspector] public StatusEffect Status;

    protected CharType m_CharType;
    protected CharState m_CState = CharState.Idle;
    protected CharState m_CPreViousState = CharState.Idle;
    protected AtkState m_AState = AtkState.NotAtk;
    /// <summary>
    /// Layers of invulnerability (skills, flight); each one added must be taken off again.
    /// </summary>
    protected int m_Invulnerable;
    /// <summary>
    /// Whether the last hit was dodged, so a break does not follow a miss.
    /// </summary>
    protected bool m_Dodge;
    protected float m_DisableAttackTime;
    protected bool m_EnableControl = true;
    protected bool m_EnableAttack = true;
    protected float m_SpeedFactor = 1f;
    protected int m_QuantityOfHpChange;
    protected Vector3 m_TargetPosition;
    protected Vector3 m_CurrentDirection = Vector3.forward;
    protected float m_DistanceToTPos;
    protected float m_TimeToMove;
    protected int m_CurrentHP;
    protected float m_AttackTime;
    protected float m_AttackSpeed = 1f;

    public CharState CState { get { return m_CState; } set { m_CState = value; } }
    public AtkState AState { get { return m_AState; } set { m_AState = value; } }
    public CharType CType { get { return m_CharType; } set { m_CharType = value; } }
    public int CurrentHP { get { return m_CurrentHP; } set { m_CurrentHP = value; } }
    public float AttackTime { get { return m_AttackTime; } set { m_AttackTime = value; } }
    public float AttackSpeed { get { return m_AttackSpeed; } set { m_AttackSpeed = value; } }
    public float SpeedFactor { get { return m_SpeedFactor; } set { m_SpeedFactor = value; } }
    public int QuantityOfHpChange { get { return m_QuantityOfHpChange; } }
    public Vector3 CurrentPosition { get { return m_Transform.position; } }
    public Vector3 CurrentDirection { get { return m_CurrentDirection; } set { m_CurrentDirection = value; } }
    public Vector3 TargetPosition { get { return m_TargetPosition; } set { m_TargetPosition = value; } }
    /// <summary>
    /// Squared distance to the target position, as GetDistance gives it.
    /// </summary>
    public float DistanceToTPos { get { return m_DistanceToTPos; } set { m_DistanceToTPos = value; } }
    public float TimeToMove { get { return m_TimeToMove; } set { m_TimeToMove = value; } }
    public float DisableAttackTime { get { return m_DisableAttackTime; } set { m_DisableAttackTime = value; } }
    public bool EnableAttack { get { return m_EnableAttack; } set { m_EnableAttack = value; } }
    public bool EnableController { get { return m_EnableControl; } set { m_EnableControl = value; } }

    public virtual bool isInvulnerable
    {
        get { return m_Invulnerable > 0 || m_CState == CharState.Dead; }
    }

    /// <summary>
    /// The parts are cached before _Awake, so a subclass may read them before calling base._Awake.
    /// </summary>
    void Awake()
    {
        m_Transform = transform;
        m_Animation = animation;
        m_Audio = audio;
        m_Collider = collider;
        m_Motor = GetComponent<MovementMotor>();
        if (m_Motor != null)
        {
            m_Motor.m_Rigidbody = rigidbody;
            m_Motor.Reset();
        }
        _Awake();
    }

    void Start()
    {
        _Start();
    }

    void Update()
    {
        if (paused)
        {
            return;
        }
        BeforeUpdate();
        _Update();
    }

    protected virtual void _Awake()
    {
    }

    protected virtual void _Start()
    {
    }

    protected virtual void BeforeUpdate()
    {
    }

    public virtual void _Update()
    {
    }

    /// <summary>
    /// Records the state left, unless it is the same one, so a state can go back to the previous.
    /// </summary>
    public virtual void SetState(CharState state)
    {
        if (m_CState != state)
        {
            m_CPreViousState = m_CState;
        }
        m_CState = state;
    }

    /// <summary>
    /// Plays a clip with a wrap mode; a clip the character lacks is skipped.
    /// </summary>
    public void DoAction(string clipName, WrapMode mode, bool crossFade)
    {
        if (m_Animation == null || m_Animation[clipName] == null)
        {
            return;
        }
        m_Animation[clipName].wrapMode = mode;
        if (crossFade)
        {
            m_Animation.CrossFade(clipName);
        }
        else
        {
            m_Animation.Play(clipName);
        }
    }

    /// <summary>
    /// Steers the motor; rotate false keeps the current facing, and a non-zero facing turns the
    /// character that way instead of along the move.
    /// </summary>
    public void Move(Vector3 direction, float speed, bool rotate = true, Vector3 facing = default(Vector3))
    {
        if (m_Motor == null)
        {
            return;
        }
        m_Motor.movementDirection = direction;
        m_Motor.movementSpeed = speed;
        m_Motor.freezeRotation = !rotate;
        m_Motor.facingDirection = facing;
    }

    /// <summary>
    /// Squared distance on the ground plane.
    /// </summary>
    public float GetDistance(Vector3 position)
    {
        Vector3 d = position - CurrentPosition;
        d.y = 0;
        return d.sqrMagnitude;
    }

    public virtual void ApplyAtkSpeed() { }
    public virtual void ApplyDamage(int damage) { }
    public virtual void HPChange(int amount) { }
    public virtual void UpdateHpBar() { }
    protected virtual void UpdateMpBar() { }
    public virtual void Attack() { }
    public virtual void CancelAttack() { }
    protected virtual void DealDamage() { }
    public virtual void DealDamage(string objTag) { }
    public virtual int CalculateDamage() { return 0; }
    public virtual void CheckAttackState() { }
    public virtual void SetTarget(Player pComp) { }
    public virtual void Die() { }
    public virtual void Break(Vector3 attackerPos) { }
    public virtual float PrepareSkill(int pSkillIndex) { return 0; }
    public virtual void FinishSkill() { }

    /// <summary>
    /// Sent to every object when the stage pauses: the character stops where it is.
    /// </summary>
    protected virtual void OnPauseGame()
    {
        paused = true;
        Move(m_CurrentDirection, 0);
    }

    protected virtual void OnResumeGame()
    {
        paused = false;
    }
}
