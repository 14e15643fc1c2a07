using UnityEngine;

/// <summary>
/// A pooled bar that follows an enemy's head on screen; it is full whenever it is spawned.
/// </summary>
public class EnemyHealthBar : Bar
{
    public Transform Enemy;

    void OnEnable()
    {
        Adjust(1);
    }

    public void SetParent(Transform parent)
    {
        transform.parent = parent;
        transform.localScale = Vector3.one;
    }

    void LateUpdate()
    {
        if (Enemy != null && Camera.main != null)
        {
            Vector3 viewport = Camera.main.WorldToViewportPoint(Enemy.position);
            transform.localPosition = new Vector3(viewport.x * 1280, viewport.y * 720, 0);
        }
    }
}
