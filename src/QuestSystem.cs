using System.Collections;
using UnityEngine;

/// <summary>
/// Quest progress and statistics shared by every scene.
/// </summary>
public class QuestSystem : MonoSingleton<QuestSystem>
{
    public ArrayList GameStatistic(QuestType type, string target) { return new ArrayList(); }
    public void UpdateQuestProgress(string questID, int value, System.Action onDone = null) { }
    public void UpdateKillQuestProgress(QuestType type, string target) { }
    public void RefeshQuestState() { }
    public void NewQuestAchieve(string questName) { }
}
