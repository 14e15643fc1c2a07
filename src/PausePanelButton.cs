/*
 * Handles the exit and resume buttons of the pause panel. Time.timeScale is set back to 1 in both
 * cases.
 */
using UnityEngine;

public class PausePanelButton : MonoBehaviour {
    public string m_btnName;
    void OnClick()
    {
        switch (m_btnName) {
		case "exit":
            // Time.timeScale is global and carries over into the loaded scene.
            Time.timeScale = 1;
            MonoSingleton<ChaosSystem>.Instance.Exit();
            Account.Instance.tmpEXP = 0;
			Account.Instance.CurrentCharacter.Character.ReloadCurrentPlayerData();
            MonoSingleton<QuestSystem>.Instance.gameObject.SetActive(true);
                // Story mode returns to Map and Coop mode to BossCave. Any other mode keeps
                // whatever Global.nextScene already holds.
                if(MonoSingleton<GameScene>.Instance.Mode == GameMode.Story)
                {
                    Global.nextScene = "Map";
                }
                else if(MonoSingleton<GameScene>.Instance.Mode == GameMode.Coop)
                {
                    Global.nextScene = "BossCave";
                }
            Global.DestroyLoadingImmediate = false;
            Application.LoadLevelAsync("Loading");
		break;
        case "resume":
            Time.timeScale = 1;
			// Resuming only hides the panel and starts time again.
			transform.parent.gameObject.SetActive(false);
        break;
        }
    }
}
