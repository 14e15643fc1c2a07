/*
 * Shows the arena reward for each rank tier and counts down to the next payout. UpdateRewardLabel
 * runs on each NOTIFICATION_ENGAGEMENT_UPDATE_REWARD_LABEL broadcast. It fills the nine tier
 * labels and starts a one-second countdown coroutine. When the countdown reaches zero,
 * RequestRefeshLeaderbroadReward fetches new rewards and broadcasts them, which runs
 * UpdateRewardLabel again and restarts the cycle.
 */
using UnityEngine;
using System.Collections;

public class EngagementReward : MonoBehaviour {
    public UILabel m_lb1st;
    public UILabel m_lb2nd;
    public UILabel m_lb3rd;
    public UILabel m_lb4To10;
    public UILabel m_lb11To20;
    public UILabel m_lb21To50;
    public UILabel m_lb51To100;
    public UILabel m_lb101To150;
    public UILabel m_lb151To200;

    public UILabel m_lbTimeCountDown;
    private int m_remainTime;

	void Start () {
        Messenger.AddListener<JSONObject>(Constants.NOTIFICATION_ENGAGEMENT_UPDATE_REWARD_LABEL, UpdateRewardLabel);
	}

    void UpdateRewardLabel(JSONObject rewardJSON)
    {
        // The keys reward1 to reward9 map in order to the tiers 1st, 2nd, 3rd, 4-10, 11-20, 21-50,
        // 51-100, 101-150 and 151-200.
        m_lb1st.text = "x"+rewardJSON["reward1"].f;
        m_lb2nd.text = "x"+rewardJSON["reward2"].f;
        m_lb3rd.text = "x"+rewardJSON["reward3"].f;
        m_lb4To10.text = "x"+rewardJSON["reward4"].f;
        m_lb11To20.text = "x"+rewardJSON["reward5"].f;
        m_lb21To50.text = "x"+rewardJSON["reward6"].f;
        m_lb51To100.text = "x"+rewardJSON["reward7"].f;
        m_lb101To150.text = "x"+rewardJSON["reward8"].f;
        m_lb151To200.text = "x"+rewardJSON["reward9"].f;

        m_remainTime = (int)rewardJSON["timeleft"].f;
        if(m_remainTime <= 0)
        {
            //time over, get new reward
            m_remainTime = ((int)rewardJSON["days"].f+1)*24*60*60;
        }

        // Every call starts a new countdown coroutine.
        StartCoroutine(CountDownTimer());
    }

    IEnumerator CountDownTimer()
    {
        // The count drops before it is shown. With a timeleft of 10, the first text reads 00:00:09
        // and the last reads 00:00:00.
        m_remainTime --;

        System.TimeSpan ts = System.TimeSpan.FromSeconds(m_remainTime);
        // Days are folded into the hours, so 90000 seconds shows as 25:00:00.
        m_lbTimeCountDown.text = Localization.Get("Reward:")+string.Format(" {0:D2}:{1:D2}:{2:D2}",ts.Hours+ts.Days*24,ts.Minutes,ts.Seconds);
        yield return new WaitForSeconds(1);

        // The coroutine runs itself again for each second until the count reaches zero, then it
        // asks for new rewards.
        if(m_remainTime>0)
            yield return StartCoroutine(CountDownTimer());
        else
            RequestRefeshLeaderbroadReward();
        
    }

    void RequestRefeshLeaderbroadReward()
    {
        MonoSingleton<ServerHelper>.Instance.GetArenaLeaderbroadReward((requestJSON, error) =>
        {
            if (error != null)
            {
                Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK,
                        Localization.Get("Connection to server failed"), () =>
                        {
                            RequestRefeshLeaderbroadReward();
                        });
                return;
            }
            
            if(requestJSON["status"].str != "success")
            {
                MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
                // A failed status is shown as the alert text, and dismissing the alert loads
                // MainMenu.
                Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, requestJSON["status"].str, ()=>
                                            {
                                                    Application.LoadLevel("MainMenu");
                                            });
                return;
            }
            Messenger.Broadcast<JSONObject>(Constants.NOTIFICATION_ENGAGEMENT_UPDATE_REWARD_LABEL, requestJSON["rewards"]);
        });
    }
}
