/// <summary>
/// A hero's blow on a target: the hero's damage roll applied to the target. In co-op the damage
/// taken is credited to playerOrder, the hero's index in Global.m_Players (-1: looked up here).
/// </summary>
public static class DamageSystem
{
    public static void PlayerDealDamage(Player player, Character target, int playerOrder = -1, int extraDamage = 0)
    {
        if (target.isInvulnerable)
        {
            return;
        }
        target.ApplyDamage(player.CalculateDamage() + extraDamage);
        if (playerOrder < 0)
        {
            playerOrder = Global.m_Players.IndexOf(player);
        }
        if (playerOrder >= 0 && MonoSingleton<CoopManager>.isInstanced)
        {
            MonoSingleton<CoopManager>.Instance.DealDamage(playerOrder, target.QuantityOfHpChange);
        }
    }
}
