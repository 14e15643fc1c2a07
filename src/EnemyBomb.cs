/*
 * Bomb demon that explodes after it dies. Die marks it dead, awards EXP and chaos points, flashes
 * the player's circle red and starts ActivateBomb. ActivateBomb waits out the die-1 clip and then
 * deals double damage to every living player and to the carriage within 5 units. Its own recycle
 * hides the body after that same clip and returns it to the pool one second later.
 */
using System.Collections;
using UnityEngine;

public class EnemyBomb : Mob
{
    public ParticleSystem m_Eff;
    public AudioClip m_AudioExplode;

    protected override void _Awake()
    {
        base._Awake();
        AttackTime = m_Animation["pre-atk"].length + m_Animation["attack"].length + m_Animation["post-atk"].length;

        // Skin and shadow are turned back on because CharacterDieRecycle hides them before the
        // object goes back to the pool.
        m_Skin.enabled = true;
        m_Shadow.gameObject.SetActive(true);
    }

    public override EnemyData GetSetting()
    {
        return ModelEnemy.GetEnemyConfig("BombDemon",Level);
    }

    public override void Die()
    {
        CState = CharState.Dead;
        // Turning off the collider and making the rigidbody kinematic stops the corpse from being
        // hit or pushed while the timed explosion runs.
        m_Collider.enabled = false;
        m_Motor.m_Rigidbody.isKinematic = true;

        Die("die-1");
        PlayerComp.EarnEXP(GetSetting().EXP, Level);
        MonoSingleton<ChaosSystem>.Instance.AbsorbChaosPower(GetSetting().ChaosPoint);

        PlayerComp.Circle.SetColor(Color.red);
        PlayerComp.Circle.StartAnimation();

        StartCoroutine(ActivateBomb());        
    }

    protected override IEnumerator CharacterDieRecycle()
    {
        // Unlike the base version, this despawns the health bar for this enemy without checking
        // for the Mob type.
        PoolManager.Despawn(m_HealthBar.gameObject);

        yield return new WaitForSeconds(m_Animation["die-1"].length);
        m_Skin.enabled = false;
        m_Shadow.gameObject.SetActive(false);

        yield return new WaitForSeconds(1);
        Global.m_Enemies.Remove(this);
        PoolManager.Despawn(gameObject);
    }

    IEnumerator ActivateBomb()
    {
        yield return new WaitForSeconds(m_Animation["die-1"].length);
        m_Eff.Play();
        m_Blood.Play();
        m_Audio.PlayOneShot(m_AudioExplode);
        for (int i = 0; i < Global.m_Players.Count; i++)
        {
            if (Global.m_Players[i].CState != CharState.Dead)
            {
                // A squared distance under 25 means closer than 5 units; damage is doubled, so a
                // CalculateDamage of 10 becomes 20.
                if ((CurrentPosition - Global.m_Players[i].m_Transform.localPosition).sqrMagnitude < 25)
                {
                    Global.m_Players[i].ApplyDamage(CalculateDamage()*2);

                    if (Random.Range(0f, 1f) <= GetSetting().Break)
                    {
                        Global.m_Players[i].Break(m_Transform.localPosition);
                    }
                }
            }
        }
        if (carriageComp != null) {
            if ((CurrentPosition - carriageComp.m_Transform.localPosition).sqrMagnitude < 25) {
                carriageComp.ApplyDamage(CalculateDamage()*2);
                // Hitting the carriage also broadcasts CarriageState.Hit on the carriage state
                // changer message.
                Messenger.Broadcast<CarriageState>("carriage state changer", CarriageState.Hit);
            }
        }

        MonoSingleton<BloodDropSystem>.Instance.DropBlood(m_Transform.localPosition);

    }
}
