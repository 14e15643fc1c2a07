using UnityEngine;

/// <summary>
/// What the hero earns on a story stage (picked gold, gems and chests, and the EXP waiting in
/// Account.tmpEXP), the finish that reports it and shows the reward screen, and reviving for gems.
/// An arena fight's finish, won or lost, is reported instead.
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
    /// reward), gems, chest items and the quest kills; then the EXP is saved and the reward screen
    /// shows.
    /// </summary>
    public void Finish()
    {
        GameScene scene = MonoSingleton<GameScene>.Instance;
        if (scene.Mode == GameMode.Arena)
        {
            FinishArena(scene);
            return;
        }
        // A co-op stage reports its boss stage, with the damage each player dealt, and gets the
        // stage reached and the character's boss points back.
        bool coop = scene.Mode == GameMode.Coop;
        int gold = m_Gold + (coop ? ModelBossStage.BossStage.Gold : ModelScene.Scene.RewardGold);
        int exp = (int)Account.Instance.tmpEXP;
        // The kills not yet reported go with the finish; the answer gives each quest's new total.
        JSONObject quests = JSONObject.arr;
        foreach (Quest quest in ModelQuest.Quests)
        {
            if (quest.tempProgress > 0)
            {
                JSONObject js = new JSONObject();
                js.AddField("quest_id", quest.ID);
                js.AddField("progress", quest.tempProgress);
                quests.Add(js);
            }
        }
        MonoSingleton<ServerHelper>.Instance.Post(coop ? "coop/finish" : "scene/finish", (JSONObject requestJSON, string error) =>
        {
            if (ServerHelper.Failed(requestJSON, error, Finish))
            {
                return;
            }
            Account.Instance.Gold = (int)requestJSON["gold"].f;
            Account.Instance.Gem = (int)requestJSON["gem"].f;
            Account.Instance.SaveEXP();
            foreach (JSONObject quest in quests.list)
            {
                MonoSingleton<QuestSystem>.Instance.UpdateQuestProgress(quest["quest_id"].str, (int)quest["quest_progress"].f);
            }
            CharacterStruct character = Account.Instance.CurrentCharacter;
            foreach (JSONObject item in requestJSON["items"].list)
            {
                character.Items.AddCharacterItem(item);
            }
            character.CharacterSceneModes = requestJSON["character_scene_modes"];
            if (coop)
            {
                ModelBossStage.MaxBossStage = requestJSON["max_boss_stage"].str;
                character.BP = (int)requestJSON["bp"].f;
            }
            character.Character.ReloadCurrentPlayerData();
            m_lbGold.text = "+" + gold;
            m_lbExp.text = "+" + exp;
            scene.m_WinScreen.SetActive(true);
        }, quests, "character_id", Account.Instance.CurrentCharacter.CharacterID, "scene", coop ? ModelBossStage.BossStage.ID : scene.m_SceneName,
           "exp", exp, "gold", gold, "gem", m_Gem, "chest", m_Chest, "damage", coop ? MonoSingleton<CoopManager>.Instance.GetDamageDealed() : null);
    }

    /// <summary>
    /// Reports the fight against ModelOpponent: the server moves the ranks, gives honor and spends
    /// an attack; then the win or lose screen shows the rank and the honor earned.
    /// </summary>
    void FinishArena(GameScene scene)
    {
        bool won = scene.State == GameState.Win;
        MonoSingleton<ServerHelper>.Instance.Post("arena/finish", (JSONObject requestJSON, string error) =>
        {
            if (ServerHelper.Failed(requestJSON, error, () => FinishArena(scene)))
            {
                return;
            }
            CharacterStruct character = Account.Instance.CurrentCharacter;
            character.Rank = (int)requestJSON["rank"].f;
            character.ArenaGameAvailable = (int)requestJSON["rank_game_available"].f;
            character.ArenaGamePlayed = (int)requestJSON["rank_game_played"].f;
            Account.Instance.Honor = (int)requestJSON["honor"].f;
            Transform screen = (won ? scene.m_WinScreen : scene.m_LoseScreen).transform;
            screen.FindChild("lb-rank").GetComponent<UILabel>().text = string.Format(Localization.Get("Engagement Rank"), character.Rank);
            screen.FindChild("lb-honor").GetComponent<UILabel>().text = "+" + requestJSON["honor_gained"].f + " " + Localization.Get("honor");
            screen.gameObject.SetActive(true);
        }, null, "character_id", Account.Instance.CurrentCharacter.CharacterID, "opponent_id", ModelOpponent.Instance.Opponent.CharacterID, "win", won);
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
            if (ServerHelper.Failed(requestJSON, error, Revive))
            {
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
            // On the escort stage the carriage comes back too, at full HP.
            if (MonoSingleton<GameScene>.Instance.m_Carriage != null)
            {
                MonoSingleton<GameScene>.Instance.m_Carriage.Revive();
                MonoSingleton<CarriageHealthBar>.Instance.Adjust(1);
            }
            MonoSingleton<GameScene>.Instance.State = GameState.Running;
        }, null, "gem", ReviveGem);
    }
}
