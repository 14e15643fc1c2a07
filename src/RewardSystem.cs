using UnityEngine;

/// <summary>
/// What the hero earns on a story stage (picked gold, gems and chests, and the EXP waiting in
/// Account.tmpEXP), the finish that reports it and shows the reward screen, and reviving for gems.
/// </summary>
public class RewardSystem : MonoSingleton<RewardSystem>
{
    public AudioSource m_ItemSound;
    public int ReviveGem = 5;
    public UILabel m_lbGold;
    public UILabel m_lbExp;

    int m_Gold, m_Gem, m_Chest;

    public void PickGold()
    {
        m_Gold += ModelItemInGame.ItemIndicator["Gold"];
    }

    public void PickGem(int amount)
    {
        m_Gem += amount;
    }

    public void PickChest(int amount)
    {
        m_Chest += amount;
    }

    /// <summary>
    /// Reports the stage to the server, which keeps the EXP, the gold (picked plus the stage
    /// reward), gems and chest items; then the EXP is saved and the reward screen shows.
    /// </summary>
    public void Finish()
    {
        GameScene scene = MonoSingleton<GameScene>.Instance;
        int gold = m_Gold + ModelScene.Scene.RewardGold;
        int exp = (int)Account.Instance.tmpEXP;
        MonoSingleton<ServerHelper>.Instance.Post("scene/finish", (JSONObject requestJSON, string error) =>
        {
            if (error != null)
            {
                Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("Connection to server failed"), Finish);
                return;
            }
            if (requestJSON["status"].str != "success")
            {
                MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
                Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJSON["errors"].str);
                return;
            }
            Account.Instance.Gold = (int)requestJSON["gold"].f;
            Account.Instance.Gem = (int)requestJSON["gem"].f;
            Account.Instance.SaveEXP();
            CharacterStruct character = Account.Instance.CurrentCharacter;
            foreach (JSONObject item in requestJSON["items"].list)
            {
                character.Items.AddCharacterItem(item);
            }
            character.CharacterSceneModes = requestJSON["character_scene_modes"];
            character.Character.ReloadCurrentPlayerData();
            m_lbGold.text = "+" + gold;
            m_lbExp.text = "+" + exp;
            scene.m_WinScreen.SetActive(true);
        }, null, "character_id", Account.Instance.CurrentCharacter.CharacterID, "scene", scene.m_SceneName,
           "exp", exp, "gold", gold, "gem", m_Gem, "chest", m_Chest);
    }

    /// <summary>
    /// Brings the fallen hero back with full HP and MP for ReviveGem gems; without enough gems,
    /// asks to go to the payment screen.
    /// </summary>
    public void Revive()
    {
        if (Account.Instance.Gem < ReviveGem)
        {
            Constants.NOT_ENOUGH_MONEY_TO_PAYMENT();
            return;
        }
        MonoSingleton<ServerHelper>.Instance.Post("revive", (JSONObject requestJSON, string error) =>
        {
            if (error != null)
            {
                Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("Connection to server failed"), Revive);
                return;
            }
            if (requestJSON["status"].str != "success")
            {
                MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
                Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJSON["errors"].str);
                return;
            }
            Account.Instance.Gem = (int)requestJSON["gem"].f;
            Messenger.Broadcast(Constants.NOTIFICATION_REFRESH_MONEY_STAT);
            Player player = MonoSingleton<GameScene>.Instance.getPlayer;
            player.CurrentHP = player.MaxHP;
            player.ReduceMP(-player.MaxMP);
            player.UpdateHpBar();
            player.EnableAttack = true;
            player.SetState(CharState.Idle);
            MonoSingleton<GameScene>.Instance.State = GameState.Running;
        }, null, "gem", ReviveGem);
    }
}
