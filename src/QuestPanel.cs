/*
 * Builds the quest window. In Awake it creates one row under m_Parent for each in-progress or
 * completed quest and each initial or completed daily quest, then shows the quest tab. The two tab
 * handlers switch which list is active, then reset the scroll view and re-layout the table. Claim
 * broadcasts from rows are handled here by showing the reward popup and dropping the claimed row
 * from its list. This way, later tab switches never call SetActive on a destroyed row.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestPanel : MonoBehaviour {

	public GameObject			m_Parent;
	public GameObject 			m_Prefab;

	[HideInInspector]
	public QuestBtn m_QBtn;
	public QuestClaimReward m_ClaimObject;

	private List<GameObject>	m_Quests = new List<GameObject>();
	private List<GameObject>	m_DailyQuests = new List<GameObject>();

	void Awake() {
		// Attach to reward callback
		Messenger.AddListener<string, int, GameObject>( Constants.NOTIFICATION_QUEST_CLAIM_TREASURE, DisplayClaimTreasure );
		// Each listener added here is removed in OnDestroy with the same type arguments and
		// handler.
		Messenger.AddListener<MiscItem, GameObject>( Constants.NOTIFICATION_QUEST_CLAIM_MISC, DisplayClaimMisc );

		foreach( Quest q in ModelQuest.Quests ) {
        	if (q.State == QuestState.Inprogress || q.State == QuestState.Completed) {
				GameObject q_go = NGUITools.AddChild( m_Parent, m_Prefab );
				q_go.GetComponent<QuestItem>().PopulateQuestItem( q );

                m_Quests.Add(q_go);
			}
		}

		foreach( DailyQuest dq in ModelDailyQuest.DailyQuests ) {
			// Daily quests are listed in the Initial state, whereas regular quests need
			// Inprogress.
			if (dq.State == DailyQuestState.Initial || dq.State == DailyQuestState.Completed) {
				GameObject dq_go = NGUITools.AddChild( m_Parent, m_Prefab );
				dq_go.GetComponent<QuestItem>().PopulateDailyQuestItem( dq );

                m_DailyQuests.Add(dq_go);
			}
		}

		// Display Quest as default
		OnQuestClicked();
	}

    // Use this for initialization
    void Start () {
		// This looks up m_ClaimObject again by child name, replacing any inspector value, and
		// keeps it hidden until a claim arrives.
		m_ClaimObject = transform.FindChild( "QuestClaimReward" ).GetComponent<QuestClaimReward>();
		m_ClaimObject.gameObject.SetActive( false );
	}

    void OnDestroy() {
		Messenger.RemoveListener<string, int, GameObject>( Constants.NOTIFICATION_QUEST_CLAIM_TREASURE, DisplayClaimTreasure );
		Messenger.RemoveListener<MiscItem, GameObject>( Constants.NOTIFICATION_QUEST_CLAIM_MISC, DisplayClaimMisc );
    }

	private void DisplayClaimTreasure( string currency, int value, GameObject qItem ) {
		m_ClaimObject.gameObject.SetActive( true );
		m_ClaimObject.DisplayTreasure( currency, value );

		// Remove item
		if( m_Quests.Contains( qItem ) == true )
			m_Quests.Remove( qItem );
		// The GameObject sent by the row decides which list it leaves. A row found in neither list
		// is ignored.
		if( m_DailyQuests.Contains( qItem ) == true )
			m_DailyQuests.Remove( qItem );
	}

	private void DisplayClaimMisc( MiscItem misc, GameObject qItem ) {
		m_ClaimObject.gameObject.SetActive( true );
		m_ClaimObject.DisplayMisc( misc );
		
		// Remove item
		if( m_Quests.Contains( qItem ) == true )
			m_Quests.Remove( qItem );
		if( m_DailyQuests.Contains( qItem ) == true )
			m_DailyQuests.Remove( qItem );
	}

	public void OnCloseBtnClicked() {
		// The panel fades out by reversing its alpha tween and is destroyed 0.3 seconds later, so
		// the reverse fade has time to play first.
		this.gameObject.GetComponent<TweenAlpha>().PlayReverse();
		m_QBtn.PanelExit();
		Destroy( this.gameObject, 0.3f );
    }

    public void OnQuestClicked() {
        for (int i = 0; i < m_Quests.Count; i++)
		    m_Quests[i].SetActive(true);
		for (int i = 0; i < m_DailyQuests.Count; i++)
		    m_DailyQuests[i].SetActive(false);
        // The scroll view is taken from m_Parent's parent, so the row container must sit directly
        // under the object holding the UIScrollView.
        m_Parent.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		m_Parent.GetComponent<UITable>().repositionNow = true;
    }

    public void OnDailyQuestClicked() {
        for (int i = 0; i < m_Quests.Count; i++)
		    m_Quests[i].SetActive(false);
		for (int i = 0; i < m_DailyQuests.Count; i++)
		    m_DailyQuests[i].SetActive(true);
        m_Parent.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		m_Parent.GetComponent<UITable>().repositionNow = true;
    }
}
