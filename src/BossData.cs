/*
 * Reward amounts with a star range, and enemy data extended with boss skills.
 */
using System.Collections.Generic;

public class GoodsData
{
    public string Stone;
    public int Gold;
    public int Gem;
    public int Honor;
    public int MinStar;
    public int MaxStar;
}

public class BossData : EnemyData
{
    public List<BossSkillData> Skills;
}
