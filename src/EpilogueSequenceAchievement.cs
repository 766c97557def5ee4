/*
 * Receives the UnlockAchievements message and awards its configured Steam achievement, but only
 * while its object is active in the hierarchy.
 */
using UnityEngine;

public class EpilogueSequenceAchievement : MonoBehaviour {
	public SteamStatsAndAchievements.AchievementName achievementToUnlock = SteamStatsAndAchievements.AchievementName.AdrienFoisEnding_1;

	public void UnlockAchievements() {
		if (this.gameObject.activeInHierarchy) {
			SteamStatsAndAchievements.AwardAchievement(achievementToUnlock);
		}
	}
}
