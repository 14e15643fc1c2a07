using UnityEngine;

/// <summary>
/// The arena screen. On start it asks the server for the arena: the reward bands and the time
/// left (handed to EngagementReward), the leaderboard and report rows, the attacks left and the
/// rank. A fight starts once the server agrees, with ModelOpponent filled for Game-Arena.
/// </summary>
public class EngagementScene : MonoSingleton<EngagementScene>
{
    public GameObject m_LeaderBoardParent;
    public GameObject m_LeaderBoardItem;
    public GameObject m_ReportParent;
    public GameObject m_ReportItem;
    public UILabel m_lbAttackTurn;
    public UILabel m_lbRank;

    void Start()
    {
        RequestArena();
    }


    void RequestArena()
    {
        MonoSingleton<ServerHelper>.Instance.Post("arena/info", (requestJSON, error) =>
        {
            if (ServerHelper.Failed(requestJSON, error, RequestArena))
            {
                return;
            }
            CharacterStruct character = Account.Instance.CurrentCharacter;
            character.Rank = (int)requestJSON["rank"].f;
            character.ArenaGameAvailable = (int)requestJSON["rank_game_available"].f;
            RefreshAttackTurnAndRank();
            Messenger.Broadcast<JSONObject>(Constants.NOTIFICATION_ENGAGEMENT_UPDATE_REWARD_LABEL, requestJSON["rewards"]);

            // Rows are zero-based: the first is shown as 1st.
            JSONObject leaders = requestJSON["leaderboard"];
            for (int i = 0; i < leaders.Count; i++)
            {
                NGUITools.AddChild(m_LeaderBoardParent, m_LeaderBoardItem).GetComponent<EngagementLeaderBroadItem>().Populate(
                    leaders[i]["id"].str, leaders[i]["name"].str, leaders[i]["level"].f.ToString(), leaders[i]["class_type"]["en"].str, i);
            }
            foreach (JSONObject report in requestJSON["reports"].list)
            {
                EngagementArenaReportStruct ars = new EngagementArenaReportStruct();
                ars.OpponentID = report["opponent_id"].str;
                ars.OpponentName = report["opponent_name"].str;
                ars.OpponentRank = (int)report["opponent_rank"].f;
                ars.PlayerRank = (int)report["player_rank"].f;
                ars.isAttacked = report["is_attacked"].b;
                ars.isWon = report["is_won"].b;
                ars.canRevenge = report["can_revenge"].b;
                NGUITools.AddChild(m_ReportParent, m_ReportItem).GetComponent<EngagementArenaReportItem>().Populate(ars);
            }
            m_LeaderBoardParent.GetComponent<UIGrid>().repositionNow = true;
            m_ReportParent.GetComponent<UIGrid>().repositionNow = true;
            Global.DestroyLoadingImmediate = true;
        }, null, "character_id", Account.Instance.CurrentCharacter.CharacterID);
    }

    public void RefreshAttackTurnAndRank()
    {
        m_lbAttackTurn.text = string.Format(Localization.Get("Engagement Attack Turn"), Account.Instance.CurrentCharacter.ArenaGameAvailable);
        m_lbRank.text = string.Format(Localization.Get("Engagement Rank"), Account.Instance.CurrentCharacter.Rank);
    }

    /// <summary>
    /// Asks the server to start a fight with the opponent; its character fills ModelOpponent and
    /// the fight's scene loads (Loading may go as soon as it is there: the data has arrived).
    /// </summary>
    public void StartArenaGame(string opponentID)
    {
        MonoSingleton<ServerHelper>.Instance.Post("arena/start", (requestJSON, error) =>
        {
            if (ServerHelper.Failed(requestJSON, error, () => StartArenaGame(opponentID)))
            {
                return;
            }
            ModelOpponent.Instance.PopulateOpponent(requestJSON["opponent"]);
            ModelOpponent.Instance.Opponent.CharacterID = opponentID;
            Global.nextScene = "Game-Arena";
            Global.DestroyLoadingImmediate = true;
            Application.LoadLevelAsync("Loading");
        }, null, "character_id", Account.Instance.CurrentCharacter.CharacterID, "opponent_id", opponentID);
    }
}
