/*
 * Drives a ranged attack with three reusable energy balls and matching explosion effects, all
 * parked at a far-off point while idle. LoadOrbs must run before ActiveEffect, because it creates
 * the hand orbs, balls and explosions. Start picks the targets: the local player for an opponent,
 * otherwise the shared enemy list. ActiveEffect claims a free slot, places the ball at a hand
 * chosen by attack order and starts FireProjectile. That coroutine moves the ball each fixed step
 * until time runs out or isTrigger turns true, then frees the slot, plays the explosion and
 * damages targets within 3 units.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WitchController : MonoBehaviour 
{
    public Player m_Player;
    public Transform m_HandLeft, m_HandRight;
    public AudioClip m_AudioFire;

    private Transform[] m_Balls, m_Bombs;
    private PwpProjectile[] m_Triggers;
    private Quaternion[] m_Quaternions;
    private ParticleSystem[] m_Explosions;
    /// <summary>
    /// Off-scene parking spot for idle balls and explosions.
    /// </summary>
    private Vector3 m_InitPos = new Vector3(77, 77, 77);

    /// <summary>
    /// For a non-opponent this is the Global.m_Enemies list itself, so enemies added later are
    /// included.
    /// </summary>
    private List<Character> Targets;

    private void Awake() 
    {
        m_Balls = new Transform[3];
        m_Bombs = new Transform[3];
        m_Triggers = new PwpProjectile[3];
        m_Quaternions = new Quaternion[3];
        m_Explosions = new ParticleSystem[3];
        // Plays this character's break animation at double speed.
        m_Player.m_Animation["break"].speed = 2f;
    }

    private void Start()
    {
        if (m_Player.CType == CharType.Opponent)
        {
            Targets = new List<Character>();
            Targets.Add(MonoSingleton<GameScene>.Instance.getPlayer);
        }
        else
        {
            Targets = Global.m_Enemies;
        }
    }

    public void ActiveEffect()
    {
        // AtkOrder is expected to be 1..3. isTrigger true marks a free slot, and the search starts
        // at the slot for this attack order, wrapping from 2 back to 0; with all three balls in
        // flight nothing is fired.
        var id = m_Player.AtkOrder - 1;
        int busy = 0;
        while (!m_Triggers[id].isTrigger)
        {
            if (++busy > 2)
                return;
            id++;
            if (id > 2)
                id = 0;
        }

        // LoadOrbs stores the prefab rotation in every slot, so each ball faces the player's
        // direction combined with that rotation.
        m_Balls[id].rotation = m_Player.m_Transform.rotation * m_Quaternions[m_Player.AtkOrder - 1];
        m_Triggers[id].isTrigger = false;
        if (m_Player.AtkOrder == 1)
        {
            m_Balls[id].localPosition = m_HandLeft.position;
        }
        else if (m_Player.AtkOrder == 2)
        {
            m_Balls[id].localPosition = m_HandRight.position;
        }
        else if (m_Player.AtkOrder == 3)
        {
            m_Balls[id].localPosition = (m_HandLeft.position + m_HandRight.position) / 2f;
        }
        m_Player.m_GOAudioFootsteps.PlayOneShot(m_AudioFire);        

        // Flight lasts at most 1 s of fixed steps, with the step vector scaled from the player's
        // forward by AttackSpeed and 0.3.
        StartCoroutine(FireProjectile(id, 1f, m_Player.m_Transform.forward * m_Player.AttackSpeed * 0.3f));
    }

    public void LoadOrbs(Item orb)
    {
        Transform hLeft, hRight;
        // Orbs of 4 stars or more load a prefab named by their rarity; lower ones share the Common
        // prefab.
        if (orb.Star >= 4)
        {
            hLeft = Instantiate(Resources.Load("Prefabs/WeaponEffects/Witch/" + orb.Star.ConvertStarToRarityNoColor(), typeof(Transform))) as Transform;
            hRight = Instantiate(Resources.Load("Prefabs/WeaponEffects/Witch/" + orb.Star.ConvertStarToRarityNoColor(), typeof(Transform))) as Transform;
        }
        else
        {
            hLeft = Instantiate(Resources.Load("Prefabs/WeaponEffects/Witch/Common", typeof(Transform))) as Transform;
            hRight = Instantiate(Resources.Load("Prefabs/WeaponEffects/Witch/Common", typeof(Transform))) as Transform;
        }
        hLeft.parent = m_HandLeft;
        hRight.parent = m_HandRight;
        hLeft.localPosition = hLeft.position;
        hRight.localPosition = hRight.position;

        var prefab = Resources.Load("Prefabs/Weapons/Witch/Projectiles/EnergyBall", typeof(Transform)) as Transform;
        var bomb = Resources.Load("Prefabs/Effects/Explosion", typeof(Transform)) as Transform;
        // Three slots match the arrays sized in Awake, and each ball starts free with isTrigger
        // true.
        for (int i = 0; i < 3; i++)
        {
            m_Balls[i] = Instantiate(prefab, m_InitPos, prefab.rotation) as Transform;
            m_Triggers[i] = m_Balls[i].GetComponent<PwpProjectile>();
            m_Triggers[i].user = m_Player;
            m_Triggers[i].isTrigger = true;
            m_Quaternions[i] = prefab.rotation;
            m_Bombs[i] = Instantiate(bomb) as Transform;
            m_Bombs[i].localPosition = m_InitPos;
            m_Explosions[i] = m_Bombs[i].GetComponent<ParticleSystem>();
        }
    }

    IEnumerator FireProjectile(int index, float time, Vector3 direction)
    {
        // Ends when time runs out or when other code sets isTrigger true during flight. With a
        // 0.02 s fixed step, 1 s gives 50 moves.
        while (time > 0 && !m_Triggers[index].isTrigger)
        {
            m_Balls[index].Move(direction);
            time -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        // Frees the slot at once, so ActiveEffect can reuse it.
        m_Triggers[index].isTrigger = true;

        m_Bombs[index].localPosition = m_Balls[index].localPosition;
        m_Explosions[index].Play();
        Explode(m_Balls[index].localPosition);
        // The ball is parked only after its position has been used for the explosion and the
        // damage check.
        m_Balls[index].localPosition = m_InitPos;
    }

    private void Explode(Vector3 pos)
    {
        for (int i = 0; i < Targets.Count; i++)
        {
            // Null entries and invulnerable targets are skipped.
            if (Targets[i] != null && !Targets[i].isInvulnerable)
            {
                // A squared distance of 9 or less means within 3 units, which avoids a square
                // root.
                if ((pos - Targets[i].m_Transform.localPosition).sqrMagnitude <= 9f)
                {
                    DamageSystem.PlayerDealDamage(m_Player, Targets[i], -1, 0);
                    Targets[i].Break(pos);
                }
            }
        }
    }
}
