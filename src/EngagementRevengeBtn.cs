/*
 * Starts a revenge arena match against the opponent from a report row, if turns are left.
 */
using UnityEngine;

public class EngagementRevengeBtn : MonoBehaviour {
    public string OpponentID;
	public int OpponentRank;
    void OnClick()
    {
        if(Account.Instance.CurrentCharacter.ArenaGameAvailable == 0)
        {
            Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, Localization.Get("Out of game"));
            return;
        }

        // The opponent's rank is stored in Global before the match starts.
        Global.OpponentRank = OpponentRank;
        MonoSingleton<EngagementScene>.Instance.StartArenaGame(OpponentID);
    }
}
