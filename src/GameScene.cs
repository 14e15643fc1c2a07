using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns a stage scene: spawns the hero, runs a story stage's waves (ModelScene.Scene for
/// m_SceneName), counts the enemies, and watches the game state: the hero's death loses, the last
/// wave cleared (in the arena, the opponent's death) wins, and either shows its screen. Pause
/// stops time.
/// </summary>
public class GameScene : MonoSingleton<GameScene>
{
    public GameMode Mode = GameMode.Story;
    public GameState State = GameState.Running;
    public string m_SceneName;
    public Vector3 m_PlayerStart;
    public GameObject m_BarAnchor;
    public GameObject m_EHBar;
    public GameObject m_ENavigator;
    public AudioSource mainAudio;
    public Bar m_PlayerHpBar;
    public Bar m_PlayerMpBar;
    public GameObject m_PausePanel;
    public GameObject m_WinScreen;
    public GameObject m_LoseScreen;
    public Carriage m_Carriage;
    [HideInInspector] public int m_CurNumberEnemy;

    Player m_Player;
    Player m_Opponent;
    GameState m_ShownState = GameState.Running;

    public Player getPlayer { get { return m_Player; } }

    void Awake()
    {
        Time.timeScale = 1;
        Global.m_Players = new List<Player>();
        Global.m_Enemies.Clear();
        Global.m_Immortals.Clear();
        Account.Instance.tmpEXP = 0;
        Account.Instance.CurrentCharacter.Character.ReloadCurrentPlayerData();
        if (Mode == GameMode.Story)
        {
            ModelScene.LoadScene(m_SceneName);
        }
        m_Player = SpawnHero(Account.Instance.CurrentCharacter.ClassType, m_PlayerStart, CharType.Player);
        m_Player.m_HpBar = m_PlayerHpBar;
        m_Player.m_MpBar = m_PlayerMpBar;
        Global.m_Players.Add(m_Player);
        if (Mode == GameMode.Arena)
        {
            SpawnOpponent();
        }
    }

    /// <summary>
    /// A hero of a class from Prefabs/Characters, at a position, of a kind (the player, an ally's
    /// or an opponent's).
    /// </summary>
    public Player SpawnHero(CharacterClassType charClass, Vector3 position, CharType type)
    {
        GameObject hero = Instantiate(Resources.Load(Constants.CHARACTER_PREFAS + charClass, typeof(GameObject))) as GameObject;
        hero.transform.position = position;
        Player player = hero.GetComponent<Player>();
        player.CType = type;
        return player;
    }

    /// <summary>
    /// The arena opponent: ModelOpponent's hero (tagged as the hero's target), driven by
    /// AIController against the hero, with a bar over its head. Both heroes take each other's
    /// weapons and skills through a PlayerTrigger.
    /// </summary>
    void SpawnOpponent()
    {
        m_Opponent = SpawnHero(ModelOpponent.Instance.Opponent.ClassType, m_PlayerStart + Vector3.forward * 8, CharType.Opponent);
        m_Opponent.name = ModelOpponent.Instance.Opponent.Name;
        m_Opponent.tag = "Enemy";
        m_Opponent.GetComponent<PlayerController>().enabled = false;
        AIController ai = m_Opponent.gameObject.AddComponent<AIController>();
        ai.m_AI = m_Opponent;
        ai.m_Skills = m_Opponent.GetComponent<PlayerSkillSystem>();
        ai.m_Target = m_Player;
        EnemyHealthBar bar = PoolManager.Spawn(m_EHBar).GetComponent<EnemyHealthBar>();
        bar.Enemy = m_Opponent.m_HeadPos;
        bar.SetParent(MonoSingleton<DamageLabelSystem>.Instance.m_Container);
        m_Opponent.m_HpBar = bar;
        foreach (Player hero in new Player[] { m_Player, m_Opponent })
        {
            hero.gameObject.AddComponent<PlayerTrigger>().m_Player = hero;
        }
        Global.m_Enemies.Add(m_Opponent);
    }

    IEnumerator Start()
    {
        MonoSingleton<Cam>.Instance.target = m_Player.m_Transform;
        yield return null;
        SendToAll("OnResumeGame");
        if (Mode == GameMode.Story)
        {
            StartCoroutine(RunWaves());
        }
    }

