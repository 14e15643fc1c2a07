using System;
using System.Collections;
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Logs in once ConfigLoader has filled the models: with the email and token stored by an earlier
/// login, else as a new guest. Then the Loading scene leads to MainMenu, or to CreateCharacter when
/// the account has no character yet.
/// </summary>
public class LoginLogic : MonoBehaviour
{
    void Start()
    {
        PlayGamesPlatform.Activate();
        StopAllCoroutines();
        StartCoroutine(Login());
    }

    IEnumerator Login()
    {
        // One frame first, so ConfigLoader has claimed the request queue before the login joins it.
        yield return null;
        while (ModelBossStage.AllBossStageConfig == null)
        {
            yield return null;
        }
        string email = PlayerPrefsX.GetString("email");
        string token = PlayerPrefsX.GetString("token");
        if (email != string.Empty && token != string.Empty)
        {
            MonoSingleton<ServerHelper>.Instance.Login(email, token, OnLogin);
        }
        else
        {
            MonoSingleton<ServerHelper>.Instance.RegisterGuest(OnLogin);
        }
    }

    void OnLogin(JSONObject requestJSON, string error)
    {
        if (error != null)
        {
            Messenger.Broadcast<string, Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("Connection to server failed"), () => { Start(); });
            return;
        }
        if (requestJSON["status"].str != "success")
        {
            // The stored login is no longer valid: forget it and come back as a guest.
            MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
            PlayerPrefsX.DeleteKey("email");
            PlayerPrefsX.DeleteKey("token");
            Messenger.Broadcast<string, Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, requestJSON["errors"].str, () => { Start(); });
            return;
        }

        JSONObject user = requestJSON["user"];
        Account account = Account.Instance;
        account.ID = user["id"].str;
        account.email = user["email"].str;
        account.AuthenticationToken = user["token"].str;
        account.isGuest = user["is_guest"].b;
        account.Gold = (int)user["gold"].f;
        account.Gem = (int)user["gem"].f;
        account.Honor = (int)user["honor"].f;
        account.canReceiveLoginGift = user["can_receive_login_gift"].b;
        account.loginGiftDay = (int)user["login_gift_day"].f;
        account.rated = user["rated"].b;
        PlayerPrefsX.SetString("email", account.email);
        PlayerPrefsX.SetString("token", account.AuthenticationToken);

        // The clock offset must be known before the character list works out stamina.
        Account.TimeDiff = (DateTime.Parse(requestJSON["server_time"].str, null, System.Globalization.DateTimeStyles.RoundtripKind) - DateTime.UtcNow).TotalSeconds;
        account.PopulateCharacterList(requestJSON["characters"]);
        account.CurrentCharacterIndex = 0;

        bool hasCharacter = account.AllCharactersInfo.Count > 0;
        Global.nextScene = hasCharacter ? "MainMenu" : "CreateCharacter";
        // Character creation needs no data from the server, so its loading screen can go at once.
        Global.DestroyLoadingImmediate = !hasCharacter;
        Application.LoadLevelAsync("Loading");
    }
}
