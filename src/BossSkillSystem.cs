using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A boss's skills (BossData.Skills): PreSkill casts a ready skill of a type ("melee" or "range"):
/// the boss winds up ("pre-" clip, its length from PrepareSkill), then plays the skill clip for the
/// skill's Duration, moving at SpeedMovement of its walk speed and landing a blow on its target at
/// the end of every clip loop (SpeedAttack plays the loop faster), then FinishSkill. The skill then
/// cools down for its Cooldown. ForceStop ends a cast at once, still matching PrepareSkill with one
/// FinishSkill.
/// </summary>
public class BossSkillSystem : MonoBehaviour
{
    Boss m_Boss;
    float[] m_CdTime;
    /// <summary>The skill being cast (PrepareSkill ran, FinishSkill is owed), -1 for none.</summary>
    int m_Casting = -1;

    void Awake()
    {
        m_Boss = GetComponent<Boss>();
    }

    void Update()
    {
        for (int i = 0; m_CdTime != null && i < m_CdTime.Length; i++)
        {
            if (m_CdTime[i] > 0)
            {
                m_CdTime[i] -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Casts the first ready skill of the type, unless a cast runs, the boss's controller is off (a
    /// co-op boss until its intro ends) or it is broken or dead.
    /// </summary>
    public void PreSkill(string type)
    {
        List<BossSkillData> skills = m_Boss.GetBossSetting().Skills;
        if (m_Casting >= 0 || skills == null || !m_Boss.EnableController || m_Boss.CState == CharState.GetHit || m_Boss.CState == CharState.Dead)
        {
            return;
        }
        if (m_CdTime == null)
        {
            m_CdTime = new float[skills.Count];
        }
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].Type == type && m_CdTime[i] <= 0)
            {
                m_CdTime[i] = skills[i].Cooldown;
                m_Casting = i;
                StartCoroutine(Cast(i, skills[i]));
                return;
            }
        }
    }

    IEnumerator Cast(int index, BossSkillData skill)
    {
        string clip = skill.Name.ConvertName();
        m_Boss.SetState(CharState.PreSkill);
        m_Boss.Move(m_Boss.CurrentDirection, 0);
        float windUp = m_Boss.PrepareSkill(index);
        m_Boss.DoAction("pre-" + clip, WrapMode.Once, false);
        yield return new WaitForSeconds(windUp);

        m_Boss.SetState(CharState.Skill);
        m_Boss.m_Motor.m_Rigidbody.isKinematic = false;
        m_Boss.AttackSpeed = skill.SpeedAttack;
        m_Boss.ApplyAtkSpeed();
        m_Boss.DoAction(clip, WrapMode.Loop, false);
        AnimationState state = m_Boss.m_Animation[clip];
        state.speed = skill.SpeedAttack > 0 ? skill.SpeedAttack : 1f;
        float loop = state.length / state.speed, nextBlow = loop;
        for (float t = 0; t < skill.Duration; t += Time.deltaTime)
        {
            // The boss keeps facing its target (Boss.Targeting) and closes in at the skill's pace.
            m_Boss.Move(m_Boss.CurrentDirection, m_Boss.GetSetting().SpeedWalk * skill.SpeedMovement);
            if (t >= nextBlow)
            {
                nextBlow += loop;
                Blow(skill);
            }
            yield return null;
        }
        End();
    }

    /// <summary>
    /// A melee skill reaches as far as the boss's attack range; a ranged one wherever its target is.
    /// </summary>
    void Blow(BossSkillData skill)
    {
        float range = m_Boss.GetSetting().Range;
        if (skill.Type != "melee" || m_Boss.DistanceToTPos <= range * range)
        {
            m_Boss.DealDamage(m_Boss.TargetTag);
        }
    }

    /// <summary>
    /// Stops the cast of skill index, or any cast for -1: the boss takes back control and idles.
    /// </summary>
    public void ForceStop(int index)
    {
        if (m_Casting >= 0 && (index < 0 || index == m_Casting))
        {
            StopAllCoroutines();
            End();
        }
    }

    void End()
    {
        m_Casting = -1;
        m_Boss.FinishSkill();
        m_Boss.EnableController = true;
        m_Boss.Move(m_Boss.CurrentDirection, 0);
        CharState s = m_Boss.CState;
        if (s == CharState.PreSkill || s == CharState.Skill || s == CharState.AfterSkill)
        {
            m_Boss.SetState(CharState.Idle);
            m_Boss.DoAction("idle", WrapMode.Loop, true);
        }
    }
}
