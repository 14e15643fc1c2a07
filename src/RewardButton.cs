/*
 * Handles a result-screen button whose action is chosen by the m_Function string: retry, return to
 * a mode-specific scene, revive for gems, go to the next boss stage, or send a friend request. The
 * map and next actions set Global.nextScene and then load the "Loading" scene. Retry loads
 * "Loading" without changing nextScene.
 */
using UnityEngine;
using System;

public class RewardButton : MonoBehaviour {
	public string		m_Function;
	public int			m_FriendIndex;

	void OnEnable() {
		// Re-enables the collider on every enable, since the "next" action switches it off to
		// block repeated clicks.
		if( collider.enabled == false )
			collider.enabled = true;
	}

	void OnSelect() {
		if( m_Function == "retry" ) {
			Application.LoadLevelAsync( "Loading" );
		} else if( m_Function == "map" ) {
			if( MonoSingleton<GameScene>.Instance.Mode == GameMode.Arena ) {
				Global.nextScene = "Engagement";
			} else if( MonoSingleton<GameScene>.Instance.Mode == GameMode.World ) {
				Global.nextScene = "Map";
			} else if( MonoSingleton<GameScene>.Instance.Mode == GameMode.Coop ) {
				Global.nextScene = "BossCave";
			} else {
                // Any mode other than Arena, World or Coop returns to the main menu.
                Global.nextScene = "MainMenu";
            }

			Global.DestroyLoadingImmediate = false;
			Application.LoadLevelAsync( "Loading" );
		} else if( m_Function == "revive" ) {
			Messenger.Broadcast<string, Action>( Constants.NOTIFICATION_SHOW_ALERT_YESNO_CALLBACK, string.Format( Localization.Get( "Revive message" ), MonoSingleton<RewardSystem>.Instance.ReviveGem ), delegate {
				MonoSingleton<RewardSystem>.Instance.Revive() ;
			} );
		} else if( m_Function == "next" ) {
            collider.enabled = false;
			// Reloads boss stage data for the order after the current one before switching to the
			// co-op game scene.
			ModelBossStage.ReloadBossStageData( ModelBossStage.BossStage.Order + 1 );
			Global.nextScene = "Game-Coop";
			Application.LoadLevelAsync( "Loading" );
		} else if( m_Function == "addfriend" ) {
			RequestFriend();
		}
	}

	private void RequestFriend() {
		// The ally is picked from ModelAlly by m_FriendIndex. On success this button hides and
		// that ally is flagged as friend or requested.
		MonoSingleton<ServerHelper>.Instance.SendFriendRequest( Account.Instance.CurrentCharacter.CharacterID, ModelAlly.Instance.Allies[m_FriendIndex].Name, (JSONObject requestJSON, string error) => {
			if( error != null ) {
				Messenger.Broadcast<string, System.Action>( Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get( "Connection to server failed" ), () => { RequestFriend(); } );
				return;
			}
			
			if( requestJSON["status"].str != "success" ) {
				MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
				Messenger.Broadcast<string>( Constants.NOTIFICATION_SHOW_ALERT_NOTICE, requestJSON["errors"].str );
				return;
			}

			Messenger.Broadcast<string>( Constants.NOTIFICATION_SHOW_ALERT_NOTICE, Localization.Get( "Friend Request Sent" ) );
			this.gameObject.SetActive( false );
			ModelAlly.Instance.Allies[m_FriendIndex].isFriendOrRequested = true;
		});
	}
}
