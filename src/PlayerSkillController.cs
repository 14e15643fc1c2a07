/*
 * Builds the skill bar from the account's equipped skills, showing up to five buttons. It uses the
 * scene's player and skill system, not the values set in the inspector. Each frame a disable
 * overlay shows either the remaining cooldown fraction or a full fill when MP is short. When the
 * overlay hides after a cooldown, the button's tween plays. Index i of the buttons,
 * EquippedSkillOrder and m_System.m_CdTime all refer to the same skill.
 */
using UnityEngine;

public class PlayerSkillController : MonoSingleton<PlayerSkillController>
{
	public Player m_Player;
	public PlayerSkillSystem m_System;
	public SkillButton[] m_SkillButtons;
	
	private UISprite[] m_DisableBtns;
	/// <summary>
	/// Records that a cooldown ran, so the ready tween plays only after a cooldown and not after an
	/// MP shortage.
	/// </summary>
	private float[] m_PreviousCD;
	void Start(){
		m_Player = GameScene.Instance.getPlayer;
		m_System = m_Player.GetComponent<PlayerSkillSystem>();
		m_DisableBtns = new UISprite[Account.Instance.CurrentCharacter.Skills.EquippedSkillOrder.Count];
		m_PreviousCD = new float[Account.Instance.CurrentCharacter.Skills.EquippedSkillOrder.Count];
		// 5 is a number of maximum active skills player can have
		for(int i = 0; i < 5; i++){
			if(i < Account.Instance.CurrentCharacter.Skills.EquippedSkillOrder.Count){
				// The sprite path is "Active/<lowercased class>/<converted sprite name>", and the
				// overlay sprite adds "-cd".
				m_SkillButtons[i].m_Sprite.spriteName = "Active/"
					+ Account.Instance.CurrentCharacter.ClassType.ToString().ToLower() +"/" 
						+ Account.Instance.CurrentCharacter.Skills.CharacterActiveSkills[Account.Instance.CurrentCharacter.Skills.EquippedSkillOrder[i]].SpriteName.ConvertName();
				
				m_DisableBtns[i] = m_SkillButtons[i].transform.FindChild("Disable").GetComponent<UISprite>();
				
				m_DisableBtns[i].spriteName = "Active/" 
						+ Account.Instance.CurrentCharacter.ClassType.ToString().ToLower() +"/" 
							+ Account.Instance.CurrentCharacter.Skills.CharacterActiveSkills[Account.Instance.CurrentCharacter.Skills.EquippedSkillOrder[i]].SpriteName.ConvertName()
								+ "-cd";
				
				m_DisableBtns[i].gameObject.SetActive(false);
				
				m_PreviousCD[i] = 0;
			}else{
				// Slots beyond the equipped count are hidden, so m_SkillButtons needs at least
				// five entries.
				m_SkillButtons[i].gameObject.SetActive(false);
			}
		}
	}
	
	void Update(){
		for(int i = 0; i < Account.Instance.CurrentCharacter.Skills.EquippedSkillOrder.Count; i++){
			if(m_System.m_CdTime[i] > 0){
				// The fill is remaining time over full cooldown, so 3 s left of 12 s gives 0.25.
				m_DisableBtns[i].fillAmount = m_System.m_CdTime[i] / Account.Instance.CurrentCharacter.Skills.CharacterActiveSkills[Account.Instance.CurrentCharacter.Skills.EquippedSkillOrder[i]].SkillCooldown;
				m_PreviousCD[i] = m_System.m_CdTime[i];
				if(!m_DisableBtns[i].gameObject.activeSelf){
					m_DisableBtns[i].gameObject.SetActive(true);
				}
			}else if(!m_Player.CheckSkillEnable(Account.Instance.CurrentCharacter.Skills.CharacterActiveSkills[Account.Instance.CurrentCharacter.Skills.EquippedSkillOrder[i]].MPCost)){
				if(m_DisableBtns[i].fillAmount < 1){
					m_DisableBtns[i].fillAmount = 1;
				}
				if(!m_DisableBtns[i].gameObject.activeSelf){
					m_DisableBtns[i].gameObject.SetActive(true);
				}
			}else if(m_DisableBtns[i].gameObject.activeSelf){
				m_DisableBtns[i].gameObject.SetActive(false);
				// If a cooldown ends while MP is short, the flag stays set and the tween plays
				// once MP allows the skill.
				if(m_PreviousCD[i] > 0){
					m_PreviousCD[i] = 0;
					m_SkillButtons[i].m_Tween.ResetToBeginning();
					m_SkillButtons[i].m_Tween.PlayForward();
				}
			}
		}
	}
	
	public void UseSkill(int index){
		m_System.PrepareSkill(index);
	}
	
	/// <summary>
	/// After zeroing, the next Update hides the cooldown overlays and plays their ready tweens.
	/// </summary>
	public void ResetAllCooldown(){
		for(int i = 0; i < Account.Instance.CurrentCharacter.Skills.EquippedSkillOrder.Count; i++){
			m_System.m_CdTime[i] = 0;
		}
	}
}
