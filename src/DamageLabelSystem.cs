using System.Collections;
using UnityEngine;

/// <summary>
/// Floating texts over the stage (damage, heals, misses, breaks), shown for LABEL_TIME seconds
/// under m_Container at the screen point of the world position.
/// </summary>
public class DamageLabelSystem : MonoSingleton<DamageLabelSystem>
{
    public static float LABEL_TIME = 1f;
    public Transform m_Container;
    public GameObject m_LabelPrefab;

    public void GenerateLabel(string text, Vector3 position, float scale)
    {
        GameObject label = PoolManager.Spawn(m_LabelPrefab);
        label.transform.parent = m_Container;
        label.GetComponent<UILabel>().text = text;
        label.transform.localScale = Vector3.one * scale;
        if (Camera.main != null)
        {
            Vector3 viewport = Camera.main.WorldToViewportPoint(position);
            label.transform.localPosition = new Vector3(viewport.x * 1280, viewport.y * 720, 0);
        }
        StartCoroutine(Remove(label));
    }

    IEnumerator Remove(GameObject label)
    {
        yield return new WaitForSeconds(LABEL_TIME);
        PoolManager.Despawn(label);
    }
}
