/// <summary>
/// Data records for a skill, a passive and a player's base stats; beyond formatting, only
/// PassiveData has behaviour, in UpdateData, which moves its values one step forward.
/// </summary>
public class PlayerSkillData
{
	//Skill
	public string Name;
	public string SpriteName;
	public string Description;        
	public string CurrencyType;
	public string ID;
	public string TypeID;
	public string SkillType; //Range, Self
	public int Level;
    public int NextUnlockLevel;
	public float SkillDuration;
	public float SkillCooldown;  
	public float SkillSpeedMovementMult;
	public float DamageMult; //1 damage
	public float DefMult;    //1 def
	public float NextDamageMult;
	public float NextDefMult;
	public float NextSkillColldown;  
	public int MPCost;
	public int UpgradeCost;
	public int NextMPCost;
	public bool IsLevelMin;
	public bool IsLevelMax;
    public int Order;

    /// <summary>
    /// Multi-line text for logging; ID, TypeID, SkillType, sprite, currency, the level flags and
    /// Order are left out.
    /// </summary>
    public override string ToString()
    {
        return "Name: " + Name + "\nDes: " + Description
            + "\nLevel: " + Level + "\nNextUnLockLevel: " + NextUnlockLevel
            + "\nSkillDuration: " + SkillDuration+ "\nSkillCooldown: " + SkillCooldown
            + "\nSkillMovement: " + SkillSpeedMovementMult +"\nDamage" + DamageMult
            + "\nNextDamage: " + NextDamageMult +"\nDef" + DefMult
            + "\nNextDef: " + NextDefMult + "\nNextSkillCooldown: " + NextSkillColldown
            + "\nMP: "+MPCost + "\nUpCost: "+UpgradeCost +"\nNextMPCost: "+NextMPCost;
    }
}

public class PassiveData
{ 
    public string ID;
    public string TypeID;
    public string Name = string.Empty;
    public string SpriteName;
    /// <summary>
    /// Effect is the key PassiveSetting.LoadPassive switches on (e.g. "hp", "critical chance"); the
    /// empty default matches no case, so an unfilled passive adds nothing.
    /// </summary>
    public string Effect = string.Empty;
    public int Level;
    public int NextUnlockLevel;
    public int cost;
    public float value;
    public float nextValue;
    public bool IsLevelMin;
    public bool IsLevelMax;

    public void UpdateData(float pNextValue, int pCost)
    {
        // The pending value becomes current before being replaced: value 5 and nextValue 7 with
        // UpdateData(9, 300) give value 7, nextValue 9, cost 300. Level is not changed here.
        value = nextValue;
        nextValue = pNextValue;
        cost = pCost;
    }

    public override string ToString()
    {
        return "Name: " + Name + " Lv: " + Level + " UnlockLv: " + NextUnlockLevel
            + " Value: " + value + " NextValue: " + nextValue
            + " Cost: " + cost + " Des: " + Effect;
    }
}

public class PlayerData
{
    //Stats
    public string PlayedSceneID;
    public string ID;
    public int Level;                  //Level of player
    public int MinEXP;                  //Recently min exp
    public int MaxEXP;                  //Max exp to next Level
    public int HP;                      //Max HP of player
    public int MP;                      //Max MP of player
    public int Def;
    public int AttackDamage;
    public float BreakImmunity;
    public float DodgeRate;
    public float CritRate;
    public float BreakRate;
    public float CritMult;
    /// <summary>
    /// Starts at 1, unlike the other numeric fields, which default to 0.
    /// </summary>
    public int ChaosLevel = 1;

    public float DistanceStopMove;   //Distance - Stop moving, run
    public float DistanceStopRun;    //Distance - Stop running, walk
    public float DistanceSlide;      //Distance - Stop running, walk (Skill-Slide)

    public float SpeedWalk;
    public float SpeedRun;
    public float SpeedRotate;
    public float SpeedSlide;
}
