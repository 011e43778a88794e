// Stand-ins for Google Play game services (sign-in, cloud save, achievements, leaderboards) and
// Google Play's expansion-file downloader. Sign-in can't be had here: the player is never signed in
// and every call that needs it reports failure. The sign-in reminder flag is kept in PlayerPrefs.
using System;
using System.IO;
using UnityEngine;

public class GooglePlayServicesManager
{
	static GooglePlayServicesManager instance;
	public static Action<bool> onSignInGPGResult, onLoadFromCloudResult, onSaveToCloudResult;

	public static GooglePlayServicesManager Instance() { return instance ?? (instance = new GooglePlayServicesManager()); }
	public void GooglePlayGameServicesInit() { }
	public bool isLoggedIn() { return false; }
	public bool isGPGReminderOn() { return PlayerPrefs.GetInt("GPGReminder", 1) == 1; }
	public void setGPGReminderActive(bool active) { PlayerPrefs.SetInt("GPGReminder", active ? 1 : 0); }
	public string getPlayerName() { return ""; }
	public void signIn() { Debug.Log("Google Play games: sign-in failed (no service here)"); if (onSignInGPGResult != null) onSignInGPGResult(false); }
	public void saveToCloud() { if (onSaveToCloudResult != null) onSaveToCloudResult(false); }
	public void loadFromCloud() { if (onLoadFromCloudResult != null) onLoadFromCloudResult(false); }
}

/// <summary>
/// Achievements and leaderboards: nothing is sent, as the player is never signed in, and no
/// achievement changes. The game's 41 achievements (UIBattleResult reads that many).
/// </summary>
public class GameCenterScript
{
	public class Achievement { public string title = "", desc = ""; }
	public static GameCenterScript Instance = new GameCenterScript();
	public int[] achievementsChange = new int[41];
	public Achievement[] achievementsList = new Achievement[41];
	public void Submit() { }
	public void ShowAchievements() { }
	public void ShowLeaderBoard() { }
}

/// <summary>The expansion file is looked for in the player's data folder; fetching one is not possible here.</summary>
public static class GooglePlayDownloader
{
	public const string MainFileName = "main.obb";
	public static string GetExpansionFilePath() { return Application.persistentDataPath; }
	public static string GetMainOBBPath(string expansionPath)
	{
		string path = Path.Combine(expansionPath, MainFileName);
		return File.Exists(path) ? path : null;
	}
	public static string GetPatchOBBPath(string expansionPath)
	{
		string path = Path.Combine(expansionPath, "patch.obb");
		return File.Exists(path) ? path : null;
	}
	public static void FetchOBB() { Debug.Log("GooglePlayDownloader: no download service here"); }
}
