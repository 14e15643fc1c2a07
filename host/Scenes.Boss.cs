using System;
using UnityEngine;
using static Host.Build;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The bosses that boss waves spawn (Dote, Buca with its energy ball and explosion, Cerberus),
    /// and the escort stage: a story stage with the carriage, its finish and its bars.
    /// </summary>
    public static partial class Scenes
    {
        static void RegisterBoss()
        {
            Resources.Register(Constants.ENEMY_PREFABS + "Dote", () => BossBody(typeof(Boss), "Dote").gameObject);
            Resources.Register(Constants.ENEMY_PREFABS + "Cerberus", () => BossBody(typeof(BossCerberus), "Cerberus").gameObject);
            Resources.Register(Constants.ENEMY_PREFABS + "Buca", () =>
            {
                BossBuca buca = (BossBuca)BossBody(typeof(BossBuca), "Buca");
                GameObject ball = Go("EnergyBall");
                ball.Add<MeshRenderer>();
                buca.m_EnergyBall = ball.transform;
                buca.m_Explosion = ((GameObject)Resources.Load("Prefabs/Effects/Explosion")).transform;
                buca.m_AudioExplode = Sound("explode");
                return buca.gameObject;
            });
            Engine.RegisterScene("Game-Escort", Escort);
        }

        /// <summary>
        /// A monster with a boss's own clips (a swing without wind-up, and "pre-" plus each skill's
        /// clip from the boss config), its skills and its death.
        /// </summary>
        static Boss BossBody(Type kind, string name)
        {
            Boss boss = (Boss)Monster(kind, name);
            GameObject go = boss.gameObject;
            Object.DestroyImmediate(go.GetComponent<Animation>());
            Clips(go, "idle", 1, "walk", 1, "run", 0.8, "attack", 1.2, "break", 0.8, "die", 1.5);
            foreach (JSONObject config in ModelEnemy.AllBossConfigs.list)
                if (config["name"].str == name)
                    foreach (JSONObject skill in config["skills"].list)
                        Clips(go, "pre-" + skill["name"].str.ConvertName(), 0.5, skill["name"].str.ConvertName(), 1);
            go.Add<BossSkillSystem>();
            boss.m_AudioBossDie = Sound("boss-die");
            boss.m_DeathEffect = Particles(go, "Death");
            return boss;
        }

        /// <summary>The escort stage: the carriage walks 28 units north to the finish.</summary>
        static void Escort()
        {
            GameScene scene = Stage(GameMode.Story, "Game-Escort");
            GameObject go = Go("Carriage");
            go.tag = "Carriage";
            go.transform.position = new Vector3(2, 0, 0);
            Carriage carriage = scene.m_Carriage = go.Add<Carriage>();
            Clips(go, "walk", 1, "break", 0.5, "stop2walk", 0.5, "die", 1.5);
            go.Add<AudioSource>();
            go.Add<Rigidbody>();
            go.Add<BoxCollider>().size = new Vector3(2, 2, 3);
            carriage.m_FinishObject = Go("Finish").transform;
            carriage.m_FinishObject.position = new Vector3(2, 0, 28);
            carriage.m_ShadowCarriage = Go("ShadowCarriage", go);
            carriage.m_ShadowPangolin = Go("ShadowPangolin", go);
            carriage.m_AudioWalk = Sound("carriage-walk");
            carriage.m_AudioHit = Sound("carriage-hit");
            carriage.m_AudioDie = Sound("carriage-die");

            GameObject ui = GameObject.Find("UI Root");
            Bar(ui, "CarriageHP").gameObject.Add<CarriageHealthBar>();
            Bar(ui, "Road").gameObject.Add<CarriageRoadBar>();
        }
    }
}
