/*
 * Loads the game's JSON configuration at startup. A coroutine fetches a manifest from the server,
 * reuses each listed file from persistent storage when its MD5 matches, and downloads and saves
 * the rest. It then hands a dictionary keyed by filename to a callback, which assigns each table
 * to the static model classes. A shared ServerHelper flag keeps this apart from other requests: it
 * is claimed before the first request and cleared only after the success callback. On a download
 * error the callback gets a null dictionary and an error string, and the user is offered a retry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.IO;

public class ConfigLoader : MonoBehaviour {

	void Start() {
		Screen.sleepTimeout = -1;
		Application.targetFrameRate = 60;
		MonoSingleton<LoadingHUD>.Instance.showHUD();
		StartCoroutine(DownloadFilesOrReadContent(delegate (Dictionary<string, JSONObject> jsonFiles, string error) {
			MonoSingleton<LoadingHUD>.Instance.hideHUD();
			if (error != null) {
				Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Localization.Get("Connection to server failed"), delegate {
					// The retry runs Start again, which shows the HUD and begins a fresh
					// coroutine, then asks LoginLogic to run its own Start.
					Start();
					GetComponent<LoginLogic>().SendMessage("Start");
				});
				return;
			}

			// Each key must be a path listed in the manifest's settings, because indexing the
			// dictionary with a missing key throws KeyNotFoundException.
			ModelCharacter.AllCharacterConfigs = jsonFiles["character_class_info.json"];
			ModelCharacter.CharacterExpArray = jsonFiles["character_class_level.json"];

			ModelSkill.AllActiveSkillConfigs = jsonFiles["skills_info.json"]["active_skills"];
			ModelSkill.AllPassiveSkillConfigs = jsonFiles["skills_info.json"]["passive_skills"];
			
			ModelItem.AllItemConfigs = jsonFiles["item_type.json"];
			ModelItem.LoadItemData();
			
			ModelEnemy.AllEnemyConfigs = jsonFiles["enemy.json"];
			ModelEnemy.AllBossConfigs = jsonFiles["boss.json"];
			
			ModelScene.AllSceneConfigs = jsonFiles["scene.json"];
			
			ModelItemInGame.PopulateItemInGame(jsonFiles["item_ingame.json"]);

			ModelLoginGift.PopulateLoginGift(jsonFiles["all_items.json"]["login_gift"]);
			
			ModelMiscItem.PopulateAllMaterial(jsonFiles["all_items.json"]["material"]);
			// Only the first element of the soul_stone array is passed.
			ModelMiscItem.PopulateSoulStone(jsonFiles["all_items.json"]["soul_stone"][0]);

			ModelBossStage.AllBossStageConfig = jsonFiles["boss_stage.json"];
		}));
	}

	public IEnumerator DownloadFilesOrReadContent(Action<Dictionary<string, JSONObject>, string> callback) {
		// Waits one frame at a time until no other ServerHelper request is in flight, then claims
		// the flag for itself.
		while (MonoSingleton<ServerHelper>.Instance.m_IsRequesting) {
			yield return null;
		}
		MonoSingleton<ServerHelper>.Instance.m_IsRequesting = true;

		string baseUrl = Constants.SERVER_URL + "/";
		Dictionary<string, JSONObject> jsonFiles = new Dictionary<string, JSONObject>();
		
		List<string> fileToBeDownloaded = new List<string>();
		
		
		WWW configFileWWW = new WWW(baseUrl + "_config_files");
		MonoSingleton<LoadingHUD>.Instance.setText(Localization.Get("Check data version..."));
		
		while (!configFileWWW.isDone) {
			yield return null;
		}

		if (configFileWWW.error != null) {
			callback.Invoke(null, configFileWWW.error);
			MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
			yield break;
		}
		JSONObject configFilesJSON = new JSONObject(configFileWWW.text);
		// game_version is a JSON number read as a float and truncated. A value above the build's
		// constant shows the new-version alert, whose action quits the app.
		int gameVersion = (int)configFilesJSON["game_version"].f;
		if (gameVersion > Constants.GAME_VERSION) {
			MonoSingleton<LoadingHUD>.Instance.hideHUD();
			MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
			Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, Constants.STRING_NEW_VERSION, delegate () {
				Application.Quit();
			});
		}
		
		ModelEvent.PopulateEvent(configFilesJSON["event"]);
		
		// Each settings entry gives a relative path in "url" and the expected MD5. The same string
		// serves as the local file name, the dictionary key and the suffix of the download URL.
		foreach (JSONObject fileJSON in configFilesJSON["settings"].list) {
			string filename = fileJSON["url"].str;
			string fileMD5 = fileJSON["md5"].str;
			
			// A path that would resolve outside persistent storage, such as "../x.json", aborts
			// the whole load.
			if (!IsInsidePersistentDataPath(filename)) {
				callback.Invoke(null, "Invalid file name: " + filename);
				MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
				yield break;
			}
			
			// not exist	=> download
			if (!File.Exists(Path.Combine(Application.persistentDataPath, filename))) {
				fileToBeDownloaded.Add(filename);
				continue;
			}
			
			// md5 not the same
			string localFileMD5 = Utils.Md5File(filename);
			// On a mismatch the file is queued for download, and the download overwrites the local
			// copy.
			if (localFileMD5 != fileMD5) {
				Debug.LogWarning(filename + " " + localFileMD5 + " " + fileMD5);
				fileToBeDownloaded.Add(filename);
				continue;
			}
			
			// read from file
			jsonFiles.Add(filename, new JSONObject(Utils.GetPersistentDataFromFile(filename)));
		}
		
		for (int i = 0; i < fileToBeDownloaded.Count; i++) {
			string fullPersistentPath = Path.Combine(Application.persistentDataPath, fileToBeDownloaded[i]);
			
			WWW download = new WWW(baseUrl + fileToBeDownloaded[i]);
			
			// The index is zero-based, so the first of three files reads "Download 0\3".
			MonoSingleton<LoadingHUD>.Instance.setText("Download " + i + "\\" + fileToBeDownloaded.Count);
			while (!download.isDone) {
				yield return null;
			}
			if (download.error != null) {
				callback.Invoke(null, download.error);
				MonoSingleton<ServerHelper>.Instance.ForceStopRequesting = true;
				yield break;
			}
			File.WriteAllBytes(fullPersistentPath, download.bytes);
			jsonFiles.Add(fileToBeDownloaded[i], new JSONObject(download.text));
		}
		// The banner is optional: if it fails, MainMenuBanner.BannerImageWWW is simply left unset
		// and the success callback still runs.
		WWW www = new WWW(Constants.SERVER_URL + "/banner.jpg");
		while (!www.isDone) {
			yield return null;
		}
		if (www.error == null) {
			MainMenuBanner.BannerImageWWW = www;
		}
		callback.Invoke(jsonFiles, null);
		MonoSingleton<ServerHelper>.Instance.m_IsRequesting = false;
	}

	/// <summary>
	/// Resolves filename against the persistent data path and accepts it only if the result still
	/// starts with that base plus a trailing separator. The separator stops a sibling folder such
	/// as "...dataX" from matching "...data". Null, empty, or any input that makes GetFullPath
	/// throw returns false.
	/// </summary>
	private static bool IsInsidePersistentDataPath(string filename) {
		if (string.IsNullOrEmpty(filename)) {
			return false;
		}
		try {
			string basePath = Path.GetFullPath(Application.persistentDataPath);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString())) {
				basePath += Path.DirectorySeparatorChar;
			}
			string fullPath = Path.GetFullPath(Path.Combine(basePath, filename));
			return fullPath.StartsWith(basePath, StringComparison.Ordinal);
		} catch (Exception) {
			return false;
		}
	}
}
