/*
 * Plain data for one boss stage: boss and enemy levels and counts, plus the name lists CoopManager
 * loads and spawns from.
 */
using System.Collections.Generic;

    public class BossStageData
    {
        public string ID;

        public int Order;
        public int BossLevel;
        public int BossCount;
        public int MaxEnemyCount;
        public int EnemyLevel;
        public int BP;
        public int Gold;

        public List<string> BossesData = new List<string>();
        public List<string> EnemiesData = new List<string>();
    }
