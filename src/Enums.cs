using System;

public enum AlertType { None, Notice }

public enum AlertButtonType { None, Notice, YesNo }

public enum AtkState { NotAtk, PreAtk, Attack, PostAtk }

public enum CarriageState { Walk, Hit, Die }

public enum CharState { Idle, Walk, Run, Attack, GetHit, Dead, PreSkill, Skill, AfterSkill, Slide }

public enum CharType { Player, Mob, Boss, Ally, Opponent }

/// <summary>
/// The three classes, in the order the character creation screen cycles through them.
/// </summary>
public enum CharacterClassType { WARRIOR, WITCH, TAOIST }

public enum DailyQuestState { Initial, Incompleted, Completed, Rewarded }

public enum QuestState { Inprogress, Completed, Rewarded }

public enum QuestType { HAS_GOLD, HAS_GEM, KILL_BOSS }

/// <summary>
/// STORY and World are other names of the story mode.
/// </summary>
public enum GameMode { Story, STORY = Story, World = Story, Arena, Coop }

public enum GameState { Running, Win, Lose }

public enum InputState { None, Single, Hold, Slide }

public enum ItemEffectType { Weapon_Attack, Critical_Damage, Critical_Rate, Dodge_Rate, Break_Rate, Life_Drain, Mana_Drain, UnBreak_Rate, Life, Mana, Def }

[Flags]
public enum StatusEffect { None = 0, Stun = 1, Slow = 2, Poison = 4 }
