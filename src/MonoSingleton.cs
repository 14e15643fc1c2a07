using UnityEngine;

/// <summary>
/// The one instance of a script: Instance finds it in the loaded scenes, or creates an object
/// holding it when there is none. A destroyed instance is looked up again.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
                if (m_Instance == null)
                {
                    m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// True when an instance exists; unlike Instance it never creates one.
    /// </summary>
    public static bool isInstanced
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
            }
            return m_Instance != null;
        }
    }
}
