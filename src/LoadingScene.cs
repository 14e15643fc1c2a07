/*
 * Drives the loading screen. It shows a random localized tip, survives the scene change, loads
 * Global.nextScene asynchronously while filling the progress bar, then destroys itself. The static
 * oneTime flag lets only one loader run at a time; a second instance that starts meanwhile
 * destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadingScene : MonoSingleton<LoadingScene> {

	public UILabel m_lbTip;
	public UIProgressBar m_ProgressBar;
	private AsyncOperation async = null;

	static System.Random rnd = new System.Random();
	static bool oneTime = false;	
	private string[] m_Tips;
	
	void Start () {
		m_Tips = Localization.Get("Loading Tips").Split('~');

		if (!oneTime) {
			oneTime = true;
			m_lbTip.text = "Tip: " + m_Tips [rnd.Next(m_Tips.Length)];

			StartCoroutine (Load());
		} else {
			Destroy (this.gameObject);
		}
	}

	IEnumerator Load(){
		yield return 0;
		System.GC.Collect ();

		// Game scenes other than Coop and Arena first load the environment scene, then add the
		// stage scene additively, each filling half the bar.
		if (Global.nextScene.Contains ("Game-") && !(Global.nextScene == "Game-Coop" || Global.nextScene == "Game-Arena")) {
			DontDestroyOnLoad (this.gameObject);
			async = Application.LoadLevelAsync (Global.sceneEnvironment);
			while (!async.isDone) {
				m_ProgressBar.value = async.progress / 2f;
				yield return 0;
			}

			async = Application.LoadLevelAdditiveAsync (Global.nextScene);
			while (!async.isDone) {
				m_ProgressBar.value = 0.5f + (async.progress / 2f);
				yield return 0;
			}

			oneTime = false;
			Destroy (this.gameObject);
		} else if (Global.nextScene == "Personal") {
			DontDestroyOnLoad (this.gameObject);
			async = Application.LoadLevelAsync (Global.nextScene);
			while (!async.isDone) {
				m_ProgressBar.value = async.progress * 0.8f;
				yield return 0;
			}
			// Advances in fixed half-second steps to 0.85 and then 0.95.
			yield return new WaitForSeconds(0.5f);
			m_ProgressBar.value = 0.85f;
			yield return new WaitForSeconds(0.5f);
			m_ProgressBar.value = 0.95f;

			while (!Global.DestroyLoadingImmediate) {
				yield return 0;
			}
			m_ProgressBar.value = 1f;

			oneTime = false;
			Destroy (this.gameObject);
		} else {
			DontDestroyOnLoad (this.gameObject);
			async = Application.LoadLevelAsync (Global.nextScene);
			while (!async.isDone) {
				m_ProgressBar.value = async.progress * 0.9f;
				yield return 0;
			}
			while (!Global.DestroyLoadingImmediate) {
				yield return 0;
			}

			oneTime = false;
			Destroy (this.gameObject);
		}
	}
}
