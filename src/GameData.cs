/// <summary>
/// Plain data holders with fields only: effects of items and avatars, each typed by ItemEffectType,
/// boss skill settings, login gift entries and arena report rows.
/// </summary>
public class ItemEffect
{
    public string Name;
    public ItemEffectType Type;
    public float Value;
    public int Level;
}

public class AvatarEffect
{
    public string Name;
    public ItemEffectType Type;
    public float Value;
}

public class BossSkillData
{
    public string Name;
    /// <summary>
    /// "melee" or "range"; Boss.ControlSkill asks for a skill by this type.
    /// </summary>
    public string Type;
    public float Duration;
    public float Cooldown;
    public float SpeedMovement;
    public float SpeedAttack;
    public float Damage;
}

public struct LoginGiftStruct
{
    public string Type;
    public string Name;
    public int Amount;
    public int Day;
}

/// <summary>
/// Filled from each row of the server's reports list in EngagementScene.RequestArena, then handed
/// to EngagementArenaReportItem.Populate.
/// </summary>
public struct EngagementArenaReportStruct
{
    public string OpponentID;
    public string OpponentName;
    public int OpponentRank;
    public int PlayerRank;
    public bool isAttacked;
    public bool isWon;
    public bool canRevenge;
}