    void Update()
    {
        if (State == GameState.Running && m_Player.CState == CharState.Dead)
        {
            State = GameState.Lose;
        }
        if (State == GameState.Running && m_Opponent != null && m_Opponent.CState == CharState.Dead)
        {
            State = GameState.Win;
        }
        if (State == m_ShownState)
        {
            return;
        }
        m_ShownState = State;
        switch (State)
        {
            case GameState.Win:
                StartCoroutine(PauseGameAfterWin(2f));
                break;
            case GameState.Lose:
                SendToAll("OnPauseGame");
                if (Mode == GameMode.Arena)
                {
                    // A lost fight is reported too; the report shows the screen.
                    MonoSingleton<RewardSystem>.Instance.Finish();
                    break;
                }
                m_LoseScreen.SetActive(true);
                break;
            case GameState.Running:
                m_LoseScreen.SetActive(false);
                SendToAll("OnResumeGame");
                break;
        }
    }

    /// <summary>
    /// Spawns each wave, keeping at most MaxEnemyAtTime alive, and moves on once it is cleared;
    /// clearing the last wave wins. A boss wave is won by its last boss instead, the escort stage by
    /// its carriage.
    /// </summary>
    IEnumerator RunWaves()
    {
        SceneData scene = ModelScene.Scene;
        WaveData wave = scene.CurrentWave;
        while (wave != null)
        {
            while (State != GameState.Win && (Remaining(wave) > 0 || m_CurNumberEnemy > 0))
            {
                if (State == GameState.Running && m_CurNumberEnemy < scene.MaxEnemyAtTime && Remaining(wave) > 0)
                {
                    SpawnNext(wave);
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    yield return null;
                }
            }
            if (State == GameState.Win)
            {
                yield break;
            }
            if (scene.IsFinalWave())
            {
                // On the escort stage only the carriage at the finish wins.
                if (m_Carriage == null)
                    State = GameState.Win;
                yield break;
            }
            yield return new WaitForSeconds(scene.WaveDelay + Random.Range(wave.TimeDelayMin, wave.TimeDelayMax));
            wave = scene.GetNextWave();
        }
    }

    static int Remaining(WaveData wave)
    {
        int count = 0;
        foreach (WaveEnemyInfo info in wave.EnemyNumber)
        {
            count += info.Number;
        }
        return count;
    }

    /// <summary>
    /// Takes one enemy off the wave's list and puts it 8 to 12 units from the hero, with its bar.
    /// </summary>
    void SpawnNext(WaveData wave)
    {
        int index = wave.EnemyNumber.FindIndex(info => info.Number > 0);
        WaveEnemyInfo info = wave.EnemyNumber[index];
        wave.EnemyNumber[index] = new WaveEnemyInfo(info.Type, info.ID, info.Name, info.Level, info.Number - 1);

        bool boss = info.Type == "boss";
        GameObject go = boss ? Instantiate(Resources.Load(Constants.ENEMY_PREFABS + info.Name, typeof(GameObject))) as GameObject : PoolManager.Spawn(info.Name);
        // Named after its wave entry, as PoolManager names its copies: a boss's kill quests name it so.
        go.name = info.Name;
        Enemy enemy = go.GetComponent<Enemy>();
        enemy.Level = info.Level;
        enemy.CurrentHP = enemy.GetSetting().HP;
        enemy.carriageComp = m_Carriage;
        float angle = Random.Range(0f, 360f);
        enemy.m_Transform.position = m_Player.CurrentPosition + Quaternion.Euler(0, angle, 0) * Vector3.forward * Random.Range(8f, 12f);

        if (boss)
        {
            BossHpBar bar = NGUITools.AddChild(m_BarAnchor, Resources.Load("Prefabs/UI/BossAvatar") as GameObject).GetComponent<BossHpBar>();
            bar.SetBoss(info.Name);
            enemy.HealthBar = bar;
        }
        else
        {
            EnemyHealthBar bar = PoolManager.Spawn(m_EHBar).GetComponent<EnemyHealthBar>();
            bar.Enemy = enemy.m_HeadPos;
            bar.SetParent(MonoSingleton<DamageLabelSystem>.Instance.m_Container);
            enemy.HealthBar = bar;
        }
        Global.m_Enemies.Add(enemy);
        m_CurNumberEnemy++;
    }

    static void SendToAll(string message)
    {
        foreach (GameObject go in FindObjectsOfType<GameObject>())
        {
            go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Pause()
    {
        Time.timeScale = 0;
        m_PausePanel.SetActive(true);
    }

    /// <summary>
    /// After the delay everyone stops, and the finish is reported and shown.
    /// </summary>
    public IEnumerator PauseGameAfterWin(float delay)
    {
        State = GameState.Win;
        m_ShownState = GameState.Win;
        yield return new WaitForSeconds(delay);
        SendToAll("OnPauseGame");
        MonoSingleton<RewardSystem>.Instance.Finish();
    }
}
