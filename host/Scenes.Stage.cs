/*
 * Registers and builds the story stage content. RegisterStage binds the environment scene and each
 * name in Stages to a stage builder, and registers hero, monster, pickup, effect, projectile, bar,
 * label and skill-area prefabs under path keys. Stage assembles one GameScene with its systems, a
 * tagged main camera and the stage UI, and fetches several of those prefabs by path, so
 * registration must come first. Hero and Monster share Body and the clip timing list, and hand
 * their components the child objects, effects and sounds they use.
 */
using System;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The story stages and what they spawn: the environment scene, the stage scene (GameScene and
    /// its systems, camera, stage UI), the heroes of both classes, every monster kind, drops,
    /// damage labels, bars, navigator arrows, blood and effects.
    /// </summary>
    public static partial class Scenes
    {
        // Game-Escort, with its carriage, is registered in Scenes.Boss.
        public static readonly string[] Stages = { "Game-Tutorial", "Game-Forest", "Game-Dote", "Game-Buca", "Game-Cerberus" };

        static void RegisterStage()
        {
            Engine.RegisterScene("Environment", Environment);
            // stage is a per-iteration copy, so each scene lambda builds the stage it was
            // registered for; Game-Forest builds Stage(Story, "Game-Forest").
            foreach (string name in Stages)
            {
                string stage = name;
                Engine.RegisterScene(stage, () => Stage(GameMode.Story, stage));
            }
            // Game-Tutorial is already in Stages. This later registration under the same name
            // gives it a builder that also runs Tutorial after Stage has created the UI Root that
            // Tutorial looks up.
            Engine.RegisterScene("Game-Tutorial", () => { Stage(GameMode.Story, "Game-Tutorial"); Tutorial(); });

            // Hero keys are the prefix plus the upper-case enum name, unlike the lowercased menu
            // model keys.
            Resources.Register(Constants.CHARACTER_PREFAS + "WARRIOR", () => Hero(CharacterClassType.WARRIOR));
            Resources.Register(Constants.CHARACTER_PREFAS + "WITCH", () => Hero(CharacterClassType.WITCH));
            RegisterMob<EnemyBoar>("DemonBoar");
            RegisterMob<EnemyImp>("Imp");
            RegisterMob<EnemyYoung>("YoungBuffalo");
            RegisterMob<EnemyMummy>("Mummy");
            RegisterMob<EnemyBat>("BatDemon");
            RegisterMob<EnemyBomb>("BombDemon");
            RegisterMob<EnemyDemonFighter>("DemonFighter");
            RegisterMob<EnemyShaman>("Shaman");
            // Each pickup is a rendered object with a trigger box, registered under
            // "Prefabs/Items/" plus its name, such as "Prefabs/Items/gold".
            foreach (string item in new[] { "hp", "sp", "gold", "gem", "chaosstone", "chest" })
            {
                string name = item;
                Resources.Register("Prefabs/Items/" + name, () => { GameObject go = Go(name); go.Add<MeshRenderer>(); go.Add<BoxCollider>().isTrigger = true; return go; });
            }
            // Registers blood-0, blood-1 and blood-2; the lambdas themselves do not use i.
            for (int i = 0; i < 3; i++) Resources.Register("Effects/blood/blood-" + i, () => new Texture());
            Resources.Register("Prefabs/Effects/Blood", () => { GameObject go = Go("Blood"); go.Add<MeshRenderer>(); return go; });
            Resources.Register("Prefabs/UI/Arrow", () => { GameObject go = Go("Arrow"); go.Add<MeshRenderer>(); return go; });
            Resources.Register("Prefabs/UI/EHBar", () => { GameObject go = Go("EHBar"); go.Add<EnemyHealthBar>().m_Progress = go.Add<UIProgressBar>(); return go; });
            Resources.Register("Prefabs/UI/DamLabel", () => { GameObject go = Go("DamLabel"); go.Add<UILabel>(); go.Add<DamLabel>().m_Tween = go.Add<TweenScale>(); return go; });
            Resources.Register("Prefabs/Effects/HitGround", () => Particles(null, "HitGround").gameObject);
            Resources.Register("Prefabs/Effects/Explosion", () => Particles(null, "Explosion").gameObject);
            Resources.Register("Prefabs/Effects/EnemyProjectile", () => Projectile<EwpProjectile>("EnemyProjectile"));
            Resources.Register("Prefabs/Weapons/Witch/Projectiles/EnergyBall", () => Projectile<PwpProjectile>("EnergyBall"));
            // All four rarities get the same Orb particle builder; only the path differs.
            foreach (string rarity in new[] { "Common", "Rare", "Epic", "Legend" })
                Resources.Register("Prefabs/WeaponEffects/Witch/" + rarity, () => Particles(null, "Orb").gameObject);
            Resources.Register("Prefabs/UI/BossAvatar", () =>
            {
                BossHpBar bar = Go("BossAvatar").Add<BossHpBar>();
                bar.m_Progress = bar.gameObject.Add<UIProgressBar>();
                // The bar starts full at value 1.
                bar.m_Progress.value = 1;
                bar.m_Avatar = Sprite(bar.gameObject, "Avatar");
                bar.m_Name = Label(bar.gameObject, "Name");
                bar.gameObject.Add<TweenPosition>();
                return bar.gameObject;
            });
            // Skill hit areas: a trigger around the hero; a name like "Stun 1" carries an effect.
            SkillArea("warrior/whirlwind", "Whirlwind", 3f);
            SkillArea("warrior/shockwave", "Stun 1", 6f);
            SkillArea("witch/fireball-rain", "FireballRain", 6f);
            SkillArea("witch/frost-nova", "Slow 0.5", 4f);
        }

        static void SkillArea(string path, string name, float radius)
        {
            // Each built area is tagged PlayerSkill and carries a Weapon on a trigger sphere of
            // the given radius; frost-nova gives a 4-unit trigger named "Slow 0.5".
            Resources.Register(Constants.SKILL_PREFABS + path, () =>
            {
                GameObject go = Go(name);
                go.tag = "PlayerSkill";
                SphereCollider area = go.Add<SphereCollider>();
                area.isTrigger = true;
                area.radius = radius;
                go.Add<Weapon>();
                return go;
            });
        }

        /// <summary>
        /// T is constrained only to WeaponProjectile; EnemyProjectile uses EwpProjectile and
        /// EnergyBall uses PwpProjectile.
        /// </summary>
        static GameObject Projectile<T>(string name) where T : WeaponProjectile
        {
            GameObject go = Go(name);
            go.Add<SphereCollider>().isTrigger = true;
            go.Add<T>();
            return go;
        }

        static void Environment()
        {
            // SceneAssets gets a one-element material array and a one-element texture array, built
            // with new Material() and new Texture().
            SceneAssets assets = Go("Environment").Add<SceneAssets>();
            assets.m_Materials = new[] { new Material() };
            assets.m_Textures = new[] { new Texture() };
            Go("Ground").Add<MeshRenderer>();
            LoadBgMusic music = Go("Music").Add<LoadBgMusic>();
            music.m_BackgroundAudio = Sound("stage-theme");
        }

        /// <summary>A stage scene: GameScene in a mode, its systems, the camera and the stage UI.</summary>
        internal static GameScene Stage(GameMode mode, string name)
        {
            // All stage systems sit on the one Stage object, so any of them can reach GameScene
            // and the others with GetComponent on it.
            GameObject systems = Go("Stage");
            GameScene scene = systems.Add<GameScene>();
            scene.Mode = mode;
            scene.m_SceneName = name;
            scene.mainAudio = systems.Add<AudioSource>();
            systems.Add<ItemManager>();
            systems.Add<InputManager>();
            systems.Add<StatusManagerSystem>();
            RewardSystem reward = systems.Add<RewardSystem>();
            reward.m_ItemSound = Go("ItemSound", systems).Add<AudioSource>();
            // These loads need RegisterStage to have registered the Blood, EHBar and Arrow paths
            // before the scene is built.
            systems.Add<BloodDropSystem>().m_Blood = (GameObject)Resources.Load("Prefabs/Effects/Blood");
            scene.m_EHBar = (GameObject)Resources.Load("Prefabs/UI/EHBar");
            scene.m_ENavigator = (GameObject)Resources.Load("Prefabs/UI/Arrow");

            GameObject camera = Go("Main Camera");
            // The MainCamera tag is what Unity's Camera.main looks up; the camera starts 20 units
            // up on y.
            camera.tag = "MainCamera";
            camera.Add<Camera>();
            camera.Add<Cam>();
            camera.transform.position = new Vector3(0, 20, 0);

            GameObject ui = Go("UI Root");
            scene.m_PlayerHpBar = Go("HP", ui).Add<Bar>();
            scene.m_PlayerHpBar.m_Progress = scene.m_PlayerHpBar.gameObject.Add<UIProgressBar>();
            scene.m_PlayerMpBar = Go("MP", ui).Add<Bar>();
            scene.m_PlayerMpBar.m_Progress = scene.m_PlayerMpBar.gameObject.Add<UIProgressBar>();
            Go("Avatar", ui).Add<UISprite>().gameObject.Add<AvatarLoader>();
            ChaosSystem chaos = Go("Chaos", ui).Add<ChaosSystem>();
            chaos.m_Gauge = Bar(chaos.gameObject, "Gauge", 0);
            scene.m_BarAnchor = Go("BarAnchor", ui);
            DamageLabelSystem labels = Go("Labels", ui).Add<DamageLabelSystem>();
            // The label container is the system's own transform.
            labels.m_Container = labels.transform;
            labels.m_LabelPrefab = (GameObject)Resources.Load("Prefabs/UI/DamLabel");

            PlayerSkillController skills = Go("Skills", ui).Add<PlayerSkillController>();
            // Five buttons, skill-1 to skill-5, carry m_Index 0 to 4 in the same order as
            // m_SkillButtons.
            skills.m_SkillButtons = new SkillButton[5];
            for (int i = 0; i < 5; i++)
            {
                SkillButton button = Clickable<SkillButton>(skills.gameObject, "skill-" + (i + 1));
                button.m_Index = i;
                button.m_Sprite = button.gameObject.Add<UISprite>();
                button.m_Tween = button.gameObject.Add<TweenScale>();
                Sprite(button.gameObject, "Disable");
                skills.m_SkillButtons[i] = button;
            }

            Clickable<PauseButton>(ui, "btn-pause");
            scene.m_PausePanel = Go("PausePanel", ui, false);
            foreach (string f in new[] { "resume", "exit" })
                Label(Clickable<PausePanelButton>(scene.m_PausePanel, "btn-" + f).gameObject, "Label", f).transform.parent.GetComponent<PausePanelButton>().m_btnName = f;

            scene.m_WinScreen = Go("WinScreen", ui, false);
            // The gold and exp labels sit on the hidden win screen but are handed to RewardSystem.
            reward.m_lbGold = Label(scene.m_WinScreen, "lb-gold");
            reward.m_lbExp = Label(scene.m_WinScreen, "lb-exp");
            RewardButtons(scene.m_WinScreen, "retry", "map");
            scene.m_LoseScreen = Go("LoseScreen", ui, false);
            Label(scene.m_LoseScreen, "Label", "You lose");
            // The lose screen adds revive in front of retry and map.
            RewardButtons(scene.m_LoseScreen, "revive", "retry", "map");
            return scene;
        }

        internal static void RewardButtons(GameObject screen, params string[] functions)
        {
            // Each function name becomes both the object name and m_Function, so "revive" gives
            // btn-revive with m_Function "revive".
            foreach (string f in functions) Label(Clickable<RewardButton>(screen, "btn-" + f).gameObject, "Label", f).transform.parent.GetComponent<RewardButton>().m_Function = f;
        }

        static void Tutorial()
        {
            // Finds the UI Root by name, so this must run after Stage has created it; the page and
            // the skill arrow start hidden.
            GameObject ui = GameObject.Find("UI Root");
            TutorialScene tutorial = Go("Tutorial", ui).Add<TutorialScene>();
            tutorial.m_Image = Sprite(tutorial.gameObject, "Page");
            tutorial.m_Label = Label(tutorial.m_Image.gameObject, "Label");
            TutorialButton next = Clickable<TutorialButton>(tutorial.m_Image.gameObject, "btn-next");
            next.gameObject.Add<AudioSource>();
            next.m_BtnSound = Sound("click");
            tutorial.m_Image.gameObject.SetActive(false);
            TutSkillArrow arrow = Go("SkillArrow", ui).Add<TutSkillArrow>();
            arrow.m_Arrow = Sprite(arrow.gameObject, "Arrow", "Layout/arrow").gameObject;
            arrow.m_Arrow.SetActive(false);
        }

        /// <summary>
        /// A hero of a class: body, animations, controller, skills, weapon or orbs, effects, sounds.
        /// An ally's kind (an AllyPlayer) takes the place of Player, without the player's controller.
        /// </summary>
        static GameObject Hero(CharacterClassType charClass, Type ally = null)
        {
            GameObject go = Go(charClass.ToString());
            go.tag = "Player";
            // AddComponent takes ally or Player, and the cast to Player throws if ally is not a
            // Player type.
            Player player = (Player)go.AddComponent(ally ?? typeof(Player));
            player.CharClass = charClass;
            Body(go);
            // Arguments alternate a clip name and a number, such as "run" with 0.8; the class
            // branches below add skill clips the same way.
            Clips(go, "idle", 1, "walk", 1, "run", 0.8, "dash", 0.4, "break", 0.6, "die", 1.2, "post-atk", 0.4,
                "pre-atk-1", 0.2, "attack-1", 0.3, "pre-atk-2", 0.2, "attack-2", 0.3, "pre-atk-3", 0.2, "attack-3", 0.4);
            // Only the player's own hero gets a PlayerController; skills and AIChaos are added
            // either way.
            if (ally == null) go.Add<PlayerController>().m_Player = player;
            go.Add<PlayerSkillSystem>().m_Player = player;
            go.Add<AIChaos>().m_Player = player;
            player.Slide = Particles(go, "Slide");
            player.m_HealEffect = Particles(go, "Heal");
            player.Circle = Go("Circle", go).Add<CircleEffect>();
            player.m_GOAudioFootsteps = Go("Footsteps", go).Add<AudioSource>();
            PlayerSound sound = player.Sound = Go("Sound", go).Add<PlayerSound>();
            // Each public field of PlayerSound is set to Sound of the field's own name, so a field
            // named x gets Sound("x"). SetValue throws if a field's type cannot hold what Sound
            // returns.
            foreach (System.Reflection.FieldInfo f in typeof(PlayerSound).GetFields()) f.SetValue(sound, Sound(f.Name));
            player.m_HeadPos = Go("Head", go).transform;
            player.m_HeadPos.localPosition = new Vector3(0, 2, 0);
            player.m_Skin = Go("Skin", go).Add<SkinnedMeshRenderer>();
            player.m_Skin.gameObject.Add<PlayerAvatarLoader>();
            player.m_Shadow = Go("Shadow", go).transform;

            // Any class other than WITCH takes the warrior branch.
            if (charClass == CharacterClassType.WITCH)
            {
                Clips(go, "pre-fireball-rain", 0.4, "fireball-rain", 2, "pre-frost-nova", 0.3, "frost-nova", 1);
                WitchController witch = go.Add<WitchController>();
                witch.m_Player = player;
                witch.m_HandLeft = Go("HandL", go).transform;
                witch.m_HandLeft.gameObject.Add<AudioSource>();
                witch.m_HandRight = Go("HandR", go).transform;
                witch.m_AudioFire = Sound("fire");
            }
            else
            {
                Clips(go, "pre-whirlwind", 0.3, "whirlwind", 2, "pre-shockwave", 0.4, "shockwave", 1);
                GameObject weapon = Go("Weapon", go);
                weapon.tag = "PlayerSkill";
                BoxCollider blade = weapon.Add<BoxCollider>();
                blade.isTrigger = true;
                // The blade trigger spans y 0 to 2, z 0.25 to 2.75 in front of the hero (center
                // 1.5, half size 1.25), and x -0.75 to 0.75.
                blade.center = new Vector3(0, 1, 1.5f);
                blade.size = new Vector3(1.5f, 2, 2.5f);
                weapon.Add<Weapon>();
                weapon.Add<AudioSource>();
                player.weapon = weapon.transform;
                player.WeaponEffects = new[] { Particles(weapon, "Trail") };
            }
            return go;
        }

        /// <summary>What every fighter has: a body that moves and can be hit, and a voice.</summary>
        internal static void Body(GameObject go)
        {
            // Shared by Hero and Monster; the capsule is centered one unit above the object's
            // origin.
            go.Add<Rigidbody>();
            go.Add<MovementMotor>();
            CapsuleCollider body = go.Add<CapsuleCollider>();
            body.center = new Vector3(0, 1, 0);
            go.Add<AudioSource>();
        }

        static void RegisterMob<T>(string name) where T : Enemy
        {
            // typeof(T) passes the component type, so EnemyImp is built under ENEMY_PREFABS plus
            // "Imp".
            Resources.Register(Constants.ENEMY_PREFABS + name, () => Monster(typeof(T), name).gameObject);
        }

        /// <summary>A monster of a kind, with the parts the scripts use; bosses add their own.</summary>
        internal static Enemy Monster(Type kind, string name)
        {
            GameObject go = Go(name);
            go.tag = "Enemy";
            // kind is an unconstrained Type, so the cast throws if it is not an Enemy type.
            Enemy enemy = (Enemy)go.AddComponent(kind);
            Body(go);
            Clips(go, "idle", 1, "walk", 1, "run", 0.8, "pre-atk", 0.3, "attack", 0.3, "post-atk", 0.3, "break", 0.5, "die", 1, "die-1", 1);
            go.Add<EnemyTrigger>();
            go.Add<EnemyNavigator>().Target = enemy;
            enemy.m_Slash = Particles(go, "Slash");
            enemy.m_Blood = Particles(go, "Blood");
            enemy.m_WeaponEffect = new[] { Particles(go, "Swing") };
            enemy.m_AudioAttack = Sound("attack");
            enemy.m_HeadPos = Go("Head", go).transform;
            enemy.m_HeadPos.localPosition = new Vector3(0, 2, 0);
            enemy.m_Skin = Go("Skin", go).Add<SkinnedMeshRenderer>();
            enemy.m_Shadow = Go("Shadow", go).transform;
            enemy.weapon = Go("Weapon", go).transform;
            enemy.weapon.localPosition = new Vector3(0, 1, 1);
            // Ranged monsters need the EnemyProjectile path registered first, since the loaded
            // object's transform becomes their projectile prefab.
            if (enemy is EnemyRange) ((EnemyRange)enemy).ProjectilePrefab = ((GameObject)Resources.Load("Prefabs/Effects/EnemyProjectile")).transform;
            // Bomb monsters also get explosion particles and an explode sound.
            if (enemy is EnemyBomb)
            {
                ((EnemyBomb)enemy).m_Eff = Particles(go, "Explosion");
                ((EnemyBomb)enemy).m_AudioExplode = Sound("explode");
            }
            return enemy;
        }
    }
}
