/*
 * Base for ranged mobs that each own one projectile instance. _Start creates it at m_InitPos.
 * AttackTrigger moves it to the weapon, aims it with the enemy's rotation and hands it to Shot,
 * which subclasses override to fly it. On top of the base attack timer, Attack is gated by an
 * extra m_Delay cooldown of DELAY_TIME_ATK, which subclasses set; while that cooldown runs, the
 * enemy idles. Disabling the enemy hides the projectile and parks it.
 */
using UnityEngine;

public class EnemyRange : Mob
{
    public Transform ProjectilePrefab;

    protected Transform m_Projectile;
    protected Quaternion m_Quaternion;

    protected EwpProjectile m_ProjectileTrigger;

    protected float DELAY_TIME_ATK;
    protected float m_Delay;

    /// <summary>
    /// Parking spot for the idle projectile; the Shot coroutines shown return it here when they
    /// finish.
    /// </summary>
    protected Vector3 m_InitPos = new Vector3(77f, 77f, 77f);

    protected override void _Awake()
    {
        base._Awake();
        EnableAttack = true;

        AttackTime = m_Animation["pre-atk"].length + m_Animation["attack"].length + m_Animation["post-atk"].length;
    }

    protected override void _Start()
    {
        base._Start();
        if (m_Projectile == null)
        {
            m_Projectile = Instantiate(ProjectilePrefab, m_InitPos, ProjectilePrefab.rotation) as Transform;
            // The prefab's rotation is kept so that each shot can be aimed as the enemy's rotation
            // times this offset.
            m_Quaternion = m_Projectile.rotation;
            m_ProjectileTrigger = m_Projectile.GetComponent<EwpProjectile>();
            m_ProjectileTrigger.user = this;
            m_Projectile.gameObject.SetActive(true);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (m_Projectile != null)
        {
            m_Projectile.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (m_Projectile != null)
        {
            m_Projectile.gameObject.SetActive(false);
            m_Projectile.localPosition = m_InitPos;
        }
    }

    public override void _Update()
    {
        if (m_Delay > 0)
        {
            m_Delay -= Time.deltaTime;
        }
        base._Update();
    }

    public override void Attack()
    {
        // With DELAY_TIME_ATK 6, a second Attack call within 6 s does not attack; if attacking is
        // not disabled, it plays idle instead.
        if (m_Delay <= 0)
        {
            m_Delay = DELAY_TIME_ATK;
            base.Attack();
        }
        else if(m_DisableAttackTime <= 0)
        {
            DoAction("idle", WrapMode.Loop, false);
        }
    }

    protected override void AttackTrigger()
    {
        if (!m_DidAttack && CurrentAttackTime < AttackTime - m_TimeAttackPoint)
        {
            m_DidAttack = true;
            m_Projectile.localPosition = weapon.position;
            m_Projectile.rotation = m_Transform.rotation * m_Quaternion;
            Shot();
            m_Audio.PlayOneShot(m_AudioAttack);
        }
    }

    protected virtual void Shot()
    {
    }

    public override void SetCoopComponent()
    {
        Destroy(GetComponent(typeof(EnemyTrigger)));
        gameObject.AddComponent<CoopEnemyTrigger>().user = this;
        if (m_Projectile != null)
        {
            Destroy(m_Projectile.GetComponent(typeof(EwpProjectile)));
            // The projectile's trigger component is swapped as well, and the new one is linked
            // back to this enemy.
            m_ProjectileTrigger = m_Projectile.gameObject.AddComponent<CoopEnemyProjectile>();
            m_ProjectileTrigger.user = this;
        }
    }
}
