/*
 * Runs a computer-controlled Player each frame. Start sorts the equipped skills into buff, melee
 * and range index lists. Update counts down the skill, slide and attack timers, fires random
 * skills when the skill timer runs out, runs the attack check, and then steers the AI. Targeting
 * writes TargetPos and m_AI.DistanceToTPos, and the skill and slide checks read these values.
 * m_IsFocusOnPlayer is set by Targeting and gates both skills and danger slides. All distance
 * thresholds are compared against squared magnitudes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIController : MonoBehaviour
{
	public Player m_AI;
	public PlayerSkillSystem m_Skills;
	public Character m_Target;
	protected Vector3 TargetPos;

	private float m_DistanceToEnemy;
	private float m_Angle;
	private float m_FieldOfView;
	/// <summary>
	/// These start low, so the first skill can fire 0.1 s after spawn and the first slide after 0.2
	/// s.
	/// </summary>
	private float m_DelaySkill = 0.1f;
	private float m_DelaySlide = 0.2f;
	private float m_FirstAtkDuration;
	
	private bool m_Attack;
	
	/// <summary>
	/// Each list holds indices into the equipped skills, sorted by SkillType in Start. A skill of
	/// any other type goes in no list and is never picked.
	/// </summary>
	private List<int> m_SLBuff;
	private List<int> m_SLMelee;
	private List<int> m_SLRange;
	
	private bool m_IsFocusOnPlayer = true;
	/// <summary>
	/// These are static, so every AI instance shares the same skill and slide intervals in seconds.
	/// </summary>
	protected static float DELAY_TIME_SKILL = 5f;
	protected static float DELAY_TIME_SLIDE = 2f;
	/// <summary>
	/// These are squared distances. For example, a warrior's m_Range of 10 means an attack starts
	/// within about 3.16 units.
	/// </summary>
	private float m_SlideDistance;
	private float m_MeleeDistance;
	private float m_RangeDistance;
	private float m_DangerDistance;
	private float m_Range;
	
	private void Start(){
		m_SLBuff = new List<int>();
		m_SLMelee = new List<int>();
		m_SLRange = new List<int>();
		
		for(int i = 0; i < m_Skills.CountEquippedSkills(); i++){
			switch(m_Skills.GetEquippedSkillSetting(i).SkillType){
			case "buff":
				m_SLBuff.Add(i);
				break;
			case "melee":
				m_SLMelee.Add(i);
				break;
			case "range":
				m_SLRange.Add(i);
				break;
			}
		}
		
		// Only WARRIOR and WITCH set the per-class values. Any other class keeps zero for field of
		// view, range, slide, melee and danger distances.
		m_RangeDistance = 100;
		if(m_AI.CharClass == CharacterClassType.WARRIOR){
			m_FieldOfView = 90;
			m_Range = 10;
			m_SlideDistance = 50;
			m_MeleeDistance = 50;
			m_DangerDistance = 0;
		}else if(m_AI.CharClass == CharacterClassType.WITCH){
			m_FieldOfView = 20;
			m_Range = 120;
			m_SlideDistance = 150;
			m_MeleeDistance = 40f;
			m_DangerDistance = 10f;
		}
		
		// Seeds the distance at 110, above m_RangeDistance, so no melee or range skill is chosen
		// before Update computes the real distance at the end of its first pass.
		m_AI.DistanceToTPos = m_RangeDistance + 10;
	}
	
	private void Update()
	{
		if(m_AI.IsEnable()){
			if(m_DelaySkill > 0){
				m_DelaySkill -= Time.deltaTime;
			}
			
			if(m_DelaySlide > 0){
				m_DelaySlide -= Time.deltaTime;
			}
		
			if(m_FirstAtkDuration > 0){
				m_FirstAtkDuration -= Time.deltaTime;
			}
			
			if(m_Target != null  && m_Target.CState != CharState.Dead && m_AI.CState != CharState.Dead)
			{
				if (m_DelaySkill <= 0 && m_Skills.CountEquippedSkills() > 0 && m_AI.CheckSkillEnable(0) && m_IsFocusOnPlayer){
					m_AI.m_Transform.LookAtTarget(m_Target.CurrentPosition);
					// Buff, melee and range are tried in that order, so one frame can call
					// PrepareSkill up to three times.
					if(m_SLBuff.Count > 0){
						m_Skills.PrepareSkill(m_SLBuff[Random.Range(0, m_SLBuff.Count)]);
					}
					if(m_SLMelee.Count > 0 && m_AI.DistanceToTPos < m_MeleeDistance){
						m_Skills.PrepareSkill(m_SLMelee[Random.Range(0, m_SLMelee.Count)]);
					}
					if(m_SLRange.Count > 0 && m_AI.DistanceToTPos < m_RangeDistance){
						m_Skills.PrepareSkill(m_SLRange[Random.Range(0, m_SLRange.Count)]);
					}
					// The timer is reset only if the AI actually entered PreSkill. Otherwise the
					// skill attempt repeats on the next frame.
					if(m_AI.CState == CharState.PreSkill){
						m_DelaySkill = DELAY_TIME_SKILL;
					}
				}
				if (m_AI.CState != CharState.PreSkill && m_AI.CState != CharState.Skill && m_AI.CState != CharState.AfterSkill){
					if(m_AI.EnableAttack){
						CheckAttackState();
					}else{
						m_AI.SetAttackState(AtkState.NotAtk		);
					}
				}
				
				// Movement is skipped while the AI is hit or attacking. The distance below is
				// still refreshed from the last TargetPos.
				if (m_AI.CState != CharState.GetHit && m_AI.CState != CharState.Attack && m_AI.EnableController){
					Targeting();
				}
					m_AI.DistanceToTPos = (TargetPos - m_AI.m_Transform.localPosition).sqrMagnitude;
			}else if(m_Target == null || m_Target.CState == CharState.Dead){
				if(m_AI.CState ==  CharState.Attack){
					m_AI.SetState(CharState.Idle);
					m_AI.SetAttackState(AtkState.NotAtk);
				}
			}
		}
	}
	
	/// <summary>
	/// Chooses the nearest item if any exist. Items at a squared distance of 7777 or more are
	/// ignored, and if all of them are, TargetPos and m_IsFocusOnPlayer keep their previous values.
	/// With no items, the target's position is used instead.
	/// </summary>
	protected virtual void Targeting(){
		if( m_AI.CState != CharState.Attack && m_AI.EnableController && m_Target.CState != CharState.Dead){
			if(ItemManager.Instance.itemsList.Count > 0 && m_AI.CState != CharState.PreSkill && m_AI.CState != CharState.Skill){
				float distance = 7777;
				for(int i = 0; i < ItemManager.Instance.itemsList.Count; i++){
					if((ItemManager.Instance.itemsList[i].localPosition - m_AI.CurrentPosition).sqrMagnitude < distance){
						TargetPos = ItemManager.Instance.itemsList[i].localPosition;
						distance =  (TargetPos - m_AI.CurrentPosition).sqrMagnitude;
						m_IsFocusOnPlayer = false;
					}
				}
			}else{				
				TargetPos = m_Target.m_Transform.localPosition;
				// Flattens the target position to the AI's height so the direction stays
				// horizontal. Item positions are not flattened.
				TargetPos.y = m_AI.CurrentPosition.y;
				m_IsFocusOnPlayer = true;
			}
			
			m_AI.CurrentDirection = (TargetPos - m_AI.CurrentPosition).normalized;
			m_AI.DistanceToTPos = (TargetPos - m_AI.m_Transform.localPosition).sqrMagnitude;
			
			// During Skill the AI moves at run speed times the skill's movement multiplier.
			// PreSkill and AfterSkill only turn it toward the target.
			if(m_AI.CState == CharState.Skill){
				m_AI.Move(m_AI.CurrentDirection, m_AI.GetSetting().SpeedRun * m_AI.SpeedFactor * m_AI.CurrentSkill.SkillSpeedMovementMult);
			}else if (m_AI.CState == CharState.PreSkill || m_AI.CState == CharState.AfterSkill){
				m_AI.Move(m_AI.CurrentDirection, 0);
			}else{
				// The AI slides once the slide timer is below zero and it is not invulnerable. The
				// distance must also exceed m_SlideDistance, or fall under m_DangerDistance while
				// it focuses on the player. For a warrior the danger distance is 0, so the second
				// case never occurs; for a witch, 150 means beyond about 12.2 units.
				if(!m_AI.isInvulnerable && (m_AI.DistanceToTPos > m_SlideDistance || (m_AI.DistanceToTPos < m_DangerDistance && m_IsFocusOnPlayer)) && m_DelaySlide < 0){
					SlideToTarget();
				}
				// If no slide started, the AI runs and the slide effect is stopped.
				if(m_AI.CState != CharState.Slide){
					m_AI.SetState(CharState.Run);
					
					m_AI.Slide.Stop();
				}
			}
		}
	}

	protected void SlideToTarget(){
		m_DelaySlide = DELAY_TIME_SLIDE;
		// Too close, so it turns away by a random 60 to 299 degrees. The integer Random.Range
		// overload excludes 300.
		if(m_AI.DistanceToTPos < m_DangerDistance)
			m_AI.m_Transform.Rotate(Vector3.up, Random.Range(60,300));
		else
			m_AI.m_Transform.LookAtTarget(TargetPos);
		// The slide direction is read after the turn. The slide lasts one play of the dash clip,
		// its length divided by its speed.
		m_AI.SlideDirection = m_AI.m_Transform.forward;
		m_AI.SetState(CharState.Slide);
		m_AI.TimeToMove = m_AI.m_Animation["dash"].length / m_AI.m_Animation["dash"].speed;
	}
	
	/// <summary>
	/// Update calls this only with a live target. It attacks when the squared distance is within
	/// m_Range and the 0.5 s timer has run out.
	/// </summary>
	public virtual void CheckAttackState(){
		m_Attack = false;
		m_DistanceToEnemy = (m_Target.m_Transform.localPosition - m_AI.m_Transform.localPosition).sqrMagnitude;
		if(m_AI.CState == CharState.Attack){
			// While attacking, TargetPos tracks the target so the direction set below follows it.
			TargetPos = m_Target.m_Transform.localPosition;
			m_AI.m_Transform.LookAtTarget(TargetPos);
		}
		if(m_AI.AState != AtkState.Attack && m_DistanceToEnemy <= m_Range
			&& m_FirstAtkDuration <= 0 && m_Target != null && m_Target.CState != CharState.Dead){
			m_AI.CurrentDirection = (TargetPos - m_AI.CurrentPosition).normalized;
			m_AI.SetState(CharState.Attack);
			if(m_AI.AState == AtkState.NotAtk){
				// Past the third step in the combo, the AI goes to the finishing PostAtk state
				// instead of another attack.
				if(m_AI.AtkOrder > 3){
					m_AI.SetAttackState(AtkState.PostAtk);
				}else{
					m_AI.SetAttackState(AtkState.Attack);
				}
				m_FirstAtkDuration = 0.5f;
			}
			m_Attack = true;
			m_AI.Slide.Stop();
		}
		// Not attacking. An AI in PreAtk keeps that state until it leaves m_Range + 10; for a
		// warrior that is a squared distance above 20. Leaving Attack switches to Walk and allows
		// no new attack for 1 s.
		if(!m_Attack && m_AI.AState != AtkState.Attack  && m_AI.AState != AtkState.PostAtk){
			if(m_AI.AState != AtkState.PreAtk || m_DistanceToEnemy > m_Range + 10){
				if(m_AI.CState ==  CharState.Attack && m_FirstAtkDuration <= 0){
					m_FirstAtkDuration = 1f;
					m_AI.SetState(CharState.Walk);
				}
				m_AI.SetAttackState(AtkState.NotAtk);
			}
		}
	}
}
