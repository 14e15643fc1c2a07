/*
 * Keeps a UILabel name tag over a head transform each frame. It projects the head to viewport
 * space and scales the result into a 1280x720-based UI space. The camera and screen size are
 * cached statically by the first instance's Awake, and SetName must be called before Update runs.
 */
using UnityEngine;

public class AllyNameTag : MonoBehaviour {
	private Transform m_Trans;
	private Transform m_HeadPos;
	private UILabel m_NameTag;
	/// <summary>
	/// This is shared by all tags. The screen size is read once, so a later resolution change is
	/// not seen.
	/// </summary>
	private static Camera m_Cam;
	private static int m_Width;
	private static int m_Height;
		
	void Awake(){
		if(m_Cam == null){
			m_Cam = Camera.main;
			m_Width = Screen.width;
			m_Height = Screen.height;
		}
		m_Trans = transform;
		m_NameTag = GetComponent<UILabel>();
	}
	
	
	// Use this for initialization
	void Start () {
		m_Trans.localScale = Vector3.one;
	}
	
	public void SetName(Transform head, string name){
		m_HeadPos = head;
		m_NameTag.text = name;
	}
	
	public void SetParent(Transform par){
		m_Trans.parent = par;
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 temp= m_Cam.WorldToViewportPoint(m_HeadPos.position);
		// Scales x by the aspect ratio relative to 16:9. At 1920x1080 the factor is 1, so x
		// becomes x*1280. The 0.06 viewport offset on y lifts the tag above the head.
		temp.x *= (m_Width / 1280f) / (m_Height / 720f) * 1280;
		temp.y = (temp.y + .06f) * 720;
		m_Trans.localPosition = temp;
		
	}
}
