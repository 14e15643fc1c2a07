using System.Collections;
using UnityEngine;

/// <summary>
/// A hero's equipped active skills: cooldowns per slot, MP cost, and the cast (wind-up, the skill
/// itself with its effect object for its duration, then back to idle).
/// </summary>
public class PlayerSkillSystem : MonoBehaviour
{
    public Player m_Player;
    [HideInInspector] public float[] m_CdTime = new float[5];
    /// <summary>
    /// In co-op each skill effect carries a Weapon naming its caster, so hits are credited to it.
    /// </summary>
    bool m_AddTrigger;

    void Update()
    {
        for (int i = 0; i < m_CdTime.Length; i++)
        {
            if (m_CdTime[i] > 0)
            {
                m_CdTime[i] -= Time.deltaTime;
            }
        }
    }

    public int CountEquippedSkills()
    {
        return m_Player.GetDataSkills().EquippedSkillOrder.Count;
    }

    public PlayerSkillData GetEquippedSkillSetting(int index)
    {
        ModelSkill skills = m_Player.GetDataSkills();
        return skills.CharacterActiveSkills[skills.EquippedSkillOrder[index]];
    }

    /// <summary>
    /// Casts equipped skill index unless it is cooling down or the hero cannot pay or act.
    /// </summary>
    public void PrepareSkill(int index)
    {
        if (index >= CountEquippedSkills() || m_CdTime[index] > 0)
        {
            return;
        }
        PlayerSkillData skill = GetEquippedSkillSetting(index);
        if (!m_Player.CheckSkillEnable(skill.MPCost))
        {
            return;
        }
        m_Player.ReduceMP(skill.MPCost);
        m_CdTime[index] = skill.SkillCooldown;
        StartCoroutine(CastSkill(index, skill));
    }

    public void AddTriggerToSkill()
    {
        m_AddTrigger = true;
    }

    IEnumerator CastSkill(int index, PlayerSkillData skill)
    {
        yield return new WaitForSeconds(m_Player.PrepareSkill(index));
        if (m_Player.CState != CharState.PreSkill)
        {
            yield break;
        }
        m_Player.SetState(CharState.Skill);
        m_Player.DoAction(skill.SpriteName.ConvertName(), WrapMode.Loop, false);
        GameObject effect = SpawnEffect(skill);
        yield return new WaitForSeconds(skill.SkillDuration);
        if (effect != null)
        {
            Destroy(effect);
        }
        if (m_Player.CState == CharState.Skill)
        {
            m_Player.SetState(CharState.AfterSkill);
            yield return new WaitForSeconds(0.2f);
            if (m_Player.CState == CharState.AfterSkill)
            {
                m_Player.FinishSkill();
            }
        }
    }

    /// <summary>
    /// The skill's hit area, from Prefabs/SkillControllers/class/skill-name, around the hero.
    /// </summary>
    GameObject SpawnEffect(PlayerSkillData skill)
    {
        GameObject prefab = Resources.Load(Constants.SKILL_PREFABS + m_Player.CharClass.ToString().ToLower() + "/" + skill.SpriteName.ConvertName()) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        GameObject effect = (GameObject)Instantiate(prefab);
        // Named as the prefab: a hit box's name carries its effect, e.g. "Stun 1".
        effect.name = prefab.name;
        effect.transform.parent = m_Player.transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localRotation = Quaternion.identity;
        foreach (Weapon hit in effect.GetComponentsInChildren<Weapon>())
        {
            hit.user = m_Player;
        }
        if (m_AddTrigger && effect.GetComponent<Weapon>() == null)
        {
            effect.AddComponent<Weapon>().user = m_Player;
        }
        return effect;
    }
}
