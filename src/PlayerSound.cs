/*
 * Holds the player's audio clips as public fields on a Unity component, set in the Inspector;
 * nothing here plays them.
 */
using UnityEngine;

public class PlayerSound : MonoBehaviour {

	public AudioClip audioAtk1;
	public AudioClip audioAtk2;
	public AudioClip audioSlash1;
	public AudioClip audioSlash2;
	public AudioClip audioDie;
	public AudioClip audioBreak;
	public AudioClip audioSlide;
	public AudioClip audioSkill;
	public AudioClip audioChaos;
	public AudioClip audioLvUp;
	public AudioClip audioEat;
}
