using System.Collections;
using UnityEngine;

/// <summary>
/// The local hero's chaos gauge: kills and chaos stones fill it, and a full gauge turns on chaos
/// mode (ModelChaos's speed and damage multipliers for its duration).
/// </summary>
public class ChaosSystem : MonoSingleton<ChaosSystem>
{
    public static int MAX_CHAOS_POINT = 100;
    public UIProgressBar m_Gauge;
    int m_Points;
    bool m_Active;

    public void AbsorbChaosPower(int points)
    {
        if (m_Active || !MonoSingleton<GameScene>.isInstanced)
        {
            return;
        }
        m_Points = Fill(m_Points, points, m_Gauge);
        if (m_Points >= MAX_CHAOS_POINT)
        {
            m_Active = true;
            StartCoroutine(ChaosMode(MonoSingleton<GameScene>.Instance.getPlayer, this));
        }
    }

    /// <summary>
    /// Leaves chaos mode and empties the gauge.
    /// </summary>
    public void Exit()
    {
        StopAllCoroutines();
        if (m_Active && MonoSingleton<GameScene>.isInstanced)
        {
            EndChaos(MonoSingleton<GameScene>.Instance.getPlayer);
        }
        m_Active = false;
        m_Points = Fill(0, 0, m_Gauge);
    }

    public static int Fill(int points, int added, UIProgressBar gauge)
    {
        points = Mathf.Min(MAX_CHAOS_POINT, points + added);
        if (gauge != null)
        {
            gauge.value = (float)points / MAX_CHAOS_POINT;
        }
        return points;
    }

    /// <summary>
    /// Chaos mode lasts ModelChaos.Duration, then the owner's Exit ends it; with no duration
    /// configured it has no effect.
    /// </summary>
    public static IEnumerator ChaosMode(Player player, MonoBehaviour owner)
    {
        if (ModelChaos.Duration > 0)
        {
            player.SpeedFactor = ModelChaos.SpeedMovementMult;
            player.AttackSpeed *= ModelChaos.SpeedAttackMult;
            player.m_AtkFactor *= ModelChaos.DamageMult;
            yield return new WaitForSeconds(ModelChaos.Duration);
        }
        owner.SendMessage("Exit");
    }

    public static void EndChaos(Player player)
    {
        if (ModelChaos.Duration > 0)
        {
            player.SpeedFactor = 1f;
            player.ApplyAtkSpeed();
            player.m_AtkFactor /= ModelChaos.DamageMult;
        }
    }
}
