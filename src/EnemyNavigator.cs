/*
 * Shows arrows that point from above the player toward enemies while none of the tracked enemies
 * is on screen. All instances share one pivot object placed above the player and a static count of
 * enemies currently visible; each instance spawns its own pooled arrow under that pivot. When a
 * tracked enemy becomes visible, the pivot is hidden after 0.75 s. It is shown again once the
 * count is zero: after 1.5 s when enabled or disabled, and at once when an enemy leaves view.
 * Disable returns the arrow to the pool and removes this enemy from the count.
 */
using UnityEngine;
using System.Collections;

public class EnemyNavigator : MonoBehaviour {

    /// <summary>
    /// Static fields are shared by every navigator and are set up only by the first one enabled
    /// while m_Player is still null.
    /// </summary>
    static Transform m_Player = null;
    public Enemy Target;    

    Transform m_Navigator;
    static Transform m_Parent;
    /// <summary>
    /// Rotation of the arrow when it was spawned, applied each frame as a base offset; each newly
    /// spawned arrow overwrites it.
    /// </summary>
    static Quaternion m_NavQuat;    
    /// <summary>
    /// Starts true, so the first OnBecameVisible counts this enemy, and the flag keeps every
    /// increment paired with one decrement.
    /// </summary>
    bool m_IsInvisible = true;
    static int m_VisibleEnemies;

    int VisibleEnemies
    {
        get { return m_VisibleEnemies; }
        set { m_VisibleEnemies = value; }
    }

    void OnEnable()
    {
        if (m_Player == null)
        {
            m_Player = MonoSingleton<GameScene>.Instance.getPlayer.m_Transform;
            m_Parent = new GameObject().transform;
            m_Parent.parent = m_Player;
            m_Parent.localPosition = Vector3.zero;
            // Lifts the shared pivot 3.5 units so the arrows sit above the player.
            m_Parent.SetPositionY(3.5f);
            VisibleEnemies = 0;
        }

        StartCoroutine(DisplayNavigator(true));
        if (m_Navigator == null)
        {
            m_Navigator = PoolManager.Spawn(MonoSingleton<GameScene>.Instance.m_ENavigator).transform;
            m_Navigator.parent = m_Parent;
            m_Navigator.localPosition = Vector3.zero;
            m_NavQuat = m_Navigator.rotation;
        }

        // Back link so the enemy can reach its navigator, for example to call Disable.
        Target.Navigator = this;
    }

    void Update()
    {
        if (m_Navigator != null && m_Parent.gameObject.activeSelf && Target.CState != CharState.Dead)
        {
            // Turns the arrow by the rotation from the player's forward to the direction of the
            // enemy, on top of the player's rotation and the arrow's spawn rotation.
            m_Navigator.rotation = Quaternion.FromToRotation(m_Player.forward, Target.CurrentPosition - m_Player.localPosition) * m_Player.rotation * m_NavQuat;
        }
    }

    void OnBecameVisible()
    {
        // Dead targets are neither counted nor allowed to hide the arrows.
        if (m_IsInvisible && Target.CState != CharState.Dead)
        {
            m_IsInvisible = false;
            VisibleEnemies++;
            StartCoroutine(DisplayNavigator(false));
        }
    }

    void OnBecameInvisible()
    {
        if (!m_IsInvisible && Target.CState != CharState.Dead)
        {
            m_IsInvisible = true;
            VisibleEnemies--;
            if (m_Navigator != null && m_VisibleEnemies <= 0)
            {
                m_Parent.gameObject.SetActive(true);
            }
        }
    }

    public void Disable()
    {
        if (m_Navigator != null)
        {
            PoolManager.Despawn(m_Navigator.gameObject);
            m_Navigator = null;
        }

        // Decrements only if this enemy was counted as visible, so the shared count cannot drift.
        if (!m_IsInvisible)
        {
            m_IsInvisible = true;
            VisibleEnemies--;
            StartCoroutine(DisplayNavigator(true));
        }
    }

    IEnumerator DisplayNavigator(bool value)
    {
        if (value)
        {
            yield return new WaitForSeconds(1.5f);
            // Re-checked after the delay because another enemy may have become visible in the
            // meantime.
            if (m_VisibleEnemies <= 0)
            {
                m_Parent.gameObject.SetActive(true);
            }
        }
        else
        {
            yield return new WaitForSeconds(0.75f);
            m_Parent.gameObject.SetActive(false);
        }
    }
}
