/*
 * Fills one leaderboard row with rank, name, value and class icon. It also passes the player's ID
 * to the row's check-info button.
 */
using UnityEngine;

public class EngagementLeaderBroadItem : MonoBehaviour {
    
    public void Populate(string id, string name, string value, string classType, int index)
    {
        UILabel rankLabel = transform.FindChild("lb-rank").GetComponent<UILabel>();
        UILabel levelLabel = transform.FindChild("lb-level").GetComponent<UILabel>();
        UILabel nameLabel = transform.FindChild("lb-name").GetComponent<UILabel>();
        UISprite classIcon = transform.FindChild ("icon-class").GetComponent<UISprite> ();

        // The index starts at 0 and the rank shown starts at 1. Index 0 shows as 1st, index 1 as
        // 2nd and index 2 as 3rd, each with its own color markup and a subscript suffix. Index 3
        // shows as plain "4".
        string rankStr = (index+1).ToString();
        if(index == 0)
        {
            rankStr = "[c600ff]"+rankStr+"[sub]st[/sub][-]";
        }
        else if(index == 1)
        {
            rankStr = "[ff9600]"+rankStr+"[sub]nd[/sub][-]";
        }
        else if(index == 2)
        {
            rankStr = "[00f0ff]"+rankStr+"[sub]rd[/sub][-]";
        }

        rankLabel.text = rankStr;
        nameLabel.text = name;
        // The value argument is written into the level label.
        levelLabel.text = value;
        classIcon.spriteName = "Layout/icon-"+classType.ConvertName();

        transform.FindChild("btn-check-info").GetComponent<EngagementCheckInfoButton>().m_ID = id;
    }
}
