/*
 * Escorted carriage that moves along +z toward m_FinishObject, with HP, a hit-and-freeze state and
 * death. States change through the "carriage state changer" Messenger event: OnStateChanged stops
 * the running state coroutine and starts the new one, and is ignored once the carriage has died or
 * won. Walking moves the rigidbody each fixed step unless paused, updates the road bar and wins
 * within 1 unit of the finish. A hit freezes it for CarriageFreezeTime before Walk is broadcast.
 * Dying plays the death clip and, 2 s later, sets the game to Lose.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Globals;

public class Carriage : MonoBehaviour
{
	[HideInInspector]
	public Transform m_Transform;
	[HideInInspector]
	public Animation m_Animation;
	[HideInInspector]
	public Collider m_Collider;
	[HideInInspector]
	public AudioSource m_Audio;
    public Transform m_FinishObject;
    public GameObject m_ShadowCarriage;
    public GameObject m_ShadowPangolin;
	public AudioClip m_AudioWalk;
	public AudioClip m_AudioHit;
	public AudioClip m_AudioDie;

	private Rigidbody m_Rigidbody;
	private Vector3 Direction = new Vector3(0, 0, 1);
	private int m_CurrentHP;
	private CarriageState m_State;
    private float carriageHorizontalSize;
    private float carriageVerticalSize;
	private bool m_HitPlayed;
	private bool m_IsDie;
	private bool m_IsWon;
    /// <summary>
    /// Starts paused: the walk loop doesn't move until OnResumeGame runs.
    /// </summary>
    private bool paused = true;
	private float m_FreezeTime;
    private float m_RoadLength;

	private void Start()
	{
		m_Transform = transform;
		m_Animation = animation;
		m_Collider = collider;
		m_Audio = audio;
		m_Rigidbody = rigidbody;

		m_Animation.wrapMode = WrapMode.Loop;
		m_Animation.Play("walk");
		m_Animation["walk"].speed = 0.8f;
		
        carriageVerticalSize = m_Collider.bounds.size.z / 2;
        // get carriage horizontal collider size
        carriageHorizontalSize = m_Collider.bounds.size.x / 2;

        // The listener is registered before the first Walk broadcast, so Start's own broadcast
        // reaches OnStateChanged.
        Messenger.AddListener<CarriageState>("carriage state changer", OnStateChanged);
		Messenger.Broadcast<CarriageState>("carriage state changer", CarriageState.Walk);

        m_CurrentHP = ModelScene.Scene.CarriageHP;
        // The initial straight-line distance to the finish, used as the denominator of the road
        // bar ratio.
        m_RoadLength = (m_FinishObject.localPosition - m_Transform.localPosition).magnitude;
	}

    private void OnDestroy()
    {
    }
	
	public float GetDistanceToBound(Vector3 pEnemy)
    {
        return 1.4f;
    }
	
    public float GetDistanceToBound()
    {
        return 1.4f;
    }

    public void Revive()
    {
        // Clearing m_IsDie must come before the broadcast, or OnStateChanged would drop the Walk
        // message.
        m_IsDie = false;
        m_Rigidbody.isKinematic = false;
        Messenger.Broadcast<CarriageState>("carriage state changer", CarriageState.Walk);
        m_CurrentHP = ModelScene.Scene.CarriageHP;
    }

    private void OnPauseGame()
    {
        paused = true;
    }

    private void OnResumeGame()
    {
        paused = false;
    }
		
    public void ApplyDamage(int pDamage)
	{
		m_CurrentHP -= pDamage;
        // The bar gets HP as a fraction of the scene maximum: 30 of 120 gives 0.25. Reaching zero
        // or below broadcasts Die, and m_IsDie makes later messages no-ops.
        MonoSingleton<CarriageHealthBar>.Instance.Adjust((float)m_CurrentHP/ModelScene.Scene.CarriageHP);
        if(m_CurrentHP <= 0)
            Messenger.Broadcast<CarriageState>("carriage state changer", CarriageState.Die);
	}
	
	private void OnStateChanged(CarriageState pState)
	{
		// Win and death (until Revive) are final; later state messages are ignored.
		if (m_IsDie || m_IsWon)
			return;
		// These name-based stops affect only coroutines started by name, so the starts below use
		// the same strings.
		StopCoroutine("OnWalkState");
		StopCoroutine("OnHitState");
		StopCoroutine("OnDieState");
		m_State = pState;
		switch (pState)
		{
		case CarriageState.Walk:
			StartCoroutine("OnWalkState"); 
			break;
		case CarriageState.Die:
			StartCoroutine("OnDieState");
			break;
		case CarriageState.Hit:
			// Each Hit resets the freeze timer and lets the hit animation and sound play again.
			m_FreezeTime = ModelScene.Scene.CarriageFreezeTime;
			m_HitPlayed = false;
			StartCoroutine("OnHitState");
			break;
		}
	}

	private IEnumerator OnWalkState()
    {
		if (!m_Animation.IsPlaying("walk"))
		{
			m_Animation.wrapMode = WrapMode.Loop;
			m_Animation.Play("walk");
			m_Animation["walk"].speed = 0.8f;
	
			m_Audio.clip = m_AudioWalk;
			m_Audio.loop = true;
			m_Audio.Play();
		}
		// The loop ends once another state replaces Walk.
		while (m_State == CarriageState.Walk)
        {
			yield return new WaitForFixedUpdate(); 
            if (paused)
                continue;
			// Moves along Direction (+z) at CarriageSpeed units per second of fixed time.
			m_Rigidbody.Move(Direction * Time.fixedDeltaTime * ModelScene.Scene.CarriageSpeed);
            // Remaining distance over the initial distance: 1 at the start, falling toward 0 near
            // the finish.
            MonoSingleton<CarriageRoadBar>.Instance.Adjust((m_Transform.localPosition - m_FinishObject.localPosition).magnitude / m_RoadLength);
            if ((m_Transform.localPosition - m_FinishObject.localPosition).magnitude < 1f)
            {
                // m_IsWon makes OnStateChanged ignore every later message. All coroutines stop
                // before the pause-after-win coroutine starts, so that one keeps running.
                m_IsWon = true;
                MonoSingleton<GameScene>.Instance.State = GameState.Win;

                StopAllCoroutines();
                StartCoroutine(MonoSingleton<GameScene>.Instance.PauseGameAfterWin(5f));
                m_Animation.Stop();
                yield return 0;
            }
		}
	}

    /// <summary>
	/// OnHit && OnFreeze state
	/// </summary>
	/// <returns>The hit state.</returns>
	private IEnumerator OnHitState()
    {
		// OnStateChanged clears m_HitPlayed, so each Hit queues break and then stop2walk once.
		if (!m_HitPlayed)
		{
			m_Animation.wrapMode = WrapMode.Once;
			m_Animation.PlayQueued("break");
			m_Animation.PlayQueued("stop2walk");
	
			m_Audio.clip = null;
			m_Audio.PlayOneShot(m_AudioHit);			
			
			m_HitPlayed = true;
		}
		while (m_State == CarriageState.Hit)
		{
            yield return new WaitForFixedUpdate();
			// Example: a 1.5 s freeze at 0.02 s steps counts down for about 75 steps, then Walk is
			// broadcast and OnStateChanged stops this coroutine.
			if (m_FreezeTime < 0)
			{
				Messenger.Broadcast<CarriageState>("carriage state changer", CarriageState.Walk);
			}
			else
				m_FreezeTime -= Time.fixedDeltaTime;
		}
	}
	
	private IEnumerator OnDieState()
	{
        // A kinematic rigidbody isn't moved by physics; m_IsDie is set at once so later state
        // messages are ignored.
        m_Rigidbody.isKinematic = true;
        m_IsDie = true;
        yield return new WaitForFixedUpdate();
        m_Audio.PlayOneShot(m_AudioDie);
		// The shadows are destroyed and the loss follows 2 s later only when the die clip wasn't
		// already playing.
		if (!m_Animation.IsPlaying("die"))
		{
			m_Animation.wrapMode = WrapMode.ClampForever;
			m_Animation.Play("die");
			m_Animation["die"].speed = 0.8f;
			// Disappear
            Destroy(m_ShadowCarriage);
            Destroy(m_ShadowPangolin);
			m_Audio.clip = null;
			yield return new WaitForSeconds(2f);

            // The object tagged Player is reset to Idle before the game state switches to Lose.
            GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().SetState(CharState.Idle);
			MonoSingleton<GameScene>.Instance.State = GameState.Lose;
			yield break;
		}
	}
}
