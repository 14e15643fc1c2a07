/*
 * Fills a fixed set of opponent rows from the list that EngagementFightBtn broadcasts. Each row
 * shown gets level, name, rank and class labels. Its select button gets the opponent's ID and rank
 * for starting a match.
 */
using UnityEngine;
using System.Collections.Generic;

public class EngagementFindOpponentFrame : MonoBehaviour {
    public List<GameObject> m_OpponentRows;

    /// <summary>
    /// Listens from Awake, which runs when the fight button first activates the frame, before it
    /// broadcasts the opponents; Start would come only in the next frame.
    /// </summary>
    void Awake()
    {
        Messenger.AddListener<JSONObject>(Constants.NOTIFICATION_ENGAGEMENT_POPULATE_OPPONENT_ROW, PopulateOpponentRows);
    }

    void PopulateOpponentRows(JSONObject opponentJSON)
    {
        // Rows and opponents are matched by index. With five rows and three opponents, rows 0 to 2
        // are filled and rows 3 and 4 are hidden. Opponents beyond the last row are not shown.
        for(int i = 0 ; i < m_OpponentRows.Count ; i++)
        {
            if(i < opponentJSON.list.Count)
            {
                m_OpponentRows[i].SetActive(true);
                m_OpponentRows[i].transform.FindChild("lb-level").GetComponent<UILabel>().text = opponentJSON.list[i]["level"].f.ToString();
                m_OpponentRows[i].transform.FindChild("lb-Name").GetComponent<UILabel>().text = opponentJSON.list[i]["name"].str;
                m_OpponentRows[i].transform.FindChild("lb-rank").GetComponent<UILabel>().text = opponentJSON.list[i]["rank"].f.ToString();
                // The English class name is lower-cased and used as a localization key.
                m_OpponentRows[i].transform.FindChild("lb-class").GetComponent<UILabel>().text = Localization.Get(opponentJSON.list[i]["class_type"]["en"].str.ToLower());
                m_OpponentRows[i].transform.FindChild("btn-select").GetComponent<EngagementSelectOpponentBtn>().OpponentID = opponentJSON.list[i]["id"].str;
                m_OpponentRows[i].transform.FindChild("btn-select").GetComponent<EngagementSelectOpponentBtn>().OpponentRank = (int)opponentJSON.list[i]["rank"].f;
            }
            else
            {
                m_OpponentRows[i].SetActive(false);
            }
        }
    }
}
