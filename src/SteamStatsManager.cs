/*
 * Builds the list of 33 achievements once, when the class is first used. Unlocking marks an
 * achievement as achieved locally and passes it on to Steam when Steamworks is running. An index
 * with no entry in namedIDs gets a placeholder ID made of "ACH_" and the index.
 */
using System.Collections.Generic;
using Steamworks;

// The game's achievements and the Steam stats/leaderboard handles.
public static class SteamStatsManager {
	public class Achievement {
		public string achievementID;
		public bool achievementAchieved;
		public Achievement(string id) { achievementID = id; }
	}

	static readonly Dictionary<int, string> namedIDs = new Dictionary<int, string> {
		{0, "A_TUTORIAL_COMPLETE"}, {1, "A_TOPPLE_1000"}, {2, "A_TOPPLE_5000"}, {3, "A_TOPPLE_20000"},
		{4, "A_OBJECTIVE_2000"}, {5, "A_LITTERBOX_2000"}, {6, "A_OBJECTIVE_10_LEVELS"}, {7, "A_OBJECTIVE_50_LEVELS"},
		{8, "A_LITTERBOX_60_MINUTES"}, {9, "A_PLAYTIME_30"}, {10, "A_MEWSEUM_COMPLETE"}, {11, "A_SUPERMARKAT_COMPLETE"},
		{23, "A_OBJECTIVE_COMPLETE_90"}, {24, "A_AIRBORNE_3_SECONDS"}, {26, "A_NO_PAWS"}, {28, "A_MEOW_100"},
		{29, "A_MEOW_500"}, {30, "A_ONLY_ONE"}, {31, "A_NONE_TOPPLED"}, {32, "A_AFK_60"}
	};

	public static List<Achievement> AchievementList = CreateList();
	// The user's stats arrive from Steam once it is running.
	public static bool statsValid { get { return SteamManager.Initialized; } }
	public static SteamLeaderboard_t objectiveLeaderboard;

	static List<Achievement> CreateList() {
		List<Achievement> l = new List<Achievement>();
		for(int i = 0; i < 33; i++)
			l.Add(new Achievement(namedIDs.TryGetValue(i, out string id) ? id : "ACH_" + i));
		return l;
	}

	public static void UnlockAchievement(Achievement ach) {
		// The local flag is set even when Steam is not running.
		ach.achievementAchieved = true;
		if(SteamManager.Initialized) {
			SteamUserStats.SetAchievement(ach.achievementID);
			// SetAchievement only changes the client's copy; StoreStats uploads the change to
			// Steam.
			SteamUserStats.StoreStats();
		}
	}
}
