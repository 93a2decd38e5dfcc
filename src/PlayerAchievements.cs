using UnityEngine;
using System.Collections;

public class PlayerAchievements {

	[HideInInspector]public const int NO_ACHIEVEMENT = -1;
	protected static PlayerAchievements instance;

	public static PlayerAchievements getInstance () {
		if (instance == null) {
			instance = new PlayerAchievements ();
		}
		return instance;
	}

	// Signs in if needed, then reports the given achievement as complete.
	public IEnumerator signIn (int achievementID) {
		if (!Social.localUser.authenticated) {
			bool answered = false;
			Social.localUser.Authenticate ((bool success) => answered = true);
			while (!answered) {
				yield return null;
			}
		}
		if (Social.localUser.authenticated && achievementID != NO_ACHIEVEMENT) {
			Social.ReportProgress ("achievement_" + achievementID, 100.0, (bool success) => { });
		}
	}

	public void OpenAchievementsWindow () {
		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI ();
		} else {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					Social.ShowAchievementsUI ();
				}
			});
		}
	}
}
