using System;
using UnityEngine;

/// <summary>
/// The boss cave: asks the server for the highest boss stage the current character reached and its
/// party of allies, loads that stage (the first one before any) into ModelBossStage and the allies
/// into ModelAlly, then lets Loading go. Fight leads to the RaidBoss scene.
/// </summary>
public class BossCaveScene : MonoBehaviour
{
    void Awake()
    {
        MonoSingleton<ServerHelper>.Instance.Post("boss_cave", (JSONObject requestJSON, string error) =>
        {
            if (ServerHelper.Failed(requestJSON, error, Awake))
            {
                return;
            }
            ModelBossStage.MaxBossStage = requestJSON.HasField("max_boss_stage") ? requestJSON["max_boss_stage"].str : null;
            if (ModelBossStage.GetMaxStageOrder() > 0)
                ModelBossStage.ReloadBossStageData(ModelBossStage.GetMaxStageOrder());
            else
                ModelBossStage.ReloadFirstBossStageData();

            // PopulateAllies only fills allies already listed, matched by id.
            ModelAlly.Instance.Allies.Clear();
            foreach (JSONObject allyJSON in requestJSON["allies"].list)
            {
                CharacterStruct ally = new CharacterStruct();
                ally.CharacterID = allyJSON["id"].str;
                ally.ClassType = (CharacterClassType)Enum.Parse(typeof(CharacterClassType), allyJSON["class_type"]["en"].str.ToUpperInvariant());
                ModelAlly.Instance.Allies.Add(ally);
            }
            ModelAlly.Instance.PopulateAllies(requestJSON["allies"]);
            ModelAlly.Instance.BoostHealth = (int)requestJSON["boost_health"].f;
            ModelAlly.Instance.BoostAttack = (int)requestJSON["boost_attack"].f;
            Global.DestroyLoadingImmediate = true;
        }, null, "character_id", Account.Instance.CurrentCharacter.CharacterID);
    }

    public void Fight()
    {
        Application.LoadLevel("RaidBoss");
    }
}
