/// <summary>
/// Stat record for one enemy: integer HP, Damage, Defend, ChaosPoint and EXP plus float speeds and
/// combat rates. ToString puts HP, damage, defence and the rate values on one line.
/// </summary>
public class EnemyData
{
    public string ID;

    public int HP;
    public int Damage;
    public int Defend;
    public int ChaosPoint;
    public int EXP;

    public float SpeedAttack;
    public float SpeedWalk;
    public float SpeedRun;
    public float SpeedRotate;
    public float Range;
    public float CritRate;
    public float Dodge;
    public float Break;
    public float UnBreak;
    public float CritMult;
    
    public string ToString()
    {
        return "HP: " + HP + " Dam: " + Damage + " Def: " + Defend + " CritRate: " + CritRate + " Dodge: " + Dodge + " Break: " + Break + " UnBreak: " + UnBreak + " CritMult: " + CritMult;
    }
}
