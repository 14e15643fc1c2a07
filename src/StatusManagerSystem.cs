using System.Collections;
using UnityEngine;

/// <summary>
/// Timed status effects: poison ticks, slow and stun.
/// </summary>
public class StatusManagerSystem : MonoSingleton<StatusManagerSystem>
{
    /// <summary>
    /// Poison hurts the hero by percent of its max HP once a second, times times.
    /// </summary>
    public void InfectPoison(Player player, int times, float percent)
    {
        StartCoroutine(Poison(player, times, percent));
    }

    IEnumerator Poison(Player player, int times, float percent)
    {
        player.Status |= StatusEffect.Poison;
        for (int i = 0; i < times && player.CState != CharState.Dead; i++)
        {
            yield return new WaitForSeconds(1f);
            player.ApplyDamage(Mathf.Max(1, (int)(player.MaxHP * percent)));
        }
        player.Status &= ~StatusEffect.Poison;
    }

    /// <summary>
    /// Moves the target at factor of its speed for duration seconds.
    /// </summary>
    public IEnumerator Slow(Character target, float factor, float duration)
    {
        target.Status |= StatusEffect.Slow;
        target.SpeedFactor = factor;
        yield return new WaitForSeconds(duration);
        target.SpeedFactor = 1f;
        target.Status &= ~StatusEffect.Slow;
    }

    /// <summary>
    /// The target can neither move nor attack for duration seconds.
    /// </summary>
    public IEnumerator Stun(Character target, float duration)
    {
        target.Status |= StatusEffect.Stun;
        target.EnableController = false;
        target.EnableAttack = false;
        target.Move(target.CurrentDirection, 0);
        yield return new WaitForSeconds(duration);
        target.EnableController = true;
        target.EnableAttack = true;
        target.Status &= ~StatusEffect.Stun;
    }
}
