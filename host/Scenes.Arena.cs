using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The arena: the Engagement scene (rank and attacks left, the fight and buy buttons, the
    /// find-opponent frame, the reward bands with their countdown, leaderboard and report rows),
    /// the info view of another player, and Game-Arena, a stage against a computer-driven opponent.
    /// </summary>
    public static partial class Scenes
    {
        public static void RegisterArena()
        {
            Engine.RegisterScene("Engagement", Engagement);
            Engine.RegisterScene("Game-Arena", Arena);
            Resources.Register("Prefabs/UI/LeaderBoardRow", LeaderBoardRow);
            Resources.Register("Prefabs/UI/ReportRow", ReportRow);
            Resources.Register("Prefabs/UI/RootInfoView", InfoView);
        }

        /// <summary>A clickable object with its script (named, as two of them are internal to the game) and a label.</summary>
        static GameObject LabelButton(GameObject parent, string name, string script, string text, bool active = true)
        {
            GameObject go = Go(name, parent, active);
            go.Add<BoxCollider>();
            go.AddComponent(typeof(EngagementScene).Assembly.GetType(script));
            Label(go, "Label", text);
            return go;
        }

        static void Engagement()
        {
            EngagementScene scene = Go("Engagement").Add<EngagementScene>();
            GameObject ui = Go("UI Root");
            scene.m_lbRank = Label(ui, "lb-rank");
            scene.m_lbAttackTurn = Label(ui, "lb-attack-turn");
            LabelButton(ui, "btn-buy-attack-turn", "EngagementBuyAttackTurnBtn", "Buy attack");

            // The frame and its script wake on the first fight.
            GameObject frame = Go("Frame", Go("FindOpponent", ui), false);
            EngagementFindOpponentFrame find = frame.Add<EngagementFindOpponentFrame>();
            find.m_OpponentRows = new List<GameObject>();
            for (int i = 1; i <= 3; i++)
            {
                GameObject row = Go("row-" + i, frame);
                foreach (string label in new[] { "lb-level", "lb-Name", "lb-rank", "lb-class" }) Label(row, label);
                LabelButton(row, "btn-select", "EngagementSelectOpponentBtn", "Select");
                find.m_OpponentRows.Add(row);
            }
            LabelButton(frame, "btn-close", "EngagementCloseBtn", "Close");
            LabelButton(ui, "btn-fight", "EngagementFightBtn", "Fight").GetComponent<EngagementFightBtn>().m_FindOpponentFrame = frame;

            // The band labels (1st ... 151To200) and the countdown, named after their fields.
            EngagementReward reward = Go("Reward", ui).Add<EngagementReward>();
            foreach (FieldInfo f in typeof(EngagementReward).GetFields()) f.SetValue(reward, Label(reward.gameObject, f.Name.Substring(4)));

            scene.m_LeaderBoardParent = Go("LeaderBoard", ui);
            scene.m_LeaderBoardParent.Add<UIGrid>();
            scene.m_LeaderBoardItem = (GameObject)Resources.Load("Prefabs/UI/LeaderBoardRow");
            scene.m_ReportParent = Go("Reports", ui);
            scene.m_ReportParent.Add<UIGrid>();
            scene.m_ReportItem = (GameObject)Resources.Load("Prefabs/UI/ReportRow");
        }

        static GameObject LeaderBoardRow()
        {
            GameObject go = Go("LeaderBoardRow");
            go.Add<EngagementLeaderBroadItem>();
            foreach (string label in new[] { "lb-rank", "lb-level", "lb-name" }) Label(go, label);
            Sprite(go, "icon-class");
            LabelButton(go, "btn-check-info", "EngagementCheckInfoButton", "Info");
            return go;
        }

        /// <summary>A report: its click shows the opponent; the revenge button shows after a lost defence.</summary>
        static GameObject ReportRow()
        {
            GameObject go = Clickable<EngagementArenaReportItem>(null, "ReportRow").gameObject;
            Label(go, "lb");
            LabelButton(go, "lb-btn-revenge", "EngagementRevengeBtn", "Revenge", false);
            return go;
        }

        static GameObject InfoView()
        {
            PlayerCheckInfoRoot root = Go("RootInfoView").Add<PlayerCheckInfoRoot>();
            GameObject view = root.m_View = Go("View", root.gameObject, false);
            root.m_lbName = Label(view, "lb-name");
            root.m_lbLevel = Label(view, "lb-level");
            root.m_lbClass = Label(view, "lb-class");
            root.m_ClassIcon = Sprite(view, "icon-class");
            root.m_lbItems = Label(view, "lb-items");
            LabelButton(view, "btn-close", "EngagementCloseBtn", "Close");
            return root.gameObject;
        }

        /// <summary>A stage in Arena mode: no pause, retry or revive (a fight is reported once); the
        /// win and lose screens show the rank and the honor earned.</summary>
        static void Arena()
        {
            GameScene scene = Stage(GameMode.Arena, "Game-Arena");
            Object.DestroyImmediate(GameObject.Find("UI Root/btn-pause"));
            foreach (GameObject screen in new[] { scene.m_WinScreen, scene.m_LoseScreen })
            {
                foreach (string button in new[] { "btn-retry", "btn-revive" })
                    if (screen.transform.FindChild(button) != null) Object.DestroyImmediate(screen.transform.FindChild(button).gameObject);
                Label(screen, "lb-rank");
                Label(screen, "lb-honor");
            }
        }
    }
}
