using System.Collections;
using UnityEngine;

/// <summary>
/// Quest progress shared by every scene: loads the quests and daily quests from the server, finds
/// the quests in progress that an action counts toward, counts kills, and tells the player (a label
/// shown for a few seconds) when a quest is done.
/// </summary>
public class QuestSystem : MonoSingleton<QuestSystem>
{
    UILabel m_Achieved;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_Achieved = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
        m_Achieved.name = "Achieved";
    }

    public void RefeshQuestState()
    {
        MonoSingleton<ServerHelper>.Instance.Post("quest/list", (JSONObject requestJSON, string error) =>
        {
            if (ServerHelper.Failed(requestJSON, error, RefeshQuestState))
            {
                return;
            }
            ModelQuest.PopulateQuests(requestJSON["quests"]);
            ModelDailyQuest.PopulateDailyQuests(requestJSON["daily_quests"]);
        }, null, "character_id", Account.Instance.CurrentCharacter.CharacterID);
    }

    /// <summary>
    /// The quests in progress of a type, as Quest copies; an empty target matches every target.
    /// </summary>
    public ArrayList GameStatistic(QuestType type, string target)
    {
        ArrayList statistic = new ArrayList();
        foreach (Quest q in ModelQuest.Quests)
        {
            if (q.State == QuestState.Inprogress && q.Type == type && (target == string.Empty || q.Target == target))
                statistic.Add(q);
        }
        return statistic;
    }

    /// <summary>
    /// Sets the progress the server reported (a total, not an increment, so it holds the kills
    /// reported so far) on the quest or daily quest with this id; a quest that reaches its unit
    /// completes.
    /// </summary>
    public void UpdateQuestProgress(string questID, int value, System.Action onDone = null)
    {
        for (int i = 0; i < ModelQuest.Quests.Count; i++)
        {
            Quest q = ModelQuest.Quests[i];
            if (q.ID != questID) continue;
            q.tempProgress = 0;
            if (q.State == QuestState.Inprogress) q.Progress = value;
            ModelQuest.Quests[i] = q;
        }
        ModelDailyQuest.UpdateQuestProgress(questID, value);
        if (onDone != null) onDone();
    }

    /// <summary>
    /// One kill of the target for each matching quest in progress (tempProgress keeps the kills not
    /// yet reported to the server) and each daily quest under way on that target.
    /// </summary>
    public void UpdateKillQuestProgress(QuestType type, string target)
    {
        foreach (Quest match in GameStatistic(type, target))
        {
            int i = ModelQuest.Quests.FindIndex(q => q.ID == match.ID);
            Quest quest = ModelQuest.Quests[i];
            quest.tempProgress++;
            quest.Progress = quest.Progress + 1;
            ModelQuest.Quests[i] = quest;
        }
        foreach (DailyQuest dq in ModelDailyQuest.GameStatistic(target))
            ModelDailyQuest.UpdateQuestProgress(dq.ID, dq.Progress + 1);
    }

    public void NewQuestAchieve(string questName)
    {
        m_Achieved.text = string.Format(Localization.Get("Quest completed"), questName);
        CancelInvoke("HideAchieve");
        Invoke("HideAchieve", 3f);
    }

    void HideAchieve()
    {
        m_Achieved.text = string.Empty;
    }
}
