/*
 * Drives an AI-controlled ally. On awake it marks itself as an ally, caches its AIChaos component
 * and adds a PlayerTrigger that points back at it. On start it spawns an avatar HP bar and a
 * pooled name tag. Every per-ally lookup (settings, skills, passives, equipment, avatar and name)
 * indexes ModelAlly.Instance.Allies by m_OrderIndex, so OrderIndex must be set before _Start runs;
 * otherwise the default int 0 selects the first entry. Damage rolls apply skill and crit
 * multipliers that include passive bonuses. HP changes refresh the bar and float a colored label.
 * Touching pooled Item objects consumes them as heals, SP refills or chaos power.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System.Linq;
using Globals;

public class AllyPlayer : Player {

    /// <summary>
    /// Write-only. The index picks this ally's entry in ModelAlly.Instance.Allies and also offsets
    /// its HP bar vertically.
    /// </summary>
    public int OrderIndex { set { m_OrderIndex = value; } }
	
	protected AllyHpBar m_HealthBar;
	/// <summary>
	/// Fed by ChaosStone pickups in OnTriggerEnter.
	/// </summary>
	protected AIChaos m_Chaos;
	protected int m_OrderIndex;

    protected override void _Awake()
    {
        base._Awake();
		m_CharType = CharType.Ally;
		m_Chaos = GetComponent<AIChaos>();
		gameObject.AddComponent<PlayerTrigger>().m_Player = this;
    }

	protected override void _Start()
	{
		base._Start();

		// The prefab serves only as a template; its own local position is the base for the
		// placement below.
		GameObject avatar = Resources.Load("Prefabs/UI/AllyAvatar") as GameObject;

		m_HealthBar = NGUITools.AddChild(MonoSingleton<CoopManager>.Instance.m_CharAnchor, avatar).GetComponent<AllyHpBar>();
		m_HealthBar.SetAvatar(CharClass);
        // Stacks avatars downward 100 units per order index: index 0 sits at the prefab's y, index
        // 2 at that y minus 200.
        m_HealthBar.transform.localPosition = new Vector3(avatar.transform.localPosition.x,
        													avatar.transform.localPosition.y - (m_OrderIndex * 100),
                                                         	avatar.transform.localPosition.z);
		// The tween runs between the final placed position and 3 units above it, so both ends must
		// be set after the position is fixed.
		m_HealthBar.GetComponent<TweenPosition>().from = m_HealthBar.transform.localPosition;
        m_HealthBar.GetComponent<TweenPosition>().to = new Vector3(m_HealthBar.transform.localPosition.x,
                                                        	m_HealthBar.transform.localPosition.y + 3,
                                                        	m_HealthBar.transform.localPosition.z);
        
		// The tag receives the head position and this ally's name, and is parented under the
		// damage label container.
		AllyNameTag nameTag = (PoolManager.Spawn("AllyNameTag")).GetComponent<AllyNameTag>();
		nameTag.SetName(m_HeadPos, ModelAlly.Instance.Allies[m_OrderIndex].Name);
		nameTag.SetParent(MonoSingleton<DamageLabelSystem>.Instance.m_Container);
	}
	
	public override int CalculateDamage()
	{
        // Example: RawDamage 100 in Skill state with DamageMult 1.5 gives 150; a crit with
        // CritMult 1.5 plus passive CritDamage 0.5 doubles that to 300.
        float pDamage = RawDamage;
		if (CState == CharState.Skill || CState == CharState.AfterSkill)
		{
			pDamage *= m_CurSkillData.DamageMult;
		}
        // critical hit determination
        if (Random.Range(0f, 1f) < GetSetting().CritRate + m_Passive.CritRate)
        {
            // Crit chance and multiplier are each the base setting plus the passive bonus;
            // m_IsCrit is set on both branches, so it reflects only this roll.
            pDamage *= GetSetting().CritMult + m_Passive.CritDamage;
            m_IsCrit = true;
        }
        else
            m_IsCrit = false;
        // With int arguments Random.Range returns 0 to 99, so under 50 is an even split between
        // the two slash sounds.
        if (Random.Range(0, 100) < 50)
        {
            m_WeaponAudio.PlayOneShot(Sound.audioSlash1);
        }
        else
        {
            m_WeaponAudio.PlayOneShot(Sound.audioSlash2);
        }
		// Adding 0.5 before truncating rounds positive values to the nearest integer: 149.5
		// becomes 150.
		return (int)(pDamage + 0.5f);
	}
	
    /// <summary>
    /// A positive amount is a heal, negative is damage and zero shows a miss label.
    /// </summary>
    public override void HPChange(int amount)
    {
		// The bar refreshes for every amount, including a miss. The bracketed hex tags color the
		// label, and damage is shown negated as a positive number.
		UpdateHpBar();
        
		if (amount < 0)
        	MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("[ff0000]" + -amount + "[-]", transform.position, 1);
		else if (amount == 0)
			MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("[7fff00]miss[-]", m_Transform.localPosition, 1);
		else
			MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("[7fff00]+" + amount + "[-]", m_Transform.localPosition, 1);
    }

	public override void UpdateHpBar()
	{
		// The float cast avoids integer division: 30 of 120 gives 0.25 rather than 0.
		m_HealthBar.Adjust((float)CurrentHP/MaxHP);
	}

	/// <summary>
	/// Empty override: no MP display is updated for allies.
	/// </summary>
	protected override void UpdateMpBar()
	{
	}
	
	/// <summary>
	/// ClampForever holds the last frame of the death clip. Attacks are disabled before the death
	/// animation, sound and effect shutdown.
	/// </summary>
	public override void Die()
	{
		SetState(CharState.Dead);
		EnableAttack = false;
		DoAction("die", WrapMode.ClampForever, false);
        m_Audio.PlayOneShot(Sound.audioDie);
		PlayWalkingEffect(false);
		// Slide particles are stopped and cleared only when they are playing.
		if (Slide.isPlaying)
		{
			Slide.Stop();
			Slide.Clear();
		}
		StartCoroutine(NoNeedToFightAnymore());
	}

    protected IEnumerator NoNeedToFightAnymore()
	{
		// Enemy detection is re-run half a second after the death state is set.
		yield return new WaitForSeconds(0.5f);
		MonoSingleton<CoopManager>.Instance.EnemyDetectPlayer();
	}

	protected override void BreakEffect()
	{
		MonoSingleton<DamageLabelSystem>.Instance.GenerateLabel("[ff0000]BREAK[-]", CurrentPosition, 1);
	}

    /// <summary>
    /// Both read the entry selected by m_OrderIndex.
    /// </summary>
    public override PlayerData GetSetting() { return ModelAlly.Instance.Allies[m_OrderIndex].Character.CurrentConfig; }
    public override ModelSkill GetDataSkills() { return ModelAlly.Instance.Allies[m_OrderIndex].Skills; }

	protected override void LoadPassive()
	{
		// A new PassiveSetting on every load. Skill passives go first, item passives are reset and
		// then added for six equipment slots, and CalculateValue runs last, after all sources.
		m_Passive = new PassiveSetting();
		m_Passive.LoadPassive(ModelAlly.Instance.Allies[m_OrderIndex].Skills.CharacterPassiveSkills);
		m_Passive.ResetItemPassive();
		m_Passive.LoadItemPassive(ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterWeaponEquipped);
		m_Passive.LoadItemPassive(ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterAmuletEquipped);
		m_Passive.LoadItemPassive(ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterArmorEquipped);
		m_Passive.LoadItemPassive(ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterHelmetEquipped);
		m_Passive.LoadItemPassive(ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterShoesEquipped);
		m_Passive.LoadItemPassive(ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterAvatarEquipped);
		m_Passive.CalculateValue();
	}

	protected override Item GetItem(string type)
	{
		// Maps a slot name to the equipped item. The avatar slot isn't reachable here, and any
		// other string gives null.
		switch (type)
		{
		case "weapon":
			return ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterWeaponEquipped;
		case "armor":
			return ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterArmorEquipped;
		case "amulet":
			return ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterAmuletEquipped;
		case "helmet":
			return ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterHelmetEquipped;
		case "shoes":
			return ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterShoesEquipped;
		default:
			return null;
		}
	} 

	protected override void LoadAvatar()
	{
		m_Skin.GetComponent<PlayerAvatarLoader>().LoadAvatar(ModelAlly.Instance.Allies[m_OrderIndex].Items.CharacterAvatarEquipped);
	}
	
	protected virtual void OnTriggerEnter(Collider obj)
	{
		// Only a living ally collects objects tagged Item; while dead, it leaves them in place.
		if (obj != null && CState != CharState.Dead && obj.CompareTag("Item"))
		{
			// The pickup is removed from ItemManager's list before the switch and despawned after
			// it, so any Item-tagged object is consumed even if its name matches no case.
			MonoSingleton<ItemManager>.Instance.itemsList.Remove(obj.transform);
            switch (obj.gameObject.name)
			{
				case "HP":
                    // Heals by a percentage of MaxHP, passed as negative damage: an indicator of
                    // 20 with MaxHP 500 gives ApplyDamage(-100).
                    ApplyDamage(-(ModelItemInGame.ItemIndicator[obj.name] * MaxHP / 100));
                    StartCoroutine(PlayHealEffect(2f));
					break;
				case "SP":
                    // SP works the same way through ReduceMP with a negative amount, then flashes
                    // the circle yellow.
                    ReduceMP(-(ModelItemInGame.ItemIndicator[obj.name] * MaxMP / 100));
					Circle.SetColor(Color.yellow);
					Circle.StartAnimation();
					break;
                case "ChaosStone":
					// ChaosStone passes its indicator value directly, not as a percentage.
					m_Chaos.AbsorbChaosPower(ModelItemInGame.ItemIndicator[obj.name]);
					break;
			}
			PoolManager.Despawn(obj.gameObject);
		}
	}

}
