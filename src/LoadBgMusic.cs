/*
 * Passes the assigned clip and the loaded level's name to BackgroundAudio when the scene starts.
 */
using UnityEngine;

public class LoadBgMusic : MonoBehaviour
{
    public AudioClip m_BackgroundAudio;

    private void Start()
    {
        BackgroundAudio.Instance.SetAudio(m_BackgroundAudio, Application.loadedLevelName);
    }
}
