using UnityEngine;

public class EngagementScene : MonoSingleton<EngagementScene>
{
    public void RefreshAttackTurnAndRank() { }
    public void StartArenaGame(string opponentID) { }
}
