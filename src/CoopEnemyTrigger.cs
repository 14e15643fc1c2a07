/*
 * Applies player hits to an Enemy. PlayerSkill colliders deal damage credited to the weapon user
 * named "0", "1" or "2". Name-encoded Slow and Stun colliders start status coroutines, and
 * SummonPlayer weapons apply the integer damage taken from their name.
 */
using UnityEngine;

public class CoopEnemyTrigger : MonoBehaviour
{
	public Enemy user;
	/// <summary>
	/// This persists between hits and starts at 0. A user name outside "0" to "2" reuses the
	/// previous value.
	/// </summary>
	private int playerOrder;
	private void OnTriggerEnter(Collider obj)
	{
		if(obj != null && user.CState != CharState.Dead){
			if(obj.CompareTag("PlayerSkill"))
			{
				switch(obj.GetComponent<Weapon>().user.name){
				case "0":
					playerOrder = 0;
					break;
				case "1":
					playerOrder = 1;
					break;
				case "2":
					playerOrder = 2;
					break;
				}
				if(Global.m_Players[playerOrder] != null){
					DamageSystem.PlayerDealDamage(Global.m_Players[playerOrder],user,playerOrder);
					user.Break(obj.transform.position);
				}
			}
			// The name format is "Slow <value>". The second token is parsed as a float with a decimal
			// point, and it throws if the token is missing.
			if(obj.name.StartsWith("Slow") && obj.CompareTag("PlayerSkill")){
				string[] slow = obj.name.Split(' ');
				StartCoroutine(StatusManagerSystem.Instance.Slow(user, float.Parse(slow[1], System.Globalization.CultureInfo.InvariantCulture), 0.2f));
			}
			// Uses the same "<word> <value>" name format as Slow, passing the parsed value to
			// Stun.
			if(obj.name.StartsWith("Stun") && obj.CompareTag("PlayerSkill")){
				string[] stun = obj.name.Split(' ');
				StartCoroutine(StatusManagerSystem.Instance.Stun(user, float.Parse(stun[1], System.Globalization.CultureInfo.InvariantCulture)));
			}
			if(obj.CompareTag("Weapon") && obj.name.StartsWith("SummonPlayer"))
			{
				string[] arr =  obj.name.Split(' ');
				user.ApplyDamage(int.Parse(arr[1]));
			}
		}
	}
}
