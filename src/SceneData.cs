/*
 * Describes a scene's waves, rewards and chests. SceneData keeps a zero-based private wave cursor,
 * exposed as the one-based CurrentWaveIndex. GetNextWave advances it and returns null past the
 * end, and the boss queries flatten every "boss" entry across all waves, repeated by its Number.
 */
using System.Collections.Generic;

/// <summary>
/// Being a struct, entries returned by GetBossNames are copies, so changing them leaves WaveInfo as
/// it was.
/// </summary>
public struct WaveEnemyInfo
{
    public string Type;
    public string ID;
    public string Name;
    public int Level;
    public int Number;

    public WaveEnemyInfo(string type, string id, string name, int level, int number)
    {
        Type = type;
        ID = id;
        Name = name;
        Level = level;
        Number = number;
    }
}
public class SceneData
{
    //Wave
    public List<WaveData> WaveInfo = new List<WaveData>();
    /// <summary>
    /// Starts at 0, so the first wave is current before any GetNextWave call.
    /// </summary>
    private int m_CurrentWave;

    //Reward - Initial
    public string Name;
    public string Type;                       //Town, Dungeon  
    public int MaxEnemyAtTime;
    public int RewardGold;
    public int TimeMode;                      //Single or Multi Mode
    public int PlayedMode;
    public int Order;
    public float WaveDelay;                   //Delay before each wave
    public float SpeedSpeech;                 //Delay before each scripts in boss stage
    public Dictionary<string, string> BossScript = new Dictionary<string, string>();

    public float ChestRatioWeapon;
    public float ChestRatioArmor;
    public float ChestRatioAmulet;
    public float ChestRatioGem;
    public float ChestRatioGold;
    public int ChestWeaponID;
    public int ChestArmorID;
    public int ChestAmuletID;
    public int ChestGold;
    public string ChestWeaponName;
    public string ChestArmorName;
    public string ChestAmuletName;

    public bool IsMaxScene;
    public int CarriageHP;
    public float CarriageSpeed;
    public float CarriageFreezeTime;

    //Wave
    public int CurrentWaveIndex
    {
        // One-based view of the cursor: CurrentWaveIndex 1 is m_CurrentWave 0.
        get { return m_CurrentWave + 1; }
        set { m_CurrentWave = value - 1; }
    }

    public WaveData CurrentWave
    {
        get
        {
            if (m_CurrentWave >= WaveInfo.Count) return null; 
            else return WaveInfo[m_CurrentWave];            
        }
        set
        {
            // The setter has no end check, so it throws when the cursor is past the last wave.
            WaveInfo[m_CurrentWave] = value;
        }
    }

    public WaveData GetNextWave()
    {
        // The cursor grows even past the end: with 3 waves and cursor 2, a call moves it to 3 and
        // returns null, and IsFinalWave is then false.
        m_CurrentWave++;
        if (m_CurrentWave >= WaveInfo.Count)
        {            
            return null;
        }
        
        return WaveInfo[m_CurrentWave];
    }

    public bool IsFinalWave()
    {
        // True only while the cursor sits on the last wave; with an empty list it never is, since
        // the cursor starts at 0.
        return m_CurrentWave == WaveInfo.Count - 1;
    }

    public int GetBossNumber()
    {
        int count = 0;

        for (int i = 0; i < WaveInfo.Count; i++)
            for (int j = 0; j < WaveInfo[i].EnemyNumber.Count; j++)
                if (WaveInfo[i].EnemyNumber[j].Type == "boss")
                    count += WaveInfo[i].EnemyNumber[j].Number;

        return count;
    }

    public WaveEnemyInfo[] GetBossNames()
    {
        // Sized by GetBossNumber with the same filter, so the fill loop below fits it exactly; an
        // entry with Number 2 appears twice in a row.
        WaveEnemyInfo[] names = new WaveEnemyInfo[GetBossNumber()];

        int count = 0;

        for (int i = 0; i < WaveInfo.Count; i++)
        {
            for (int j = 0; j < WaveInfo[i].EnemyNumber.Count; j++)
            {
                if (WaveInfo[i].EnemyNumber[j].Type == "boss")
                {
                    for (int b = 0; b < WaveInfo[i].EnemyNumber[j].Number; b++)
                    {
                        names[count] = WaveInfo[i].EnemyNumber[j];
                        count++;
                    }
                }
            }
        }

        return names;
    }
}

public class SceneSummaryData
{
    public string Name;
    public string Type;                       //Town, Dungeon  
    public string ID;
    public int Order;
    public int ModePlayed;

    public string Environment;
}
