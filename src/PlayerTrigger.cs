using UnityEngine;

/// <summary>
/// A hero's hit box against other heroes' blows: a weapon or skill (tag "PlayerSkill") whose user
/// targets this hero's tag hurts it and may break it.
/// </summary>
public class PlayerTrigger : MonoBehaviour
{
    public Player m_Player;

    void OnTriggerEnter(Collider obj)
    {
        if (obj == null || !obj.CompareTag("PlayerSkill") || m_Player.CState == CharState.Dead)
        {
            return;
        }
        Weapon hit = obj.GetComponent<Weapon>();
        if (hit == null || hit.user == m_Player || !(hit.user is Player) || !m_Player.CompareTag(hit.user.TargetTag))
        {
            return;
        }
        DamageSystem.PlayerDealDamage((Player)hit.user, m_Player);
        m_Player.Break(obj.transform.position);
    }
}
