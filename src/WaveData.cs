/*
 * Data for one wave: enemy entries, item counts keyed by string, and a delay range.
 */
using System.Collections.Generic;
public class WaveData {
    public List<WaveEnemyInfo> EnemyNumber = new List<WaveEnemyInfo>();
    public Dictionary<string, int> ItemNumber = new Dictionary<string, int>();
    public float TimeDelayMin;
    public float TimeDelayMax;
}
