using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The co-op boss cave: the BossCave scene, the RaidBoss scene that leads to Game-Coop, the
    /// co-op stage (GameScene in Coop mode with CoopManager, and the reward screen's next and add
    /// friend buttons), the allies of both classes, their avatar bars and name tags.
    /// </summary>
    public static partial class Scenes
    {
        public static void RegisterCoop()
        {
            Engine.RegisterScene("BossCave", () =>
            {
                BossCaveScene cave = Go("BossCave").Add<BossCaveScene>();
                Label(Button(Go("UI Root"), "btn-fight", cave, "Fight").gameObject, "Label", "Fight");
            });
            Engine.RegisterScene("RaidBoss", () => Go("RaidBoss").Add<RaidBossScene>());
            Engine.RegisterScene("Game-Coop", Coop);
            Resources.Register(Constants.CHARACTER_PREFAS + "WARRIOR_Ally", () => Ally(CharacterClassType.WARRIOR));
            Resources.Register(Constants.CHARACTER_PREFAS + "WITCH_Ally", () => Ally(CharacterClassType.WITCH));
            Resources.Register("Prefabs/UI/AllyAvatar", () =>
            {
                AllyHpBar bar = Go("AllyAvatar").Add<AllyHpBar>();
                bar.m_Progress = bar.gameObject.Add<UIProgressBar>();
                bar.m_Progress.value = 1;
                bar.m_Avatar = Sprite(bar.gameObject, "Avatar");
                bar.gameObject.Add<TweenPosition>();
                return bar.gameObject;
            });
            Resources.Register("Prefabs/UI/AllyNameTag", () => { GameObject go = Go("AllyNameTag"); go.Add<UILabel>(); go.Add<AllyNameTag>(); return go; });
        }

        /// <summary>A stage in Coop mode; its win screen offers the next stage and a friend request to each ally.</summary>
        static void Coop()
        {
            GameScene scene = Stage(GameMode.Coop, "Game-Coop");
            CoopManager coop = scene.gameObject.Add<CoopManager>();
            coop.m_CharAnchor = Go("CharAnchor", GameObject.Find("UI Root"));
            RewardButtons(scene.m_WinScreen, "next");
            for (int i = 0; i < ModelAlly.Instance.Allies.Count; i++)
            {
                RewardButton add = Clickable<RewardButton>(scene.m_WinScreen, "btn-addfriend-" + i);
                add.m_Function = "addfriend";
                add.m_FriendIndex = i;
                Label(add.gameObject, "Label", "Add friend " + ModelAlly.Instance.Allies[i].Name);
            }
        }

        /// <summary>An ally hero: the hero of its class with AllyPlayer (AllyWitch) and the computer's controller.</summary>
        static GameObject Ally(CharacterClassType charClass)
        {
            bool witch = charClass == CharacterClassType.WITCH;
            GameObject go = Hero(charClass, witch ? typeof(AllyWitch) : typeof(AllyPlayer));
            go.name = charClass + "_Ally";
            AIController ai = go.Add<AIController>();
            ai.m_AI = go.GetComponent<Player>();
            ai.m_Skills = go.GetComponent<PlayerSkillSystem>();
            if (witch) ((AllyWitch)ai.m_AI).m_Witch = go.GetComponent<WitchController>();
            return go;
        }
    }
}
