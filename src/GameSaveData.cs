using System;
using System.Collections.Generic;

// What GameManager keeps between runs: stats, unlocked cats, seen objects and saved levels.
[Serializable]
public class GameSaveData {
	public Dictionary<string, int> statInts = new Dictionary<string, int>();
	public Dictionary<string, float> statFloats = new Dictionary<string, float>();
	public List<string> unlockedCats = new List<string>();
	public Dictionary<string, string> physObjs = new Dictionary<string, string>();
	public List<SavedLevels.LevelData> savedLevels = new List<SavedLevels.LevelData>();

	static readonly string[] intKeys = {
		"TotalObjectsHit", "TotalMeows", "LevelsCompleted", "HighestObjective", "HighestLitterbox", "TutorialComplete",
		"MiceCaught", "LaserPointersCaught", "CatToysPlayedWith",
		"A_AFK_60", "A_AIRBORNE_3_SECONDS", "A_LITTERBOX_2000", "A_LITTERBOX_60_MINUTES", "A_MEOW_100", "A_MEOW_500",
		"A_MEWSEUM_COMPLETE", "A_NONE_TOPPLED", "A_NO_PAWS", "A_OBJECTIVE_10_LEVELS", "A_OBJECTIVE_2000",
		"A_OBJECTIVE_50_LEVELS", "A_OBJECTIVE_COMPLETE_90", "A_ONLY_ONE", "A_PLAYTIME_30", "A_SUPERMARKAT_COMPLETE",
		"A_TOPPLE_1000", "A_TOPPLE_20000", "A_TOPPLE_5000", "A_TUTORIAL_COMPLETE"
	};
	static readonly string[] floatKeys = { "TotalPlaytime", "LitterboxPlaytime", "ObjectivePlaytime" };

	public GameSaveData() { AddMissingKeys(); }

	// Every key the scripts index starts at 0 (also for a save written before a key existed).
	public void AddMissingKeys() {
		foreach(string k in intKeys) statInts.TryAdd(k, 0);
		foreach(string k in floatKeys) statFloats.TryAdd(k, 0f);
	}
}
