using System.Collections;
using UnityEngine;

/// <summary>
/// Owns a stage scene: the hero, the enemy count, the game state and mode, pause and the end.
/// </summary>
public class GameScene : MonoSingleton<GameScene>
{
    public GameMode Mode = GameMode.Story;
    public GameState State = GameState.Running;
    public GameObject m_BarAnchor;
    public GameObject m_EHBar;
    public GameObject m_ENavigator;
    public AudioSource mainAudio;
    [HideInInspector] public int m_CurNumberEnemy;

    Player m_Player;

    public Player getPlayer { get { return m_Player; } }

    public void Pause()
    {
        Time.timeScale = 0;
    }

    public IEnumerator PauseGameAfterWin(float delay)
    {
        yield return new WaitForSeconds(delay);
    }
}
