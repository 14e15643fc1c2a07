/*
 * Turns InputManager clicks into movement, slides and attacks for the local Player. Each frame it
 * first runs the auto-attack check, which targets the first live enemy within range and field of
 * view. A single, slide or hold click made during an attack is stored in m_CurClick, and
 * m_CurrentAtkOrder records the combo step to wait for. When that step's animations end, Update
 * replays the stored click through ClickDuringAttacking or resets the attack state.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public Player m_Player;
	
	private float m_FieldOfView;
	private float m_DistanceToEnemy;
	private float m_Angle;
	
	/// <summary>
	/// Set to the seconds of the current step's pre-attack and attack clips. The attack state is
	/// not reset until this runs out.
	/// </summary>
	private float m_FirstAtkDuration;
	private float m_FirstStepDuration;
	/// <summary>
	/// A value of 0 means no combo step is being watched.
	/// </summary>
	private int m_CurrentAtkOrder;
	private int m_CurClick; // -1: none ; 0: single click ; 1 : slide ; 2 : hold
	/// <summary>
	/// Set once the attack-N clip has been seen playing, so the step's end is detected only after
	/// it actually started.
	/// </summary>
	private bool m_IsAttacked;
	private float m_Range;
	
	private void Start(){
		m_CurClick = -1;
		if(m_Player.CharClass == CharacterClassType.WARRIOR){
			// These are squared distances, while the field of view is in full degrees.
			m_Range = 10;
			m_FieldOfView = 90;
		}else if(m_Player.CharClass == CharacterClassType.WITCH){
			m_Range = 120;
			m_FieldOfView = 35;
		}
		
		m_FirstStepDuration = (m_Player.m_Animation["pre-atk-1"].length + m_Player.m_Animation["attack-1"].length) / m_Player.m_Animation["attack-1"].speed;
	}
	
	private void Update()
	{
		if(m_Player.IsEnable()){
			if(m_FirstAtkDuration > 0){
				m_FirstAtkDuration -= Time.deltaTime;
			}

			m_Player.DistanceToTPos = m_Player.GetDistance(m_Player.TargetPosition);
			if(m_Player.EnableAttack){
				CheckAttackState();
			}else{
				m_Player.SetAttackState(AtkState.NotAtk		);
			}
			
			if(m_Player.EnableController && m_Player.CState != CharState.GetHit){
				if(InputManager.Instance.ClickState == InputState.Single){
					if(m_Player.CState != CharState.Skill && m_Player.CState != CharState.PreSkill && m_Player.CState != CharState.AfterSkill 
					   && m_Player.CState != CharState.Slide){
						// A single click re-enables auto-attack unless a skill or slide is
						// running. HoldClick turns it off, so holding moves the player without
						// attacking.
						m_Player.EnableAttack = true;
					}
					m_Player.isHolding = false;
					SingleClick();
				}else if(InputManager.Instance.ClickState == InputState.Slide){
					m_Player.isHolding = false;
					SlideClick();
				}else if(InputManager.Instance.ClickState == InputState.Hold
				         && m_CurrentAtkOrder == 0){
					m_Player.isHolding = true;
					HoldClick();
				}else if(InputManager.Instance.ClickState == InputState.None){
					m_Player.isHolding = false;
				}
				
				
				// Waits for the watched step's clips to finish. It then resets to Walk if no click
				// is stored, or replays the stored click.
				if(m_CurrentAtkOrder > 0)
				{
					if(!m_IsAttacked && m_Player.m_Animation.IsPlaying("attack-"+m_CurrentAtkOrder)){
						m_IsAttacked = true;
					}else if(m_IsAttacked && !m_Player.m_Animation.IsPlaying("attack-" + m_CurrentAtkOrder)
					        && !m_Player.m_Animation.IsPlaying("pre-atk-" + m_CurrentAtkOrder)){
						if(m_CurClick < 0){
							m_Player.SetAttackState(AtkState.NotAtk);
							m_CurrentAtkOrder = 0;
							m_IsAttacked = false;
							if(m_Player.CState == CharState.Attack){
								m_Player.SetState(CharState.Walk);
							}
						}else{
							ClickDuringAttacking();
							m_CurrentAtkOrder = 0;
							m_IsAttacked = false;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Scans Global.m_Enemies in list order and attacks the first live enemy within range and
	/// within half the field of view of facing. A warrior's 90-degree field means within 45
	/// degrees. It stops at the first match, which need not be the nearest enemy.
	/// </summary>
	public void CheckAttackState(){
		bool isAttack = false;
		if(m_Player.AState != AtkState.Attack){
			for(int i = 0; i < Global.m_Enemies.Count; i++){
				if(Global.m_Enemies[i] != null && Global.m_Enemies[i].CState != CharState.Dead){
					m_DistanceToEnemy = (Global.m_Enemies[i].m_Transform.localPosition - m_Player.m_Transform.localPosition).sqrMagnitude;
					if(m_DistanceToEnemy <= m_Range){
						m_Angle = Vector3.Angle(Global.m_Enemies[i].m_Transform.localPosition - m_Player.m_Transform.localPosition, m_Player.m_Transform.forward);
						if(m_Angle < m_FieldOfView * .5f){
								m_Player.m_Transform.LookAtTarget(Global.m_Enemies[i].m_Transform.localPosition);
								m_Player.TargetPosition = Global.m_Enemies[i].m_Transform.localPosition;
								m_Player.CurrentDirection = (m_Player.TargetPosition - m_Player.CurrentPosition).normalized;
								m_Player.SetState(CharState.Attack);
								if(m_Player.AState == AtkState.NotAtk){
									// Past the third combo step, the finishing PostAtk state is
									// used.
									if(m_Player.AtkOrder > 3){
										m_Player.SetAttackState(AtkState.PostAtk);
									}else{
										m_Player.SetAttackState(AtkState.Attack);
									}
									// For example, clips of 0.3 s and 0.5 s at speed 2 give 0.4 s.
									// Both lengths are divided by the attack clip's speed only.
									m_FirstAtkDuration = (m_Player.m_Animation["pre-atk-" + m_Player.AtkOrder].length
									                      + m_Player.m_Animation["attack-" + m_Player.AtkOrder].length)/m_Player.m_Animation["attack-"+ m_Player.AtkOrder].speed;
								}
								isAttack = true;
								m_Player.Slide.Stop();
								break;
						}
					}
				}
			}
		}
		// Runs when no enemy was engaged and the timer is done. PreAtk with no watched step starts
		// watching the current order with no stored click; anything else resets.
		if(!isAttack && m_Player.AState != AtkState.Attack  && m_FirstAtkDuration <= 0 && m_Player.AState != AtkState.PostAtk){
			if(m_Player.AState == AtkState.PreAtk
			   && m_CurrentAtkOrder == 0)
			{
				m_CurClick = -1;
				m_CurrentAtkOrder = m_Player.AtkOrder;
			}else{
				m_Player.SetAttackState(AtkState.NotAtk);
				m_CurrentAtkOrder = 0;
				if(m_Player.CState ==  CharState.Attack){
					m_Player.SetState(CharState.Walk);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Outside an attack, this moves to the clicked point at the player's height. TimeToMove is
	/// distance divided by speed, so 10 units at run speed 5 takes 2 s. In PreSkill and AfterSkill
	/// the player does not move, and a speed of 1 is used only for timing.
	/// </summary>
	public virtual void SingleClick(){
		if(m_Player.CState !=  CharState.Attack){
			Vector3 posWorld = InputManager.Instance.LastClickPosition;
			posWorld.y = m_Player.CurrentPosition.y;
			m_Player.TargetPosition = posWorld;
			m_Player.CurrentDirection = (m_Player.TargetPosition - m_Player.CurrentPosition).normalized;
			
			float speed;			
			if(m_Player.CState == CharState.Skill){
				speed = m_Player.GetSetting().SpeedRun * m_Player.SpeedFactor * m_Player.CurrentSkill.SkillSpeedMovementMult;
				m_Player.Move(m_Player.CurrentDirection, speed);
			}else if(m_Player.CState == CharState.PreSkill || m_Player.CState == CharState.AfterSkill){
				m_Player.Move(m_Player.CurrentDirection, 0);
				speed = 1f;
			}else{
				speed = m_Player.GetSetting().SpeedRun * m_Player.SpeedFactor;
				m_Player.SetState(CharState.Run);
				m_Player.Slide.Stop();
			}		
			m_Player.TimeToMove = Vector3.Distance(m_Player.TargetPosition, m_Player.CurrentPosition) / speed;
		}else{
			// During an attack the click is stored and replayed when the step ends. Outside PreAtk
			// and Attack it is applied at once.
			m_CurClick = 0;
			if(m_Player.AState == AtkState.PreAtk || m_Player.AState == AtkState.Attack){
				m_CurrentAtkOrder = m_Player.AtkOrder;
			}else{
				ClickDuringAttacking();
			}
		}
	}
	
	public virtual void SlideClick(){
		// A slide costs 5 percent of MaxMP using integer division, so MaxMP 250 costs 12. The
		// slide follows the last movement direction, not the click point.
		int currentActiveMP = m_Player.MaxMP * 5 / 100;
		if(m_Player.CheckSkillEnable(currentActiveMP)){
			if(m_Player.CState != CharState.Attack){
				m_Player.TimeToMove = m_Player.m_Animation["dash"].length / m_Player.m_Animation["dash"].speed;
				m_Player.SlideDirection = m_Player.CurrentDirection;
				m_Player.m_Transform.LookAtTarget(m_Player.m_Transform.localPosition + m_Player.CurrentDirection);
				m_Player.SetState(CharState.Slide);
				m_Player.ReduceMP(currentActiveMP);
			}else{
				// The stored slide spends its MP later, in ClickDuringAttacking.
				m_CurClick = 1;
				if(m_Player.AState == AtkState.PreAtk || m_Player.AState == AtkState.Attack){
					m_CurrentAtkOrder = m_Player.AtkOrder;
				}else{
					ClickDuringAttacking();
				}
			}
		}
	}
	
	public virtual void HoldClick(){
		Vector3 posWorld = InputManager.Instance.LastClickPosition;
		// Height is set to 0 here, while SingleClick uses the player's own height.
		posWorld.y = 0;
		m_Player.TargetPosition = posWorld;
		// Within 2 units of the point (a squared distance under 4), holding ends and nothing else
		// happens.
		if((m_Player.TargetPosition - m_Player.CurrentPosition).sqrMagnitude < 4){
			m_Player.isHolding = false;
			return;
		}
		if(m_Player.CState != CharState.Attack){
			m_Player.EnableAttack = false;
			m_Player.CurrentDirection = (m_Player.TargetPosition - m_Player.CurrentPosition).normalized;
			
			float speed;
			if(m_Player.CState == CharState.Skill){
				speed = m_Player.GetSetting().SpeedRun * m_Player.SpeedFactor * m_Player.CurrentSkill.SkillSpeedMovementMult;
				m_Player.Move(m_Player.CurrentDirection, speed);
			}else if(m_Player.CState == CharState.PreSkill || m_Player.CState == CharState.AfterSkill){
				// Unlike SingleClick, no Move call is made in PreSkill or AfterSkill; the speed is
				// used only for TimeToMove.
				speed = 1;
			}else{
				speed = m_Player.GetSetting().SpeedRun * m_Player.SpeedFactor;
				m_Player.SetState(CharState.Run);
				m_Player.Slide.Stop();
			}
			m_Player.TimeToMove = Vector3.Distance(m_Player.TargetPosition, m_Player.CurrentPosition) / speed;
		}else{
			m_CurClick = 2;
			if(m_Player.AState == AtkState.PreAtk || m_Player.AState == AtkState.Attack){
				m_CurrentAtkOrder = m_Player.AtkOrder;
			}else{
				ClickDuringAttacking();
			}
		}
	}
	
	/// <summary>
	/// Acts only if the clicked point lies outside half the field of view, above 17.5 degrees for a
	/// witch. It then runs the stored action, stops and clears the weapon effects, and ends the
	/// attack. A point inside the field of view leaves m_CurClick unchanged.
	/// </summary>
	private  void ClickDuringAttacking()
	{
		Vector3 posWorld = InputManager.Instance.LastClickPosition;
		posWorld.y = 0;
		m_Player.TargetPosition = posWorld;
		m_Angle = Vector3.Angle(m_Player.TargetPosition - m_Player.m_Transform.localPosition, m_Player.m_Transform.forward);
		if(m_Angle > m_FieldOfView * .5f){
			if(m_CurClick == 0){
				m_Player.m_Transform.LookAtTarget(m_Player.TargetPosition);
				m_Player.TimeToMove = Vector3.Distance(m_Player.TargetPosition, m_Player.CurrentPosition) 
					/ (m_Player.GetSetting().SpeedRun * m_Player.SpeedFactor);
				m_Player.CurrentDirection = (m_Player.TargetPosition - m_Player.CurrentPosition).normalized;
				m_Player.SetState(CharState.Run);
			}else if(m_CurClick == 1){
				m_Player.TimeToMove = m_Player.m_Animation["dash"].length / m_Player.m_Animation["dash"].speed;
				// The same 5 percent cost is charged without a new CheckSkillEnable call;
				// SlideClick checked it before storing the click.
				m_Player.ReduceMP(m_Player.MaxMP * 5 / 100);
				m_Player.SlideDirection = (m_Player.TargetPosition-m_Player.CurrentPosition).normalized;
				m_Player.SetState(CharState.Slide);
				m_Player.m_Transform.LookAtTarget(m_Player.TargetPosition);
			}else if(m_CurClick == 2){
				m_Player.EnableAttack = false;
				m_Player.TimeToMove = Vector3.Distance(m_Player.TargetPosition, m_Player.CurrentPosition) 
					/ (m_Player.GetSetting().SpeedRun * m_Player.SpeedFactor);
				m_Player.CurrentDirection = (m_Player.TargetPosition - m_Player.CurrentPosition).normalized;
				m_Player.SetState(CharState.Run);
			}
			
			for(int i = 0; i < m_Player.WeaponEffects.Length; i++){
				m_Player.WeaponEffects[i].Stop();
				m_Player.WeaponEffects[i].Clear();
			}
			
			m_Player.SetAttackState(AtkState.NotAtk);
			m_CurClick = -1;
		}
	}
}
