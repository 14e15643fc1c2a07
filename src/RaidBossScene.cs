/*
 * Reloads player data, then loads the co-op game through the loading scene.
 */
using UnityEngine;

public class RaidBossScene : MonoBehaviour
{
    void Start()
    {
        Account.Instance.CurrentCharacter.Character.ReloadCurrentPlayerData();
        Global.nextScene = "Game-Coop";
        Application.LoadLevelAsync("Loading");
    }
}
