/*
 * Singleton holding the scene's audio source and clips. Backup records the source's current clip
 * in audioPrevious, which is hidden from the inspector.
 */
using UnityEngine;

public class SceneAudio : MonoSingleton<SceneAudio> 
{
    public AudioSource Source;
    public AudioClip AudioFight;
    public AudioClip AudioVictory;
    public AudioClip AudioLose;
    public AudioClip AudioBossFight;
    public AudioClip AudioSpawn1;
    public AudioClip AudioSpawn2;

    [HideInInspector]
    public AudioClip audioPrevious;

    public void Backup()
    {
        audioPrevious = Source.clip;
    }
}
