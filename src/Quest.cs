/// <summary>
/// Holds one quest's definition and progress; assigning Progress while the quest is in progress can
/// complete it.
/// </summary>
public struct Quest
{
    public string ID;
    public QuestState State;

    public int LevelRequired;
    public string Name;
    public string Description;

    public int Unit;
    public int Reward;
    public string RewardType;

    public QuestType Type;
    public string Target;

    public JSONObject Hash;

    public int tempProgress;

    int _progress;
    public int Progress
    {
        get
        {
            return _progress;
        }
        set
        {
            _progress = value;
            // With Unit 5, assigning 7 marks the quest Completed, clamps progress to 5 and reports
            // Name to QuestSystem if instanced; in other states the value is only stored.
            if (State == QuestState.Inprogress)
            {
                if(_progress >= Unit)
                {
                    State = QuestState.Completed;
                    this._progress = this.Unit;
                    if (MonoSingleton<QuestSystem>.isInstanced)
                    {
                        MonoSingleton<QuestSystem>.Instance.NewQuestAchieve(Name);
                    }
                }   
            }
        }
    }

}
