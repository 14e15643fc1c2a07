/*
 * The pause button hides itself in scenes whose order is 1. In other scenes a click pauses
 * GameScene.
 */
using UnityEngine;

[AddComponentMenu("3War/UI/PauseButton")]
public class PauseButton : MonoBehaviour {
	void Start () {
        if(ModelScene.Scene.Order == 1)
        {
            gameObject.SetActive(false);
        }
	}

	void OnClick () {
        MonoSingleton<GameScene>.Instance.Pause();
	}
}
