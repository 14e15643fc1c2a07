/*
 * Builds a hero's combat stats from its character's settings, equipped items and passive skills,
 * and drives its state machine every frame. _Start loads passives, the weapon and the avatar in
 * that order, fills HP and MP, then enters Idle. _Update runs timers and per-state transitions,
 * and UpdateSwing moves the combo on as the swing clips start and end. A hit flows from the
 * attacker's CalculateDamage into the defender's ApplyDamage and Break, which update HP, bars and
 * labels. Passive is built once and cached, so item or skill changes only show up after
 * LoadPassive runs again.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A hero: the local player, or, driven by AIController, an arena opponent (CType Opponent) or a
/// co-op ally (AllyPlayer). Settings, skills, items and avatar come from the character it plays.
/// Attacks run as a combo: each swing plays "pre-atk-N" then "attack-N" (AState PreAtk, then
/// Attack while the blow lands), then AtkOrder moves on; past the third swing comes PostAtk.
/// </summary>
public class Player : Character
{
    public CharacterClassType CharClass;
    public ParticleSystem Slide;
    public CircleEffect Circle;
    public PlayerSound Sound;
    public ParticleSystem[] WeaponEffects = new ParticleSystem[0];
    public ParticleSystem m_HealEffect;
    public AudioSource m_GOAudioFootsteps;
    public Bar m_HpBar;
    public Bar m_MpBar;

    /// <summary>
    /// Multiplies RawDamage after the passive attack buff; 1 leaves damage unchanged.
    /// </summary>
    [HideInInspector] public float m_AtkFactor = 1f;
    /// <summary>
    /// Scales MaxHP after the passive HP bonus is added.
    /// </summary>
    [HideInInspector] public float m_HPFactor = 1f;
    [HideInInspector] public int m_EnemyLv;
    /// <summary>
    /// Set by every CalculateDamage call, so it reflects only the most recent roll.
    /// </summary>
    [HideInInspector] public bool m_IsCrit;
    /// <summary>
    /// While true, a Run or Walk never stops on time or distance, and a finished slide goes back to
    /// Run instead of Idle.
    /// </summary>
    [HideInInspector] public bool isHolding;
    /// <summary>
    /// Read when Slide is entered, so it must be set before SetState(CharState.Slide).
    /// </summary>
    [HideInInspector] public Vector3 SlideDirection;
    /// <summary>
    /// One-based swing index used to build the clip names "pre-atk-N" and "attack-N". It is reset
    /// to 1 by PostAtk, NotAtk and Break. ApplyAtkSpeed only adjusts swings 1 to 3.
    /// </summary>
    [HideInInspector] public int AtkOrder = 1;

    protected PassiveSetting m_Passive;
    protected PlayerSkillData m_CurSkillData;
    protected AudioSource m_WeaponAudio;
    protected Collider m_WeaponCollider;
    protected WitchController m_WitchOrbs;
    /// <summary>
    /// Kept between 0 and MaxMP by ReduceMP.
    /// </summary>
    protected int m_CurrentMP;

    public PlayerSkillData CurrentSkill { get { return m_CurSkillData; } }
    public int CurrentMP { get { return m_CurrentMP; } }

    /// <summary>
    /// Built on first use, so a stat read before _Start still sees the passive values.
    /// </summary>
    PassiveSetting Passive
    {
        get
        {
            if (m_Passive == null)
            {
                LoadPassive();
            }
            return m_Passive;
        }
    }

    /// <summary>
    /// The sum is scaled and then truncated. For example, HP 100 plus passive 20 with factor 1.5
    /// gives 180.
    /// </summary>
    public int MaxHP { get { return (int)((GetSetting().HP + Passive.HP) * m_HPFactor); } }
    /// <summary>
    /// The passive MP is truncated on its own before it is added.
    /// </summary>
    public int MaxMP { get { return GetSetting().MP + (int)Passive.MP; } }
    public float BreakRate { get { return GetSetting().BreakRate + Passive.BreakRate; } }

    /// <summary>
    /// Base attack plus the weapon's value and weapon-attack bonuses, scaled by the co-op boost.
    /// </summary>
    public float RawDamage
    {
        get
        {
            Item weaponItem = GetItem("weapon");
            // Example: attack 10, weapon 5 and WeaponAtk 5 give 20; with BuffAtk 0.5 and factor 1,
            // the result is 30.
            float value = GetSetting().AttackDamage + (weaponItem != null ? weaponItem.GetItemValue() : 0) + Passive.WeaponAtk;
            return value * (1 + Passive.BuffAtk) * m_AtkFactor;
        }
    }

    /// <summary>
    /// Base defence plus the armor, helmet and shoes values and the avatar's defence bonus.
    /// </summary>
    public int Defense
    {
        get
        {
            float value = GetSetting().Def + Passive.Def_Item;
            foreach (string type in new string[] { "armor", "helmet", "shoes" })
            {
                Item item = GetItem(type);
                if (item != null)
                {
                    value += item.GetItemValue();
                }
            }
            // BuffDef is a plain multiplier, unlike BuffAtk, which is added to 1. The amulet adds
            // nothing here. Example: Def 10, Def_Item 2 and armor 5 give 17; times 1.2 that is
            // 20.4, which truncates to 20.
            return (int)(value * Passive.BuffDef);
        }
    }

    public override bool isInvulnerable
    {
        // While sliding, ApplyDamage turns every positive hit into a dodge and Break returns
        // early.
        get { return base.isInvulnerable || m_CState == CharState.Slide; }
    }

    /// <summary>
    /// The character this hero plays: the current one, or the arena opponent.
    /// </summary>
    protected virtual CharacterStruct Data
    {
        // Read afresh on every call. Every type but Opponent reads the account's current character
        // unless a subclass overrides this.
        get { return m_CharType == CharType.Opponent ? ModelOpponent.Instance.Opponent : Account.Instance.CurrentCharacter; }
    }

    public virtual PlayerData GetSetting() { return Data.Character.CurrentConfig; }
    public virtual ModelSkill GetDataSkills() { return Data.Skills; }

    /// <summary>
    /// Any unknown slot name returns null, which callers treat as an empty slot.
    /// </summary>
    protected virtual Item GetItem(string type)
    {
        switch (type)
        {
            case "weapon": return Data.Items.CharacterWeaponEquipped;
            case "armor": return Data.Items.CharacterArmorEquipped;
            case "amulet": return Data.Items.CharacterAmuletEquipped;
            case "helmet": return Data.Items.CharacterHelmetEquipped;
            case "shoes": return Data.Items.CharacterShoesEquipped;
            default: return null;
        }
    }

    /// <summary>
    /// Item passives are reset before the slots are loaded and the avatar comes last.
    /// CalculateValue runs at the end so the totals include every source. Replaces any cached
    /// m_Passive.
    /// </summary>
    protected virtual void LoadPassive()
    {
        m_Passive = new PassiveSetting();
        m_Passive.LoadPassive(Data.Skills.CharacterPassiveSkills);
        m_Passive.ResetItemPassive();
        foreach (string type in new string[] { "weapon", "amulet", "armor", "helmet", "shoes" })
        {
            m_Passive.LoadItemPassive(GetItem(type));
        }
        m_Passive.LoadItemPassive(Data.Items.CharacterAvatarEquipped);
        m_Passive.CalculateValue();
    }

    protected virtual void LoadAvatar()
    {
        m_Skin.GetComponent<PlayerAvatarLoader>().LoadAvatar(Data.Items.CharacterAvatarEquipped);
    }

    /// <summary>
    /// A witch fires orbs from her hands; a warrior strikes with the weapon's trigger collider.
    /// </summary>
    protected virtual void LoadWeapon()
    {
        // The witch check comes first, so a witch never gets m_WeaponCollider and _Update's
        // collider toggle skips her.
        m_WitchOrbs = GetComponent<WitchController>();
        if (m_WitchOrbs != null)
        {
            m_WitchOrbs.LoadOrbs(GetItem("weapon"));
            m_WeaponAudio = m_WitchOrbs.m_HandLeft.audio;
        }
        else if (weapon != null)
        {
            m_WeaponCollider = weapon.collider;
            m_WeaponAudio = weapon.audio;
            // Hands the weapon component a reference back to this hero.
            weapon.GetComponent<Weapon>().user = this;
        }
    }

    protected override void _Awake()
    {
        base._Awake();
        TargetTag = "Enemy";
    }

    protected override void _Start()
    {
        base._Start();
        if (m_CharType == CharType.Opponent)
        {
            // An arena opponent aims at players instead of the default enemies.
            TargetTag = "Player";
        }
        // Passives must load before MaxHP and MaxMP are read below.
        LoadPassive();
        LoadWeapon();
        LoadAvatar();
        // Keeps HP that is already positive and only fills it when it is zero or less; MP is
        // always refilled.
        if (m_CurrentHP <= 0)
        {
            m_CurrentHP = MaxHP;
        }
        m_CurrentMP = MaxMP;
        // An ally's bar is only made after this, in AllyPlayer._Start.
        if (m_CharType != CharType.Ally)
        {
            UpdateHpBar();
            UpdateMpBar();
        }
        // Clip speeds must be set before any attack plays.
        ApplyAtkSpeed();
        SetState(CharState.Idle);
    }

    public bool IsEnable()
    {
        return enabled && !paused && m_CState != CharState.Dead;
    }

    /// <summary>
    /// Whether a skill or dash costing mp can start now.
    /// </summary>
    public bool CheckSkillEnable(int mp)
    {
        // Attack, Run, Walk, Slide and Idle all allow a skill, so a cost of 0 passes in any of
        // them.
        switch (m_CState)
        {
            case CharState.Dead:
            case CharState.GetHit:
            case CharState.PreSkill:
            case CharState.Skill:
            case CharState.AfterSkill:
                return false;
        }
        return m_CurrentMP >= mp;
    }

    public override void ApplyAtkSpeed()
    {
        Item weaponItem = GetItem("weapon");
        // No weapon, or a speed of zero or less, gives 1. A speed of 2 plays a 0.4 s clip in 0.2
        // s.
        m_AttackSpeed = weaponItem != null && weaponItem.data.Speed > 0 ? weaponItem.data.Speed : 1f;
        for (int i = 1; i <= 3; i++)
        {
            if (m_Animation["attack-" + i] != null) m_Animation["attack-" + i].speed = m_AttackSpeed;
            if (m_Animation["pre-atk-" + i] != null) m_Animation["pre-atk-" + i].speed = m_AttackSpeed;
        }
    }

    public override void _Update()
    {
        if (m_CState == CharState.Dead)
        {
            return;
        }
        // Both timers can go below zero; every check against them uses <= 0.
        if (m_TimeToMove > 0)
        {
            m_TimeToMove -= Time.deltaTime;
        }
        if (m_DisableAttackTime > 0)
        {
            m_DisableAttackTime -= Time.deltaTime;
        }

        switch (m_CState)
        {
            case CharState.Run:
            case CharState.Walk:
                // A tapped move ends at the target or when its time is up; AIController steers its
                // heroes itself.
                float stop = GetSetting().DistanceStopMove;
                // The distance is compared with stop squared. For example, stop 0.5 ends the move
                // once GetDistance reports 0.25 or less.
                if (m_CharType == CharType.Player && !isHolding && (m_TimeToMove <= 0 || GetDistance(m_TargetPosition) <= stop * stop))
                {
                    SetState(CharState.Idle);
                }
                break;
            case CharState.Slide:
                // The slide lasts until m_TimeToMove, counted down above, runs out.
                if (m_TimeToMove <= 0)
                {
                    Slide.Stop();
                    SetState(isHolding ? CharState.Run : CharState.Idle);
                }
                break;
            case CharState.Attack:
                UpdateSwing();
                break;
            case CharState.GetHit:
                // m_DisableAttackTime was set to the break clip's play time when GetHit began.
                if (m_DisableAttackTime <= 0)
                {
                    m_EnableAttack = true;
                    SetState(CharState.Idle);
                }
                break;
        }
        if (m_WeaponCollider != null)
        {
            // The collider is on only while the blow lands, not during the wind-up or the finish.
            m_WeaponCollider.enabled = m_CState == CharState.Attack && m_AState == AtkState.Attack;
        }
    }

    /// <summary>
    /// The blow lands when "attack-N" starts; when it ends the combo moves on to the next swing.
    /// </summary>
    void UpdateSwing()
    {
        // Relies on SetAttackState having queued "attack-N" after "pre-atk-N", so the change to
        // Attack happens on the frame the queued clip starts. After a swing ends, CharState stays
        // Attack with NotAtk, and the next swing has to be started by another
        // SetAttackState(Attack).
        if (m_AState == AtkState.PreAtk && m_Animation.IsPlaying("attack-" + AtkOrder))
        {
            m_AState = AtkState.Attack;
            ActivateAttackEffect();
        }
        else if (m_AState == AtkState.Attack && !m_Animation.IsPlaying("attack-" + AtkOrder))
        {
            m_AState = AtkState.NotAtk;
            AtkOrder++;
        }
        else if (m_AState == AtkState.PostAtk && !m_Animation.IsPlaying("post-atk"))
        {
            // AtkOrder was already reset to 1 when PostAtk began.
            m_AState = AtkState.NotAtk;
        }
    }

    /// <summary>
    /// Attack starts swing AtkOrder; PostAtk plays the combo's finish; NotAtk breaks the combo.
    /// </summary>
    public void SetAttackState(AtkState state)
    {
        switch (state)
        {
            case AtkState.Attack:
                // Once mode on both clips lets IsPlaying turn false when they end, which is what
                // UpdateSwing waits for.
                m_AState = AtkState.PreAtk;
                m_Animation.Play("pre-atk-" + AtkOrder);
                m_Animation["pre-atk-" + AtkOrder].wrapMode = WrapMode.Once;
                m_Animation["attack-" + AtkOrder].wrapMode = WrapMode.Once;
                m_Animation.PlayQueued("attack-" + AtkOrder);
                break;
            case AtkState.PostAtk:
                // The combo's finish: the next combo starts again from the first swing.
                m_AState = AtkState.PostAtk;
                AtkOrder = 1;
                DoAction("post-atk", WrapMode.Once, false);
                break;
            case AtkState.NotAtk:
                m_AState = AtkState.NotAtk;
                AtkOrder = 1;
                break;
            // Any other value, such as PreAtk, is stored as it is and plays nothing.
            default:
                m_AState = state;
                break;
        }
    }

    /// <summary>
    /// Witches hand the whole effect to their orbs and play no swing sound here.
    /// </summary>
    protected virtual void ActivateAttackEffect()
    {
        if (m_WitchOrbs != null)
        {
            m_WitchOrbs.ActiveEffect();
            return;
        }
        for (int i = 0; i < WeaponEffects.Length; i++)
        {
            WeaponEffects[i].Play();
        }
        // Odd swings (1 and 3) use audioAtk1 and swing 2 uses audioAtk2.
        m_WeaponAudio.PlayOneShot(AtkOrder % 2 == 1 ? Sound.audioAtk1 : Sound.audioAtk2);
    }

    /// <summary>
    /// Stops movement but keeps the facing direction.
    /// </summary>
    protected virtual void OnAttackState()
    {
        Move(m_CurrentDirection, 0);
    }

    public override void SetState(CharState state)
    {
        // The base class is updated first, then each state sets speed, clip and effects.
        base.SetState(state);
        switch (state)
        {
            case CharState.Idle:
                Move(m_CurrentDirection, 0);
                DoAction("idle", WrapMode.Loop, true);
                PlayWalkingEffect(false);
                break;
            case CharState.Walk:
                Move(m_CurrentDirection, GetSetting().SpeedWalk * m_SpeedFactor);
                DoAction("walk", WrapMode.Loop, true);
                PlayWalkingEffect(true);
                break;
            case CharState.Run:
                Move(m_CurrentDirection, GetSetting().SpeedRun * m_SpeedFactor);
                DoAction("run", WrapMode.Loop, true);
                PlayWalkingEffect(true);
                break;
            case CharState.Attack:
                PlayWalkingEffect(false);
                OnAttackState();
                break;
            case CharState.Slide:
                // Slide speed ignores m_SpeedFactor, unlike walk and run.
                Move(SlideDirection, GetSetting().SpeedSlide, true, SlideDirection);
                DoAction("dash", WrapMode.Once, false);
                Slide.Play();
                m_Audio.PlayOneShot(Sound.audioSlide);
                break;
            case CharState.GetHit:
                Move(m_CurrentDirection, 0);
                DoAction("break", WrapMode.Once, false);
                m_EnableAttack = false;
                // The stun lasts the clip's length divided by its speed, so a 1 s clip at speed 2
                // stuns for 0.5 s; without the clip it lasts 0.5 s.
                m_DisableAttackTime = m_Animation["break"] != null ? m_Animation["break"].length / m_Animation["break"].speed : 0.5f;
                m_Audio.PlayOneShot(Sound.audioBreak);
                BreakEffect();
                break;
            // Skill itself has no case here, so entering it leaves movement and animation as they
            // were.
            case CharState.PreSkill:
            case CharState.AfterSkill:
                Move(m_CurrentDirection, 0);
                break;
            case CharState.Dead:
                Move(m_CurrentDirection, 0);
                DoAction("die", WrapMode.ClampForever, false);
                PlayWalkingEffect(false);
                break;
        }
    }

    public override int CalculateDamage()
    {
        float pDamage = RawDamage;
        // The skill multiplier applies only in Skill and AfterSkill, not during the PreSkill
        // wind-up.
        if ((m_CState == CharState.Skill || m_CState == CharState.AfterSkill) && m_CurSkillData != null)
        {
            pDamage *= m_CurSkillData.DamageMult;
        }
        // A combined crit rate of 0 never crits.
        if (Random.Range(0f, 1f) < GetSetting().CritRate + Passive.CritRate)
        {
            pDamage *= GetSetting().CritMult + Passive.CritDamage;
            m_IsCrit = true;
        }
        else
        {
            m_IsCrit = false;
        }
        // Adding 0.5 before truncating rounds to the nearest integer. Example: 30 raw damage,
        // skill mult 2 and crit mult 1.5 give 90.
        return (int)(pDamage + 0.5f);
    }

    /// <summary>
    /// Negative damage heals. A hit is dodged by chance unless invulnerable; defence lowers it to
    /// no less than 1.
    /// </summary>
    public override void ApplyDamage(int damage)
    {
        if (m_CState == CharState.Dead)
        {
            return;
        }
        // Healing skips both dodge and defence. A damage of 0 is not dodged, but it changes
        // nothing and still shows the miss label.
        if (damage < 0 || (!isInvulnerable && Random.Range(0f, 1f) >= GetSetting().DodgeRate + Passive.DodgeRate))
        {
            m_Dodge = false;
            // Example: 25 damage against defence 20 takes 5; against defence 30 it takes 1.
            m_QuantityOfHpChange = damage > 0 ? Mathf.Max(1, damage - Defense) : damage;
            // The hit is stored as a positive loss, so HPChange receives its negative. Healing
            // cannot raise HP past MaxHP.
            m_CurrentHP = Mathf.Clamp(m_CurrentHP - m_QuantityOfHpChange, 0, MaxHP);
            HPChange(-m_QuantityOfHpChange);
            if (m_CurrentHP <= 0)
            {
                Die();
            }
        }
        else
        {
            // Break reads m_Dodge, so ApplyDamage must run before Break for the same hit.
            m_Dodge = true;
            m_QuantityOfHpChange = 0;
            HPChange(0);
        }
    }

    /// <summary>
    /// A negative amount shows the HP lost, zero shows a miss and a positive amount shows a heal.
    /// </summary>
    public override void HPChange(int amount)
    {
        UpdateHpBar();
        if (amount < 0)
            MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("[ff0000]" + -amount + "[-]", CurrentPosition, 1);
        else if (amount == 0)
            MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("[7fff00]miss[-]", CurrentPosition, 1);
        else
            MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("[7fff00]+" + amount + "[-]", CurrentPosition, 1);
    }

    public override void UpdateHpBar()
    {
        if (m_HpBar != null)
        {
            m_HpBar.Adjust((float)m_CurrentHP / MaxHP);
        }
    }

    protected override void UpdateMpBar()
    {
        if (m_MpBar != null)
        {
            m_MpBar.Adjust((float)m_CurrentMP / MaxMP);
        }
    }

    /// <summary>
    /// Positive mp is spent, negative restores; the pool stays between 0 and MaxMP.
    /// </summary>
    public void ReduceMP(int mp)
    {
        // Example: 50 MP minus a cost of 20 leaves 30; restoring 100 from 30 with MaxMP 80 stops
        // at 80.
        m_CurrentMP = Mathf.Clamp(m_CurrentMP - mp, 0, MaxMP);
        UpdateMpBar();
    }

    /// <summary>
    /// Life and mana drain from items give back a share of the damage dealt.
    /// </summary>
    public void Drain(int damage)
    {
        // Life drain is skipped once dead but mana drain is not. Shares are truncated, so 5 damage
        // at 0.1 gives back nothing, while 100 damage gives 10.
        if (Passive.LifeDrain_Item > 0 && m_CState != CharState.Dead)
        {
            m_CurrentHP = Mathf.Min(MaxHP, m_CurrentHP + (int)(damage * Passive.LifeDrain_Item));
            UpdateHpBar();
        }
        if (Passive.ManaDrain_Item > 0)
        {
            ReduceMP(-(int)(damage * Passive.ManaDrain_Item));
        }
    }

    /// <summary>
    /// Only the local hero earns: the EXP waits in Account.tmpEXP until the stage is saved. A new
    /// level reloads the stats and refills HP and MP.
    /// </summary>
    public void EarnEXP(int exp, int enemyLevel)
    {
        if (m_CharType != CharType.Player)
        {
            return;
        }
        // The level is measured on saved EXP plus EXP still pending, before and after the gain.
        int before = ModelCharacter.CalculateLevelFromEXP(Account.Instance.CurrentCharacter.EXP + Account.Instance.tmpEXP);
        // The event multiplier scales every gain; 10 EXP at multiplier 2 adds 20.
        Account.Instance.tmpEXP += exp * ModelEvent.EventMultipleExp;
        if (ModelCharacter.CalculateLevelFromEXP(Account.Instance.CurrentCharacter.EXP + Account.Instance.tmpEXP) > before)
        {
            // Reloaded before MaxHP and MaxMP are read so the refill uses the new level's values;
            // the passive cache is not rebuilt.
            Account.Instance.CurrentCharacter.Character.ReloadCurrentPlayerData();
            m_CurrentHP = MaxHP;
            m_CurrentMP = MaxMP;
            UpdateHpBar();
            UpdateMpBar();
            m_Audio.PlayOneShot(Sound.audioLvUp);
            MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("[ffd700]LEVEL UP[-]", CurrentPosition, 1.5f);
        }
    }

    public override void Break(Vector3 attackerPos)
    {
        // An invulnerable or dodging hero, or one already hit or using a skill, cannot be broken.
        if (isInvulnerable || m_Dodge)
        {
            return;
        }
        switch (m_CState)
        {
            case CharState.PreSkill:
            case CharState.Skill:
            case CharState.AfterSkill:
            case CharState.GetHit:
                return;
        }
        // Break immunity is a chance; a total of 0 always breaks.
        if (Random.Range(0f, 1f) >= GetSetting().BreakImmunity + Passive.BreakImmunity)
        {
            // Breaking cancels the combo so the next attack starts from the first swing.
            m_AState = AtkState.NotAtk;
            AtkOrder = 1;
            SetState(CharState.GetHit);
        }
    }

    protected virtual void BreakEffect()
    {
        MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("BREAK", CurrentPosition, 1);
    }

    /// <summary>
    /// Starts skill pSkillIndex of the equipped ones: the hero stops and winds up; returns how long.
    /// </summary>
    public override float PrepareSkill(int pSkillIndex)
    {
        ModelSkill skills = GetDataSkills();
        // pSkillIndex picks a slot in EquippedSkillOrder, and that entry picks the skill from
        // CharacterActiveSkills; an index out of range throws.
        m_CurSkillData = skills.CharacterActiveSkills[skills.EquippedSkillOrder[pSkillIndex]];
        m_AState = AtkState.NotAtk;
        SetState(CharState.PreSkill);
        string clip = "pre-" + m_CurSkillData.SpriteName.ConvertName();
        DoAction(clip, WrapMode.Once, false);
        m_Audio.PlayOneShot(Sound.audioSkill);
        // Returns the clip's length without dividing by its speed, or 0.3 s when there is no clip.
        return m_Animation[clip] != null ? m_Animation[clip].length : 0.3f;
    }

    public override void FinishSkill()
    {
        // Skill data is cleared after leaving the skill states, which are the only ones where
        // CalculateDamage reads it.
        SetState(CharState.Idle);
        m_CurSkillData = null;
    }

    public override void Die()
    {
        // After this, _Update and ApplyDamage return early.
        SetState(CharState.Dead);
        m_EnableAttack = false;
        m_Audio.PlayOneShot(Sound.audioDie);
        Slide.Stop();
    }

    /// <summary>
    /// Must be run with StartCoroutine for the wait to happen.
    /// </summary>
    public IEnumerator PlayHealEffect(float duration)
    {
        m_HealEffect.Play();
        yield return new WaitForSeconds(duration);
        m_HealEffect.Stop();
    }

    public void PlayWalkingEffect(bool value)
    {
        // A loop that is already playing is not restarted, so going from walk to run keeps the
        // footsteps going.
        if (value && !m_GOAudioFootsteps.isPlaying)
        {
            m_GOAudioFootsteps.loop = true;
            m_GOAudioFootsteps.Play();
        }
        else if (!value)
        {
            m_GOAudioFootsteps.Stop();
        }
    }
}
