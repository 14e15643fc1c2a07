using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses despawned copies of a prefab instead of creating new ones. A prefab asked for by name is
/// looked up in the prefab folders in order.
/// </summary>
public static class PoolManager
{
    static readonly string[] Folders = { string.Empty, Constants.ENEMY_PREFABS, Constants.EFFECT_PREFABS, "Prefabs/UI/", "Prefabs/Items/" };
    static readonly Dictionary<GameObject, GameObject> m_PrefabOf = new Dictionary<GameObject, GameObject>();
    static readonly Dictionary<GameObject, List<GameObject>> m_Idle = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject Spawn(string name)
    {
        foreach (string folder in Folders)
        {
            GameObject prefab = Resources.Load(folder + name) as GameObject;
            if (prefab != null)
            {
                return Spawn(prefab);
            }
        }
        Debug.LogError("PoolManager: no prefab named " + name);
        return null;
    }

    /// <summary>
    /// An idle copy is activated again, keeping its last position; otherwise a new copy named after
    /// the prefab is made.
    /// </summary>
    public static GameObject Spawn(GameObject prefab)
    {
        List<GameObject> idle;
        if (m_Idle.TryGetValue(prefab, out idle))
        {
            idle.RemoveAll(go => go == null);
            if (idle.Count > 0)
            {
                GameObject reused = idle[idle.Count - 1];
                idle.RemoveAt(idle.Count - 1);
                reused.SetActive(true);
                return reused;
            }
        }
        GameObject copy = (GameObject)Object.Instantiate(prefab);
        copy.name = prefab.name;
        m_PrefabOf[copy] = prefab;
        return copy;
    }

    /// <summary>
    /// Deactivates a spawned copy for reuse; an object the pool did not make is destroyed.
    /// </summary>
    public static void Despawn(GameObject go)
    {
        GameObject prefab;
        if (!m_PrefabOf.TryGetValue(go, out prefab))
        {
            Object.Destroy(go);
            return;
        }
        go.SetActive(false);
        if (!m_Idle.ContainsKey(prefab))
        {
            m_Idle.Add(prefab, new List<GameObject>());
        }
        if (!m_Idle[prefab].Contains(go))
        {
            m_Idle[prefab].Add(go);
        }
    }
}
