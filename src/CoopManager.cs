/*
 * Runs a co-op boss fight. On start it reloads boss and enemy stats for the stage levels, builds
 * the player list from the local player plus allies, then spawns the bosses with health bars and a
 * camera intro, enabling their controllers about 6 s later. Once the game is Running, a countdown
 * in Update starts GenerateMob, which waits until every listed enemy is a living boss and then
 * spawns a minion wave and re-arms the countdown. Two repeating timers retarget allies and enemies
 * to the nearest living opponent. Damage per player accumulates in m_DamageDealt, indexed like
 * Global.m_Players, and is reported as JSON with the summed boss HP.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoopManager : MonoSingleton<CoopManager>
{
    /// <summary>
    /// Seconds of Running time left before GenerateMob starts; Update stops counting once it
    /// reaches zero, and GenerateMob sets it back to 15 after each spawned wave.
    /// </summary>
    private float m_SpawnDelay = 5;
    public GameObject m_CharAnchor;

    [HideInInspector]
    public bool isStart;
    
    [HideInInspector]
    public int[] m_DamageDealt;
    /// <summary>
    /// Sum of each spawned boss's HP after the 1.5x boost, reported as total_blood.
    /// </summary>
    private int totalBossHP = 0;
    
    void Start()
    {
        // Stat tables are reloaded at the stage's boss and enemy levels before any unit is
        // spawned.
        for (int i = 0; i < ModelBossStage.BossStage.BossesData.Count; i++)
            ModelEnemy.ReloadSpecificBossData(
                ModelBossStage.BossStage.BossesData[i],
                ModelBossStage.BossStage.BossLevel);

        for (int i = 0; i < ModelBossStage.BossStage.EnemiesData.Count; i++)
            ModelEnemy.ReloadSpecificEnemyData(
                ModelBossStage.BossStage.EnemiesData[i],
                ModelBossStage.BossStage.EnemyLevel);
        
        // Empties the scene's wave list; in this mode enemies come from GenerateBoss and
        // GenerateMob.
        ModelScene.Scene.WaveInfo.Clear();

        GeneratePlayers();

        StartCoroutine(GenerateBoss());

        // Both timers first fire 10 s in, after the boss intro (0.6 + 2 + 1.5 + 2 = 6.1 s) is
        // over; enemies retarget every 5 s, allies every 2.5 s. The methods are bound by name
        // string, so renaming them breaks the timers.
        InvokeRepeating("EnemyDetectPlayer", 1.0f + 9.0f, 5.0f);
        InvokeRepeating("PlayerDetectEnemy", 1.0f + 9.0f, 2.5f);
    }

    void Update()
    {
        // The countdown only advances while the game is Running, and GenerateMob is started once,
        // on the frame it crosses zero.
        if (MonoSingleton<GameScene>.Instance.State == GameState.Running)
            if (m_SpawnDelay > 0)
            {
                m_SpawnDelay -= Time.deltaTime;
                if (m_SpawnDelay <= 0)
                    StartCoroutine(GenerateMob());
            }
    }

    void GeneratePlayers()
    {
        // Index 0 is the local player and ally i goes to index i + 1; GenerateBoss,
        // PlayerDetectEnemy and GetDamageDealed rely on this offset.
        Global.m_Players = new List<Player>();
        Global.m_Players.Add(MonoSingleton<GameScene>.Instance.getPlayer);

        for (int i = 0; i < ModelAlly.Instance.Allies.Count; i++)
        {
            // Resources.Load returns null for a missing prefab path, and Instantiate then throws.
            GameObject charModel =
                Instantiate(
                    Resources.Load(
                        Constants.CHARACTER_PREFAS + ModelAlly.Instance.Allies[i].ClassType + "_Ally",
                        typeof(GameObject))) as GameObject;
            
            AllyPlayer _ally = charModel.GetComponent<AllyPlayer>();
            _ally.OrderIndex = i;
            
            Global.m_Players.Add(_ally);
            
            // Allies are spaced 10 units apart starting at x = -5 (ally 0 at -5, ally 1 at 5), all
            // at z = -10.
            Global.m_Players[i + 1].m_Transform.localPosition = new Vector3(-5 + 10 * i, 0, -10);
        }

        // Allocated only after every ally is added, so its length matches the player list.
        m_DamageDealt = new int[Global.m_Players.Count];
        SetPlayerFactors();
        // Names, enemy level and skill triggers are set 0.1 s later by the coroutine, not in this
        // frame.
        StartCoroutine(SetPlayerCoopComponents());
    }

    System.Collections.IEnumerator GenerateBoss()
    {
        // The camera follows smoothly during the intro; smoothTime is set to 0 when the intro
        // ends.
        MonoSingleton<Cam>.Instance.smoothTime = 0.5f;
        yield return new WaitForSeconds(0.6f);
        
        Transform[] bossHp = new Transform[ModelBossStage.BossStage.BossCount];
        for (int i = 0; i < ModelBossStage.BossStage.BossCount; i++)
        {
            // Picked at random with replacement, so the same boss can appear more than once.
            var bossName = ModelBossStage.BossStage.BossesData[
                Random.Range(0, ModelBossStage.BossStage.BossesData.Count)];

            Enemy _boss =
                (Instantiate(
                    Resources.Load(Constants.ENEMY_PREFABS + bossName, typeof(GameObject))) as GameObject)
                .GetComponent<Enemy>();
            _boss.name = bossName;
            
            _boss.Level = ModelBossStage.BossStage.BossLevel;
            // HP is raised by half and truncated, e.g. 1000 becomes 1500, 333 becomes 499.
            _boss.GetSetting().HP = (int)(_boss.GetSetting().HP * 1.5f);

            // Bosses start 7 units below ground, 5 apart from x = -5; RaiseFromTheDark later lifts
            // each one about 7 units.
            _boss.m_Transform.localPosition = new Vector3(-5 + 5 * i, -7, 10);
            // Bosses stay idle until the end of this coroutine turns every enemy's controller back
            // on.
            _boss.EnableController = false;

            totalBossHP += _boss.GetSetting().HP;
            
            Global.m_Enemies.Add(_boss);
            GameObject barPrefab = Resources.Load("Prefabs/UI/BossAvatar") as GameObject;

            var newHBar =
                NGUITools
                    .AddChild(MonoSingleton<GameScene>.Instance.m_BarAnchor, barPrefab)
                    .GetComponent<BossHpBar>();
            
            newHBar.SetBoss(bossName);
            bossHp[i] = newHBar.transform;
            // Each bar starts at the prefab's own position; the layout below then shifts it.
            bossHp[i].localPosition = barPrefab.transform.localPosition;
            
            _boss.HealthBar = newHBar;
            MonoSingleton<GameScene>.Instance.m_CurNumberEnemy++;
            
            _boss.SetCoopComponent();
            
            // The camera targets the middle boss: with BossCount 3 that is i = 1, with 2 it is i =
            // 1, with 1 it is i = 0.
            if (i == ModelBossStage.BossStage.BossCount / 2)
                MonoSingleton<Cam>.Instance.target = _boss.m_Transform;
            
            StartCoroutine(RaiseFromTheDark(_boss));
        }
        
        // Bars are laid out only for one to three bosses; with three, the x offsets are -400, 0
        // and 400, and each TweenPosition runs from the new position to 3 units above it. Other
        // counts keep the prefab's tween values.
        if(bossHp.Length == 1)
        {
            bossHp[0].GetComponent<TweenPosition>().from = bossHp[0].localPosition;
            bossHp[0].GetComponent<TweenPosition>().to =
                new Vector3(bossHp[0].localPosition.x, bossHp[0].localPosition.y + 3.0f, bossHp[0].localPosition.z);
        }
        else if (bossHp.Length == 2)
        {
            for (int i = 0; i < bossHp.Length; i++)
            {
                bossHp[i].localPosition = 
                    new Vector3(bossHp[i].localPosition.x + 300 * (i == 0? -1 : 1), bossHp[i].localPosition.y, bossHp[i].localPosition.z);
            
                bossHp[i].GetComponent<TweenPosition>().from = bossHp[i].localPosition;
                bossHp[i].GetComponent<TweenPosition>().to =
                    new Vector3(bossHp[i].localPosition.x, bossHp[i].localPosition.y + 3.0f, bossHp[i].localPosition.z);
            }
        }
        else if (bossHp.Length == 3)
        {
            for (int i = 0; i < bossHp.Length; i++)
            {
                bossHp[i].localPosition = 
                    new Vector3(bossHp[i].localPosition.x + 400 * (i - 1), bossHp[i].localPosition.y, bossHp[i].localPosition.z);
            
                bossHp[i].GetComponent<TweenPosition>().from = bossHp[i].localPosition;
                bossHp[i].GetComponent<TweenPosition>().to =
                    new Vector3(bossHp[i].localPosition.x, bossHp[i].localPosition.y + 3.0f, bossHp[i].localPosition.z);
            }
        }

        // After 2 s on the bosses the camera returns to the local player, and after 1.5 s more the
        // fight is marked started.
        yield return new WaitForSeconds(2.0f);
        MonoSingleton<Cam>.Instance.target = Global.m_Players[0].m_Transform;
        yield return new WaitForSeconds(1.5f);
        
        isStart = true;
        MonoSingleton<Cam>.Instance.smoothTime = 0;
        
        yield return new WaitForSeconds(2.0f);
        
        // Turns on every enemy in the list, which at this point is usually just the bosses.
        for (int i = 0; i < Global.m_Enemies.Count; i++)
            Global.m_Enemies[i].EnableController = true;

        // Each ally starts with a random enemy as its target; PlayerDetectEnemy later replaces it
        // with the nearest one.
        for (int i = 0; i < ModelAlly.Instance.Allies.Count; i++)
            Global.m_Players[i + 1].GetComponent<AIController>().m_Target =
                Global.m_Enemies[Random.Range(0, Global.m_Enemies.Count)];
    }

    System.Collections.IEnumerator GenerateMob()
    {
        int numBoss;

        // Polls every 0.5 s and only exits when the enemy list is empty or holds nothing but
        // living bosses; the cheap count test runs before the full scan.
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            if (Global.m_Enemies.Count <= ModelBossStage.BossStage.BossCount)
            {
                numBoss = 0;
                for (int i = 0; i < Global.m_Enemies.Count; i++)
                    if (Global.m_Enemies[i].CType == CharType.Boss &&
                        Global.m_Enemies[i].CState != CharState.Dead)
                        numBoss++;

                if (Global.m_Enemies.Count == numBoss)
                    break;
            }
        }

        // If no boss is alive (or the list is empty), no wave spawns and m_SpawnDelay stays at or
        // below zero, so Update never starts GenerateMob again.
        if (numBoss > 0)
        {
            m_SpawnDelay = 15;
            
            // Spawns MaxEnemyCount minions, picked at random with replacement and placed 20 apart
            // from x = -10 (-10, 10, 30, ...).
            for (int i = 0; i < ModelBossStage.BossStage.MaxEnemyCount; i++)
            {
                var enemyName = ModelBossStage.BossStage.EnemiesData[
                    Random.Range(0, ModelBossStage.BossStage.EnemiesData.Count)];
                
                Enemy _enemy = PoolManager.Spawn(enemyName).GetComponent<Enemy>();
                _enemy.Level = ModelBossStage.BossStage.EnemyLevel;

                _enemy.m_Transform.localPosition = new Vector3(-10 + 20 * i, 0, 0);
                // Each minion starts on the local player; EnemyDetectPlayer later moves it to the
                // nearest living player.
                _enemy.m_Target = Global.m_Players[0].gameObject;
                _enemy.SetTarget(Global.m_Players[0]);

                Global.m_Enemies.Add(_enemy);
                MonoSingleton<GameScene>.Instance.m_CurNumberEnemy++;

                EnemyHealthBar newHBar =
                    PoolManager.Spawn(MonoSingleton<GameScene>.Instance.m_EHBar)
                        .GetComponent<EnemyHealthBar>();

                newHBar.Enemy = _enemy.m_HeadPos;
                // Pooled bars are parented under the damage label container so they draw with the
                // floating labels.
                newHBar.SetParent(MonoSingleton<DamageLabelSystem>.Instance.m_Container);
                _enemy.HealthBar = newHBar;

                _enemy.SetCoopComponent();
                _enemy.EnableController = true;
            }
        }
    }
    
    void SetPlayerFactors()
    {
        for (int i = 0; i < Global.m_Players.Count; i++)
        {
            // Every player gets the same boost, e.g. BoostAttack 3 gives a factor of 1.3.
            Global.m_Players[i].m_AtkFactor = 1 + ModelAlly.Instance.BoostAttack * 0.1f;
            Global.m_Players[i].m_HPFactor = 1 + ModelAlly.Instance.BoostHealth * 0.1f;
        }

        // Only the local player's HP is refilled here.
        Global.m_Players[0].CurrentHP = Global.m_Players[0].MaxHP;
    }

    System.Collections.IEnumerator SetPlayerCoopComponents()
    {
        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < Global.m_Players.Count; i++)
        {
            // Each player object is renamed to its list index ("0", "1", ...).
            Global.m_Players[i].name = "" + i;
            Global.m_Players[i].m_EnemyLv = ModelBossStage.BossStage.BossLevel;
            Global.m_Players[i].GetComponent<PlayerSkillSystem>().AddTriggerToSkill();

            // Counters are zeroed together with the rest of the setup.
            m_DamageDealt[i] = 0;
        }
    }

    System.Collections.IEnumerator RaiseFromTheDark(Enemy obj)
    {
        float duration = 1f;
        // Distance per physics step so the full rise is about 7 units: with fixedDeltaTime 0.02
        // that is 0.14 per step over 50 steps.
        float raiseRate = (7.0f / duration) * Time.fixedDeltaTime;
        yield return new WaitForSeconds(0.5f);

        while (duration > 0.0f)
        {
            obj.m_Transform.Translate(0.0f, raiseRate, 0.0f, Space.Self);

            yield return new WaitForFixedUpdate();
            duration -= Time.fixedDeltaTime;
        }
    }
    
    void PlayerDetectEnemy()
    {
        // Starts at 1 to skip the local player; allies that are dead or attacking keep their
        // current target.
        for (int i = 1; i < Global.m_Players.Count; i++)
        {
            if (Global.m_Players[i].CState == CharState.Dead || Global.m_Players[i].CState == CharState.Attack)
                continue;
            
            // 7777 is a cap on squared distance (about 88 units). If no living enemy is closer,
            // minID stays 0 and the first listed enemy is chosen.
            float min = 7777;
            int minID = 0;
            for (int j = 0; j < Global.m_Enemies.Count; j++)
            {
                if (Global.m_Enemies[j].CState == CharState.Dead)
                    continue;
                
                float dis = (Global.m_Players[i].CurrentPosition - Global.m_Enemies[j].CurrentPosition).sqrMagnitude;
                if (dis < min)
                {
                    min = dis;
                    minID = j;
                }
            }

            // The target is cleared only when the enemy list is empty.
            if (Global.m_Enemies.Count == 0)
                Global.m_Players[i].GetComponent<AIController>().m_Target = null;
            else
                Global.m_Players[i].GetComponent<AIController>().m_Target = Global.m_Enemies[minID];
        }
    }
    
    public void EnemyDetectPlayer()
    {
        for (int i = 0; i < Global.m_Enemies.Count; i++)
        {
            if (Global.m_Enemies[i].CState != CharState.Dead)
            {
                // Same cap as PlayerDetectEnemy; with no living player in range, minID stays 0 and
                // the local player is chosen.
                float min = 7777;
                int minID = 0;
                for (int j = 0; j < Global.m_Players.Count; j++)
                {
                    if (Global.m_Players[j].CState == CharState.Dead)
                        continue;
                    
                    float dis = (Global.m_Enemies[i].CurrentPosition - Global.m_Players[j].CurrentPosition).sqrMagnitude;
                    if (dis < min)
                    {
                        min = dis;
                        minID = j;
                    }
                }

                Enemy enemy = Global.m_Enemies[i] as Enemy;
                
                enemy.m_Target = Global.m_Players[minID].gameObject;
                enemy.SetTarget(Global.m_Players[minID]);
            }
        }
    }

    public void DealDamage(int player, int damage)
    {
        // The player index follows Global.m_Players order.
        m_DamageDealt[player] += damage;
    }

    public void CalculateBP()
    {
        for (int i = 0; i < Global.m_Players.Count; i++)
        {
            // Only logs each player's total as a warning; nothing is computed or returned.
            Debug.LogWarning(m_DamageDealt[i]);
        }
    }

    public JSONObject GetDamageDealed()
    {
        JSONObject jsonObject = new JSONObject();
        // Keys are character IDs, the local player first and then each ally, with damage read from
        // index 0 and i + 1. Example: {"<id0>": 1200, "<id1>": 800, "total_blood": 3000}.
        jsonObject.AddField(Account.Instance.CurrentCharacter.CharacterID, m_DamageDealt[0]);

        for (int i = 0; i < ModelAlly.Instance.Allies.Count; i++)
            jsonObject.AddField(ModelAlly.Instance.Allies[i].CharacterID, m_DamageDealt[i + 1]);

        jsonObject.AddField("total_blood", totalBossHP);
        return jsonObject;
    }
}
