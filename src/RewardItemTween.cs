/*
 * Plays a reward item's scale and alpha pop-in on enable. After the scale tween ends, it plays a
 * sound, the shared camera tween and the child particle effect. Once the camera tween's duration
 * has passed, it snaps the camera back to its local origin.
 */
using UnityEngine;
using System.Collections;

public class RewardItemTween : MonoBehaviour {
	public float			delay;
	public Transform		m_Cam;
	protected ParticleSystem	m_Eff;
	/// <summary>
	/// This field is static, so every instance shares the camera tween taken from the first one to
	/// run Awake.
	/// </summary>
	protected static UITweener	m_CamTween;

	private UITweener		m_Scale;
	private UITweener		m_Alpha;

	void Awake() {
		m_Scale = GetComponent<TweenScale>();
		m_Scale.delay = delay;
		m_Alpha = GetComponent<TweenAlpha>();
		m_Alpha.delay = delay;
		m_Eff = transform.GetChild(0).GetComponent<ParticleSystem>();

		if( m_CamTween == null ) m_CamTween = m_Cam.GetComponent<UITweener>();
	}

	void OnEnable() {
		m_Scale.ResetToBeginning();
		m_Scale.PlayForward();
		m_Alpha.ResetToBeginning();
		m_Alpha.PlayForward();

		StartCoroutine( RunEffect() );
	}

	IEnumerator RunEffect() {
		// Waiting for duration plus delay lines the effect up with the end of the scale tween.
		yield return new WaitForSeconds( m_Scale.duration + m_Scale.delay );
		// Play sound
		MonoSingleton<RewardSystem>.Instance.m_ItemSound.Play();
		// Trigger Camera Effect
		m_CamTween.enabled = true;
		m_CamTween.ResetToBeginning();
		m_CamTween.PlayForward();
		m_Eff.Play();

		// Wait for camera tween finish and reset the camera position (something weird after the tween)
		yield return new WaitForSeconds( m_CamTween.duration );
		// The camera position is cleared after the camera tween's duration has elapsed.
		m_Cam.localPosition = Vector3.zero;
	}
}
