/*
 * Connects game events to the social platform's achievements and keeps each achievement's local
 * progress in PlayerPrefs, keyed by the enum value's name. Awake builds two lookups: one maps
 * every enum value to its platform id, the other maps the incremental achievements to their target
 * step counts. ReportIncrementalProgress sends a step increment through Google Play Games and, on
 * success, advances the stored count and raises an analytics event when that count first reaches
 * the target. ReportUnlockedAchievement reports full progress and raises the event only if no key
 * was stored before the call. Both report methods return at once while the local user is not
 * authenticated.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public enum EAchivement
{
	COMPLETE_10_BETS_20_PALS, COMPLETE_20_BETS_15_PALS, COMPLETE_10_BETS_12_PALS,
	COMPLETE_1_BET_100_CANDY, HAVE_10_PALS, HAVE_20_PALS, FINISH_LEVEL_20_PALS,
	UPGRADE_DEFENDER_LEVEL_4, UPGRADE_SCORER_LEVEL_4, UPGRADE_ATTACKER_LEVEL_4,
	UPGRADE_COLLECTOR_LEVEL_4, GAIN_3_STARS_SCHOOL, GAIN_3_STARS_AMUSEMENT,
	GAIN_3_STARS_CIRCUS, GAIN_3_STARS_12_LEVELS, COLLECT_100000_CANDY,
	COLLECT_1000000_CANDY, PURCHASE_30_BUFFS, UNLOCK_ALL_PALS, SPEND_50000_CANDY 
}

public class AchievementManager : MonoSingleton<AchievementManager>
{
	/// <summary>
	/// Filled in Awake with all twenty enum values; GetIdFromAchievement logs a missing value and
	/// returns an empty string for it.
	/// </summary>
	private Dictionary<EAchivement, string> achievementIdDict;
	/// <summary>
	/// Holds targets for the incremental achievements only; GetStepsFromAchievement returns 0 for
	/// any other value.
	/// </summary>
	private Dictionary<EAchivement, int> achievementStepDict;

	/// <summary>
	/// The report methods read both dictionaries without a null check, so they must be built here
	/// before any report is made.
	/// </summary>
	void Awake ()
	{
		achievementIdDict = new Dictionary<EAchivement, string> ();
		achievementStepDict = new Dictionary<EAchivement, int> ();
		SetupAchievementsIds ();
		SetupAchievementSteps ();
	}

	#region Dictionary Setup
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so each enum value can appear once here.
	/// </summary>
	private void SetupAchievementsIds ()
	{
		achievementIdDict.Add (EAchivement.COMPLETE_10_BETS_20_PALS, "<ACHIEVEMENT_ID_01>");
		achievementIdDict.Add (EAchivement.COMPLETE_20_BETS_15_PALS, "<ACHIEVEMENT_ID_02>");
		achievementIdDict.Add (EAchivement.COMPLETE_10_BETS_12_PALS, "<ACHIEVEMENT_ID_03>");
		achievementIdDict.Add (EAchivement.COMPLETE_1_BET_100_CANDY, "<ACHIEVEMENT_ID_04>");
		achievementIdDict.Add (EAchivement.HAVE_10_PALS, "<ACHIEVEMENT_ID_05>");
		achievementIdDict.Add (EAchivement.HAVE_20_PALS, "<ACHIEVEMENT_ID_06>");
		achievementIdDict.Add (EAchivement.FINISH_LEVEL_20_PALS, "<ACHIEVEMENT_ID_07>");
		achievementIdDict.Add (EAchivement.UPGRADE_DEFENDER_LEVEL_4, "<ACHIEVEMENT_ID_08>");
		achievementIdDict.Add (EAchivement.UPGRADE_SCORER_LEVEL_4, "<ACHIEVEMENT_ID_09>");
		achievementIdDict.Add (EAchivement.UPGRADE_ATTACKER_LEVEL_4, "<ACHIEVEMENT_ID_10>");
		achievementIdDict.Add (EAchivement.UPGRADE_COLLECTOR_LEVEL_4, "<ACHIEVEMENT_ID_11>");
		achievementIdDict.Add (EAchivement.GAIN_3_STARS_SCHOOL, "<ACHIEVEMENT_ID_12>");
		achievementIdDict.Add (EAchivement.GAIN_3_STARS_AMUSEMENT, "<ACHIEVEMENT_ID_13>");
		achievementIdDict.Add (EAchivement.GAIN_3_STARS_CIRCUS, "<ACHIEVEMENT_ID_14>");
		achievementIdDict.Add (EAchivement.GAIN_3_STARS_12_LEVELS, "<ACHIEVEMENT_ID_15>");
		achievementIdDict.Add (EAchivement.COLLECT_100000_CANDY, "<ACHIEVEMENT_ID_16>");
		achievementIdDict.Add (EAchivement.COLLECT_1000000_CANDY, "<ACHIEVEMENT_ID_17>");
		achievementIdDict.Add (EAchivement.PURCHASE_30_BUFFS, "<ACHIEVEMENT_ID_18>");
		achievementIdDict.Add (EAchivement.UNLOCK_ALL_PALS, "<ACHIEVEMENT_ID_19>");
		achievementIdDict.Add (EAchivement.SPEND_50000_CANDY, "<ACHIEVEMENT_ID_20>");
	}

	private void SetupAchievementSteps ()
	{
		achievementStepDict.Add (EAchivement.COMPLETE_10_BETS_20_PALS, 10);
		achievementStepDict.Add (EAchivement.COMPLETE_20_BETS_15_PALS, 20);
		achievementStepDict.Add (EAchivement.COMPLETE_10_BETS_12_PALS, 10);
		achievementStepDict.Add (EAchivement.GAIN_3_STARS_12_LEVELS, 12);
		achievementStepDict.Add (EAchivement.COLLECT_100000_CANDY, 10000);
		achievementStepDict.Add (EAchivement.COLLECT_1000000_CANDY, 10000);
		achievementStepDict.Add (EAchivement.PURCHASE_30_BUFFS, 30);
		achievementStepDict.Add (EAchivement.SPEND_50000_CANDY, 10000);
	}
	#endregion

	private string GetIdFromAchievement (EAchivement achievement)
	{
		if (achievementIdDict.ContainsKey (achievement)) {
			return achievementIdDict [achievement];
		} else {
			Debug.Log ("Achievement: " + achievement.ToString () + " not found in dictionary");
			return string.Empty;
		}
	}

	/// <summary>
	/// A result of 0 makes the below-target test in ReportIncrementalProgress false for any
	/// non-negative stored count, so an achievement with no target never stores steps or raises the
	/// unlock event.
	/// </summary>
	private int GetStepsFromAchievement (EAchivement achievement)
	{
		if (achievementStepDict.ContainsKey (achievement)) {
			return achievementStepDict [achievement];
		} else {
			Debug.Log ("Achievement: " + achievement.ToString () + " not found in dictionary");
			return 0;
		}
	}

	public void ReportIncrementalProgress (EAchivement achievement, int completedSteps)
	{
		if (!Social.localUser.authenticated) {
			return;
		}
		Debug.Log ("Reporting increment in achievement: " + achievement.ToString () + " for: " + completedSteps);
		// Stays 0 when this achievement has no stored key yet.
		int currentSteps = 0;
		// The stored count is read here and again in the callback; the request cast below throws
		// if the active social platform is not PlayGamesPlatform.
		if (PlayerPrefs.HasKey (achievement.ToString ())) {
			currentSteps = PlayerPrefs.GetInt (achievement.ToString ());
		}
		((PlayGamesPlatform)Social.Active).IncrementAchievement (GetIdFromAchievement (achievement), completedSteps, success => {
			// Nothing is stored on failure, so the local count only advances for increments the
			// platform accepted.
			if (success) {
				Debug.Log ("Reporting was successful");
				// Read again: another report may have stored its steps since this one was sent.
				currentSteps = PlayerPrefs.GetInt (achievement.ToString (), currentSteps);
				Debug.Log (string.Format ("Steps: {0}/{1}", currentSteps, GetStepsFromAchievement (achievement)));
				// Example: target 10, stored 8, increment 3. Since 8 < 10 the count becomes 11,
				// which is at least 10, so the event fires and 11 is stored. A later report finds
				// 11 not below 10 and changes nothing.
				if (currentSteps < GetStepsFromAchievement (achievement)) {
					currentSteps += completedSteps;
					if (currentSteps >= GetStepsFromAchievement (achievement)) {
						// For example, HAVE_10_PALS gives the event name "have_10_pals_unlocked".
						string finalEvent = string.Format ("{0}_unlocked", achievement.ToString ().ToLower ());
						MonoSingleton<UpsightService>.Instance.ReportEvent (finalEvent, 1,
							"user_actions", "game_progress", "achievements");
					}
					PlayerPrefs.SetInt (achievement.ToString (), currentSteps);
					PlayerPrefs.Save ();
				}
			}
		});
	}

	/// <summary>
	/// Reports a unlocked one-time only achievement to GPGS
	/// </summary>
	/// <param name="achievement">Achievement.</param>
	public void ReportUnlockedAchievement (EAchivement achievement)
	{
		if (!Social.localUser.authenticated) {
			return;
		}
		Debug.Log ("Reporting achievement unlocked: " + achievement.ToString ());
		// Read before the request, so the unlock event depends on whether this device had already
		// stored this achievement's key.
		bool alreadyUnlocked = PlayerPrefs.HasKey (achievement.ToString ());
		if (!Social.localUser.authenticated) {
			return;
		}
		Social.ReportProgress (GetIdFromAchievement (achievement), 100.0f, (bool success) => {
			if (success) {
				Debug.Log ("Reporting was successful");
				// Stores 1 after every successful report, so later calls find the key and skip the
				// event.
				PlayerPrefs.SetInt (achievement.ToString (), 1);
				PlayerPrefs.Save ();
				if(!alreadyUnlocked)
				{
					string finalEvent = string.Format ("{0}_unlocked", achievement.ToString ().ToLower ());
					MonoSingleton<UpsightService>.Instance.ReportEvent (finalEvent, 1,
						"user_actions", "game_progress", "achievements");
				}
			}
		});
	}

	/// <summary>
	/// Shows the leaderboards.
	/// </summary>
	public void ShowLeaderboards ()
	{
		// Logs an analytics event with an empty last category before opening the platform UI.
		MonoSingleton<UpsightService>.Instance.ReportEvent ("leaderboards_opened", 1,
			"user_actions", "ui_flow", string.Empty);
		Social.ShowLeaderboardUI ();
	}

	/// <summary>
	/// Shows the achievements.
	/// </summary>
	public void ShowAchievements ()
	{
		MonoSingleton<UpsightService>.Instance.ReportEvent ("achievements_opened", 1,
			"user_actions", "ui_flow", string.Empty);
		Social.ShowAchievementsUI ();
	}
}
