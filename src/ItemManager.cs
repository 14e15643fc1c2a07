/*
 * Drops pickup items in story mode and in the arena, keeps the grounded ones in ItemsList, pulls
 * them to the player when close and applies their effect. Each spawned item goes through Drop,
 * which lands it, lists it after half a second and then runs RemoveItem to blink and despawn it if
 * uneaten. Update calls CollideItem every frame; an item in range leaves the list and EatItem
 * takes it over. Item counts in ModelScene.Scene.CurrentWave are used up as items are chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("3War/Scene/ItemManager")]
public class ItemManager : MonoSingleton<ItemManager>
{
    public List<Transform> itemsList{ get {return ItemsList;} }
	#region Declaration
	/// <summary>
	/// An uneaten item stays this many seconds, counted only while the game runs; in its last
	/// TIME_ITEM_BLINK seconds it toggles visibility every TIME_ITEM_BLINK_DELAY.
	/// </summary>
	static float TIME_ITEM_REMOVED = 15.0f;		
	static float TIME_ITEM_BLINK = 3.0f;
	static float TIME_ITEM_BLINK_DELAY = 0.25f;	
	private Player m_PlayerComp;
	List<Transform> ItemsList = new List<Transform>();	
	#endregion
	#region Private Generic Functions	
	public  void Start()
	{
		// Cached once; CollideItem and EatItem read its position every frame.
		m_PlayerComp = GameScene.Instance.getPlayer;	
	}		
	private void Update ()
	{
		CollideItem();	
	}	
	public void GenerateItem(Vector3 pPosition)
	{
		if(GameScene.Instance.Mode != GameMode.STORY)
			return;
		
		WaveData currentWave = ModelScene.Scene.CurrentWave;
		if(currentWave == null)
			return;
		
		
		// The roll range is the enemies still to spawn in the wave plus those alive on the field,
		// so a kill drops an item only when the roll lands inside the remaining item counts.
		int totalEnemies = 0;
		foreach(WaveEnemyInfo waveEnemy in currentWave.EnemyNumber){
			totalEnemies += waveEnemy.Number;		
		}
		foreach (Character character in Global.m_Enemies){
			if(character.CState != CharState.Dead)
				totalEnemies++;
		}
		
		// Weighted pick: with HP 2 and Gold 3 and a roll of 3, HP is skipped (3 is not below 2,
		// roll becomes 1) and Gold is chosen; a roll beyond all counts drops nothing.
		int itemRandom = UnityEngine.Random.Range(0, totalEnemies - 1);
       
        Vector3 itemPos = new Vector3(pPosition.x, .25f, pPosition.z);
 
		string itemName = string.Empty;	
			
		foreach (KeyValuePair<string, int> itemInfo in currentWave.ItemNumber)
		{			
			if(itemRandom < itemInfo.Value)
			{		
                itemName = itemInfo.Key;
				// Lowering the count stops the wave from dropping more of a kind than it lists.
				currentWave.ItemNumber[itemInfo.Key]--;
				break;
			}
			itemRandom -= itemInfo.Value;
		}
		
		if (itemName != string.Empty) {

            Transform item = PoolManager.Spawn(itemName.ToLower()).transform;
            item.localPosition = itemPos;
            item.tag = "Item";
            StartCoroutine(Drop(item));
            item.name = itemName;
		}
		ModelScene.Scene.CurrentWave = currentWave;
	}
	
	public void GenerateAllItems(Vector3 pPosition)
	{
		if(GameScene.Instance.Mode != GameMode.STORY)
			return;
		
		WaveData currentWave = ModelScene.Scene.CurrentWave;
        Vector3 itemPos = new Vector3(pPosition.x, .25f, pPosition.z);

		// Every item left in the wave is dropped at this one position, each pick lowering its
		// count.
		int totalItems = 0;
		foreach (KeyValuePair<string, int> itemInfo in currentWave.ItemNumber)
		{
		    totalItems += itemInfo.Value;
		}
		
		while (totalItems-- > 0) {		
			// totalItems was already decremented by the loop test, so the roll range shrinks as
			// items are dropped.
			int itemRandom = UnityEngine.Random.Range (0, totalItems - 1);
	        string itemName = string.Empty;	
				
			foreach (KeyValuePair<string, int> itemInfo in currentWave.ItemNumber)
			{			
				if(itemRandom < itemInfo.Value)
				{		
	                itemName = itemInfo.Key;
					currentWave.ItemNumber[itemInfo.Key]--;
					break;
				}
				itemRandom -= itemInfo.Value;
			}

            Transform item = PoolManager.Spawn(itemName.ToLower()).transform;
            item.localPosition = itemPos;
            item.tag = "Item";
            StartCoroutine(Drop(item));
            item.name = itemName;
		}				
	}
	
	public void GenerateItemInArena(Vector3 pPosition, string itemName)
	{        
        Transform item = PoolManager.Spawn(itemName.ToLower()).transform;        		
		item.localPosition = pPosition;
		item.tag = "Item";
        item.name = itemName;
		
		// Arena items get a trigger box when their prefab has no BoxCollider.
		if(item.GetComponent(typeof(BoxCollider))==null)
		{
            item.gameObject.AddComponent<BoxCollider>().size = new Vector3(1,1,4);
			item.collider.isTrigger = true;
		}
		
		StartCoroutine(Drop(item));	
	}
	
	private void CollideItem()
	{		
		// i steps back after a removal so the item that shifts into slot i is still checked.
		for(int i=0; i< ItemsList.Count; i++)
		{
			Transform item = ItemsList[i];
			
			// A squared distance below 5 means within about 2.24 units of the player.
			if ((item.localPosition - m_PlayerComp.CurrentPosition).sqrMagnitude < 5)
			{
				ItemsList.Remove(item);
                i--;
				StartCoroutine(EatItem(item));
			}
		}		
	}
	
	IEnumerator EatItem(Transform pItem)
	{
		// The item moves toward the player at 5 units per second on the ground plane until within
		// 1 unit, or stops if it is deactivated meanwhile.
		while ((pItem.localPosition - m_PlayerComp.CurrentPosition).sqrMagnitude > 1 && pItem.gameObject.activeSelf)
		{
			//Follow to Player
			Vector3 dir = (m_PlayerComp.CurrentPosition - pItem.localPosition).normalized * Time.fixedDeltaTime * 5;
			dir.y = 0;
			pItem.Translate(dir);
			yield return new WaitForFixedUpdate();
		}
        if (pItem.gameObject.activeSelf)
        {
            GameScene.Instance.mainAudio.Stop();
            GameScene.Instance.mainAudio.PlayOneShot(m_PlayerComp.Sound.audioEat);
            switch (pItem.name)
            {
                case "HP":
                    if (m_PlayerComp.CState != CharState.Dead)
                    {
                        // Healing is negative damage of the item's indicator as a percentage of
                        // max HP, e.g. indicator 20 with MaxHP 500 heals 100.
                        m_PlayerComp.ApplyDamage(-(ModelItemInGame.ItemIndicator[pItem.name] * m_PlayerComp.MaxHP / 100));
                        StartCoroutine(m_PlayerComp.PlayHealEffect(2f));
                    }
                    break;
                case "SP":
                    m_PlayerComp.ReduceMP(-(ModelItemInGame.ItemIndicator[pItem.name] * m_PlayerComp.MaxMP / 100));
                    m_PlayerComp.Circle.SetColor(Color.yellow);
                    m_PlayerComp.Circle.StartAnimation();
                    break;
                case "Gold":
                    RewardSystem.Instance.PickGold();
                    m_PlayerComp.Circle.SetColor(Color.cyan);
                    m_PlayerComp.Circle.StartAnimation();
                    break;
                case "Gem":
                    RewardSystem.Instance.PickGem(ModelItemInGame.ItemIndicator[pItem.name]);
                    m_PlayerComp.Circle.SetColor(Color.cyan);
                    m_PlayerComp.Circle.StartAnimation();
                    break;
                case "ChaosStone":
                    ChaosSystem.Instance.AbsorbChaosPower(ModelItemInGame.ItemIndicator[pItem.name]);
                    break;
                case "Chest":
                    RewardSystem.Instance.PickChest(1);
                    m_PlayerComp.Circle.SetColor(Color.magenta);
                    m_PlayerComp.Circle.StartAnimation();
                    break;
            }
            // The rename marks the item as eaten, so a RemoveItem loop still waiting on it ends
            // without despawning it.
            pItem.name = "ate-item";
            PoolManager.Despawn(pItem.gameObject);
        }
	}
	
	IEnumerator RemoveItem(GameObject item)
	{
		float timeRemove = TIME_ITEM_REMOVED;	
		while(item.name != "ate-item" && item.activeSelf)
		{
			yield return new WaitForSeconds(TIME_ITEM_BLINK_DELAY);
			// An item no longer listed was eaten meanwhile, and may already be dropped again.
			if(item == null || !ItemsList.Contains(item.transform))
				break;
			
			if(GameScene.Instance.State == GameState.Running)
			{
				timeRemove -= TIME_ITEM_BLINK_DELAY;				
			}
			
			if(timeRemove > 0)				
			{
				if(timeRemove < TIME_ITEM_BLINK)
				{
					if(((int)(timeRemove / TIME_ITEM_BLINK_DELAY))%2 == 0)
						item.renderer.enabled = true;
					else
						item.renderer.enabled = false;
				}	
			}				
			else
			{
				break;			
			}
							
		}
		
		// Only an uneaten item still in the list is despawned here, so EatItem and RemoveItem
		// never both despawn it.
		if(item.name != "ate-item" && ItemsList.Contains(item.transform))
		{			
			ItemsList.Remove(item.transform);			
			PoolManager.Despawn(item);					
		}			
	}
	
	IEnumerator Drop(Transform item)
	{	
		// Falling 0.05 per fixed step with random sideways drift, an item spawned at y 0.25 lands
		// after about three steps.
		Vector3 dir = new Vector3(UnityEngine.Random.Range(-.5f,.5f),-.05f,UnityEngine.Random.Range(-.5f,.5f));
		item.renderer.enabled = true;
		while(true)
		{
			item.localPosition += dir;
			if(item.localPosition.y < .1f){
				item.localPosition = new Vector3(item.localPosition.x,0.05f,item.localPosition.z);
				break;
			}
			yield return new WaitForFixedUpdate();			
		}
		
		// The item becomes collectable only after landing and this pause.
		yield return new WaitForSeconds(0.5f);
		ItemsList.Add(item);
		yield return StartCoroutine(RemoveItem(item.gameObject));		
	}
	#endregion
}
