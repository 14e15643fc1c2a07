using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The scenes, built in code with the game's own components. This part: the first scene (config
    /// loading and login), the alert pop-up that lives across scenes, and the Loading scene.
    /// </summary>
    public static partial class Scenes
    {
        static readonly string[] Names = { "Login", "Loading", "MainMenu", "CreateCharacter", "Intro", "Map", "Personal", "Payment", "Engagement", "Notice",
            "BossCave", "RaidBoss", "Game-Coop", "Game-Arena", "Environment", "Game-Tutorial", "Game-Forest", "Game-Dote", "Game-Buca", "Game-Cerberus", "Game-Escort" };

        /// <summary>Login first: it is scene 0. Every other scene starts empty until its part fills it.</summary>
        public static void RegisterStart()
        {
            foreach (string name in Names) Engine.RegisterScene(name, () => { });
            Engine.RegisterScene("Login", Login);
            Engine.RegisterScene("Loading", Loading);
        }

        static void Login()
        {
            GameObject main = Go("Main");
            main.Add<ConfigLoader>();
            main.Add<LoginLogic>();

            LoadingHUD hud = Go("UI Root").Add<LoadingHUD>();
            hud.m_Panel = Go("HUD", hud.gameObject, false);
            hud.m_Label = Label(hud.m_Panel, "Label");

            if (Object.FindObjectOfType<AlertView>() == null) Alert();
        }

        /// <summary>The pop-up: message, ok, yes/no, and the background whose click is "outside".</summary>
        static void Alert()
        {
            GameObject root = Go("Alert Root");
            Object.DontDestroyOnLoad(root);
            GameObject alert = Go("Alert", root);
            AlertView view = alert.Add<AlertView>();
            alert.Add<TweenScale>().duration = 0.2f;
            Button(alert, "bg", view, "OnClickOut");
            alert.transform.FindChild("bg").gameObject.Add<UISprite>().spriteName = "Layout/bg-alert";
            Label(alert, "Label");
            Clickable<AlertButton>(alert, "btn-ok").m_buttonName = "ok";
            Clickable<AlertButton>(alert, "btn-yesno-1").m_buttonName = "confirm";
            Clickable<AlertButton>(alert, "btn-yesno-2").m_buttonName = "cancel";
            foreach (Transform child in alert.transform) child.gameObject.SetActive(false);
        }

        static void Loading()
        {
            LoadingScene loading = Go("Loading").Add<LoadingScene>();
            loading.m_lbTip = Label(loading.gameObject, "Tip");
            loading.m_ProgressBar = Bar(loading.gameObject, "ProgressBar", 0);
        }
    }
}
