/*
 * Starts an arena match against the opponent whose ID and rank EngagementFindOpponentFrame stored
 * here.
 */
using UnityEngine;

public class EngagementSelectOpponentBtn : MonoBehaviour {
    public string OpponentID;
	public int OpponentRank;
    void OnClick()
    {
        Global.OpponentRank = OpponentRank;
        MonoSingleton<EngagementScene>.Instance.StartArenaGame(OpponentID);
    }
}
