/*
 * Keeps the day's quests as a list of DailyQuest structs, replaced in full from server JSON.
 * DailyQuest is a value type, so the update methods copy each element, change the copy and store
 * it back at the same index. Otherwise the change would be lost. Setting Progress moves an
 * incomplete quest to Completed once it reaches Unit, and clamps it there.
 */
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Value type: every read from the list is a copy, so changes count only after they are written
/// back.
/// </summary>
public struct DailyQuest
{
    public string ID;
    public DailyQuestState State;

    public string Name;
    public string Description;
    public int Unit;
    public int Reward;
    public string RewardUnit;
    public string Target;
    int _progress;
    public int Progress{
        get { return _progress; }
        set {
            _progress = value;
            // Only an incomplete quest is clamped. With Unit 5, setting 7 stores 5 and marks the
            // quest Completed, while other states store the value as given.
            if (State == DailyQuestState.Incompleted && _progress >= Unit)
            {
                State = DailyQuestState.Completed;
                _progress = Unit;
            }
        }
    }
}

public static class ModelDailyQuest
{
    public static List<DailyQuest> DailyQuests = new List<DailyQuest>(); 
    public static bool isBossRaidStarted = false;
    public static void PopulateDailyQuests(JSONObject dailyJSON)
    {
        DailyQuests.Clear();
        foreach (var questJSON in dailyJSON.list)
        {
            DailyQuest q;
            q = new DailyQuest();
            q.ID = questJSON["id"].str;
            // Spaces are stripped so that a multi-word state name can match an enum member; a name
            // matching no member makes Enum.Parse throw.
            q.State = (DailyQuestState)Enum.Parse(typeof(DailyQuestState), questJSON["state"].str.Replace(" ", string.Empty));
            // Name and description are picked by the language key that Localization returns for
            // "lang".
            q.Name = questJSON["name"][Localization.Get("lang")].str;
            q.Description = questJSON["description"][Localization.Get("lang")].str;
            q.Unit = (int)questJSON["unit"].f;
            q.Reward = (int)questJSON["reward"].f;
            q.RewardUnit = questJSON["reward_unit"].str;
            q.Target = questJSON["target"].str;
            // Set after State and Unit because the setter reads both, so a stored incomplete quest
            // already at its unit loads as Completed.
            q.Progress = (int)questJSON["progress"].f;

            DailyQuests.Add(q);
        }
    }

    /// <summary>
    /// Returns boxed copies of the incomplete quests for this target, so changing them does not
    /// change the list.
    /// </summary>
    public static ArrayList GameStatistic(string target)
    {
        ArrayList statistic = new ArrayList();
        foreach (var obj in DailyQuests)
        {
            if (obj.State != DailyQuestState.Incompleted) 
                continue;
            if (obj.Target == target)
                statistic.Add(obj);
        }
        return statistic;
    }

    public static void UpdateQuestProgress(string questID, int value)
    {
        for (int i = 0; i < DailyQuests.Count; i++)
        {
            var q = DailyQuests[i];
            // Progress only rises; a value at or below the current one is ignored.
            if (q.ID == questID && q.State == DailyQuestState.Incompleted && q.Progress < value)
            {
                q.Progress = value;
            }
            DailyQuests[i] = q;
        }
    }

    public static void RewardedQuest(string id)
    {
        for (int i = 0; i < DailyQuests.Count; i++)
        {
            var q = DailyQuests[i];
            if (q.ID == id)
            {
                // Marks every quest with this ID as Rewarded, whatever its previous state.
                q.State = DailyQuestState.Rewarded;
            }
            DailyQuests[i] = q;
        }
    }

    /// <summary>
    /// True only if a quest is Completed but not yet Rewarded; an empty list returns false.
    /// </summary>
    public static bool IsHasCompleted()
    {  
        bool result = false;
        for (int i = 0; i < DailyQuests.Count; i++)
        {
            if (DailyQuests[i].State == DailyQuestState.Completed)
            {
                result = true;
                break;
            }
        }
        return result;
    }
}
