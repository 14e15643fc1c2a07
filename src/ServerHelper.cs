using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Every request to the game server: a POST to Constants.SERVER_URL plus the request's path, with
/// the account's token. Requests go one at a time, each waiting its turn on m_IsRequesting; the
/// callback gets the parsed JSON, or the WWW error. A quest list sent along gets each quest's
/// "quest_progress" from the answer's "quest_progress" list.
/// </summary>
public class ServerHelper : MonoSingleton<ServerHelper>
{
    /// <summary>
    /// Send sets this when it takes its turn and clears it when its WWW finishes, whether or not
    /// the download failed.
    /// </summary>
    public bool m_IsRequesting;

    /// <summary>
    /// Setting it after a failure releases the request lock, so the next request can go.
    /// </summary>
    public bool ForceStopRequesting
    {
        // Reads true when no request holds the lock; assigning false leaves the flag as it is.
        get { return !m_IsRequesting; }
        set
        {
            if (value)
            {
                m_IsRequesting = false;
            }
        }
    }

    void Awake()
    {
        // Keeps this object, and with it the Send coroutines running on it, alive across scene
        // loads, so a request begun before a load still reaches its callback.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Alerts a failed request, as every caller does: a connection failure offers the retry, a
    /// refusal shows the server's error and releases the request lock. True when it failed.
    /// </summary>
    public static bool Failed(JSONObject requestJSON, string error, Action retry)
    {
        // Checked first because a WWW error arrives with a null requestJSON, which the status
        // check below would index.
        if (error != null)
        {
            // The retry action only goes along with the alert; nothing is sent again here.
            Messenger.Broadcast<string, Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("Connection to server failed"), retry);
            return true;
        }
        // Any status other than exactly "success" counts as a refusal, and no retry is offered for
        // it.
        if (requestJSON["status"].str != "success")
        {
            MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
            Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJSON["errors"].str);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends fields given as name, value pairs; a JSONObject value is sent as its JSON text.
    /// </summary>
    public void Post(string path, Action<JSONObject, string> callback, JSONObject quests, params object[] fields)
    {
        StartCoroutine(Send(path, callback, quests, fields));
    }

    IEnumerator Send(string path, Action<JSONObject, string> callback, JSONObject quests, object[] fields)
    {
        // Several Sends can be waiting here at once; whichever runs first after the flag clears
        // takes the turn.
        while (m_IsRequesting)
        {
            yield return null;
        }
        m_IsRequesting = true;

        WWWForm form = new WWWForm();
        // A null token, as before login, is sent as an empty value, so the token field is always
        // present.
        form.AddField("token", Account.Instance.AuthenticationToken ?? string.Empty);
        // Entries are read two at a time as name and value, and an odd last entry is dropped; for
        // example ("character_id", 7, "win", true) sends character_id=7 and win=True. Each name is
        // cast to string, so a name of another type throws.
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            // A null value, such as the damage field of a story-stage finish, is sent as an empty
            // string; any other value goes through ToString.
            form.AddField((string)fields[i], fields[i + 1] == null ? string.Empty : fields[i + 1].ToString());
        }
        if (quests != null)
        {
            // The whole quest list travels as one field holding its JSON text.
            form.AddField("quests", quests.ToString());
        }
        WWW www = new WWW(Constants.SERVER_URL + "/" + path, form);
        // Suspends until the download finishes or fails.
        yield return www;

        // Cleared before the callback runs, so a Post made from inside the callback is not held up
        // by this request.
        m_IsRequesting = false;
        if (www.error != null)
        {
            callback(null, www.error);
            yield break;
        }
        JSONObject response = new JSONObject(www.text);
        // Entries in the answer are matched to the sent entries by quest_id and written onto those
        // same objects, so the caller, still holding its list, reads the server's totals from it.
        // For example, a sent {quest_id "q1", progress 2} answered with {quest_id "q1", progress
        // 5} gets quest_progress 5. A sent quest with no matching entry gets no quest_progress
        // field.
        if (quests != null && response.HasField("quest_progress"))
        {
            foreach (JSONObject progress in response["quest_progress"].list)
            {
                foreach (JSONObject quest in quests.list)
                {
                    if (quest["quest_id"].str == progress["quest_id"].str)
                    {
                        quest.SetField("quest_progress", progress["progress"].f);
                    }
                }
            }
        }
        callback(response, null);
    }

    public void Login(string email, string token, Action<JSONObject, string> callback) { Post("login", callback, null, "email", email, "login_token", token); }
    public void RegisterGuest(Action<JSONObject, string> callback) { Post("register_guest", callback, null); }
    public void CreateNewCharacter(string name, string classID, Action<JSONObject, string> callback) { Post("character/create", callback, null, "name", name, "class_id", classID); }
    public void DeleteCharacter(string characterID, string password, Action<JSONObject, string> callback) { Post("character/delete", callback, null, "character_id", characterID, "password", password); }
    public void GetOtherPlayerInfo(string characterID, Action<JSONObject, string> callback) { Post("character/info", callback, null, "character_id", characterID); }
    public void GetNoticeNotication(Action<JSONObject, string> callback) { Post("notice/notification", callback, null); }
    public void GetAllNotice(Action<JSONObject, string> callback) { Post("notice/all", callback, null); }
    public void GetChatLog(Action<JSONObject, string> callback) { Post("chat/log", callback, null); }
    /// <summary>
    /// Only the wrappers that take a quests list (gift code, login gift, quest claim, attack turn
    /// purchase) get the quest_progress merge; the others pass null.
    /// </summary>
    public void InputGiftCode(string characterID, string code, JSONObject quests, Action<JSONObject, string> callback) { Post("giftcode", callback, quests, "character_id", characterID, "code", code); }
    public void LoginGoogle(string googleID, Action<JSONObject, string> callback) { Post("google/login", callback, null, "google_id", googleID); }
    public void ChooseDataIfConflict(string useData, string googleID, string oldUserID, Action<JSONObject, string> callback) { Post("google/choose", callback, null, "use_data", useData, "google_id", googleID, "old_user_id", oldUserID); }
    public void MapNotification(string characterID, Action<JSONObject, string> callback) { Post("map/notification", callback, null, "character_id", characterID); }
    public void RateReward(Action<JSONObject, string> callback) { Post("rate", callback, null); }
    public void ReceiveLoginGift(string characterID, JSONObject quests, Action<JSONObject, string> callback) { Post("login_gift", callback, quests, "character_id", characterID); }
    public void ClaimQuest(string questID, string characterID, JSONObject quests, Action<JSONObject, string> callback) { Post("quest/claim", callback, quests, "quest_id", questID, "character_id", characterID); }
    public void ClaimDailyQuest(string questID, string characterID, Action<JSONObject, string> callback) { Post("quest/claim_daily", callback, null, "quest_id", questID, "character_id", characterID); }
    public void FindOpponent(string characterID, Action<JSONObject, string> callback) { Post("arena/find_opponent", callback, null, "character_id", characterID); }
    public void BuyAttackTurn(string characterID, JSONObject quests, Action<JSONObject, string> callback) { Post("arena/buy_attack_turn", callback, quests, "character_id", characterID); }
    public void GetArenaLeaderbroadReward(Action<JSONObject, string> callback) { Post("arena/leaderboard_reward", callback, null); }
    public void SendFriendRequest(string characterID, string friendName, Action<JSONObject, string> callback) { Post("friend/request", callback, null, "character_id", characterID, "friend_name", friendName); }
}
