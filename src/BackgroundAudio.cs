using UnityEngine;

/// <summary>
/// Background music that lives across scenes; a scene's clip replaces the playing one only when it
/// differs, so the music does not restart between scenes that share it.
/// </summary>
public class BackgroundAudio : MonoSingleton<BackgroundAudio>
{
    public string m_LevelName;
    AudioSource m_Source;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_Source = GetComponent<AudioSource>();
        if (m_Source == null)
        {
            m_Source = gameObject.AddComponent<AudioSource>();
        }
        m_Source.loop = true;
    }

    public void SetAudio(AudioClip clip, string levelName)
    {
        m_LevelName = levelName;
        if (m_Source.clip == clip && m_Source.isPlaying)
        {
            return;
        }
        m_Source.clip = clip;
        m_Source.Play();
    }
}
