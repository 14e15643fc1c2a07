using UnityEngine;


[AddComponentMenu("3War/Skill/Tornado")]
public class Tornado : MonoBehaviour {

	public float Speed;
	public Vector3 Direction;
	Transform m_Trans;
	// Use this for initialization
	void Start () {
		m_Trans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is degrees per second about the local Direction axis; 360 spins once a second.
		m_Trans.Rotate(Direction,Speed*Time.deltaTime,Space.Self);
	}
}
