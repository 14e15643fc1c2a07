using UnityEngine;

/// <summary>
/// A monster's hit box on a story stage: the hero's weapon and skills (tag "PlayerSkill") hurt
/// and may break it; skills named "Slow value" or "Stun seconds" also slow or stun it.
/// </summary>
public class EnemyTrigger : MonoBehaviour
{
    public Player player;
    public Enemy user;

    void OnTriggerEnter(Collider obj)
    {
        if (obj == null || user.CState == CharState.Dead || !obj.CompareTag("PlayerSkill"))
        {
            return;
        }
        DamageSystem.PlayerDealDamage(player, user);
        user.Break(obj.transform.position);
        if (obj.name.StartsWith("Slow"))
        {
            StartCoroutine(StatusManagerSystem.Instance.Slow(user, float.Parse(obj.name.Split(' ')[1], System.Globalization.CultureInfo.InvariantCulture), 0.2f));
        }
        if (obj.name.StartsWith("Stun"))
        {
            StartCoroutine(StatusManagerSystem.Instance.Stun(user, float.Parse(obj.name.Split(' ')[1], System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
