/*
 * Keeps the player's save data in memory and in savedata.json under Unity's persistent data path.
 * The data is loaded the first time saveData is read, and every helper here goes through saveData,
 * so the file is always read before any of them changes it. UnlockCat and AddNewSavedLevel write
 * the file at once, while the stat counters and object unlocks change only memory until the next
 * SaveData. Achievement notifications appear as children of the current UI camera, but only when
 * both that camera and the prefab are set.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

// Saves, unlocks and achievement notifications.
public static class GameManager {
	public static GameObject currUICamera;
	public static GameObject achievementNotification;
	static GameSaveData save;
	static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

	static string SavePath { get { return Path.Combine(Application.persistentDataPath, "savedata.json"); } }

	// Read from the save file on first use; set to null to read the file again.
	public static GameSaveData saveData {
		get { if(save == null) Load(); return save; }
		set { save = value; }
	}

	static void Load() {
		// A missing file, or a file whose JSON is null, gives a fresh GameSaveData, and
		// AddMissingKeys runs in both cases. Malformed JSON makes Deserialize throw, and save
		// stays null.
		save = File.Exists(SavePath) ? JsonSerializer.Deserialize<GameSaveData>(File.ReadAllText(SavePath), jsonOptions) : null;
		if(save == null) save = new GameSaveData();
		save.AddMissingKeys();
	}

	public static void SaveData() {
		// CreateDirectory does nothing if the folder already exists; otherwise it creates the
		// folder so WriteAllText has somewhere to write.
		Directory.CreateDirectory(Application.persistentDataPath);
		// Reading saveData here loads the file first if nothing is in memory yet.
		File.WriteAllText(SavePath, JsonSerializer.Serialize(saveData, jsonOptions));
	}

	public static void CreateAchievementNotification(SteamStatsManager.Achievement ach) {
		string text = Localization.Get(ach.achievementID);
		Debug.Log("Achievement: " + text);
		// The achievement is logged even when no notification can be shown.
		if(achievementNotification == null || currUICamera == null) return;
		GameObject notif = NGUITools.AddChild(currUICamera, achievementNotification);
		UILabel label = notif.GetComponentInChildren<UILabel>();
		if(label != null) label.text = text;
		// The notification removes itself five seconds after it appears.
		Object.Destroy(notif, 5f);
	}

	public static void UnlockCat(string name) {
		if(saveData.unlockedCats.Contains(name)) return;
		saveData.unlockedCats.Add(name);
		SaveData();
	}

	// Unlocks one of the still-locked cats of the CatList (Resources "CatList").
	public static void UnlockRandomCat() {
		CatList catList = Resources.Load("CatList") as CatList;
		if(catList == null) return;
		List<string> locked = new List<string>();
		foreach(Cat c in catList.catList)
			if(c.locked && !saveData.unlockedCats.Contains(c.catName)) locked.Add(c.catName);
		// With int arguments, Random.Range never returns the upper bound, so the index always
		// falls inside the list. If no cat is locked, nothing happens.
		if(locked.Count > 0) UnlockCat(locked[Random.Range(0, locked.Count)]);
	}

	// "MrWhiskers" or "mr_whiskers" -> "Mr Whiskers"
	public static string FormatCatName(string name) {
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < name.Length; i++) {
			char c = name[i];
			// Trace for "mr_whiskers": m becomes M, r is kept, the underscore adds one space, and
			// w after that space becomes W. "MrWhiskers" gets its space from the uppercase W
			// instead. A run of separators adds a single space, and leading separators add none.
			if(c == '_' || c == ' ') { if(sb.Length > 0 && sb[sb.Length - 1] != ' ') sb.Append(' '); continue; }
			if(char.IsUpper(c) && sb.Length > 0 && sb[sb.Length - 1] != ' ') sb.Append(' ');
			sb.Append(sb.Length == 0 || sb[sb.Length - 1] == ' ' ? char.ToUpper(c) : c);
		}
		return sb.ToString().Trim();
	}

	// True only the first time an object name is seen.
	public static bool UnlockPhysObject(string name, string type) {
		// TryAdd returns false and keeps the stored type when the name is already present.
		return saveData.physObjs.TryAdd(name, type);
	}

	public static void AddNewSavedLevel(int levelType, int levelSeed) {
		saveData.savedLevels.Add(new SavedLevels.LevelData(levelType, levelSeed));
		SaveData();
	}

	/// <summary>
	/// These counters change only the in-memory data; they reach the file on the next SaveData.
	/// </summary>
	public static void MouseCaught() { saveData.statInts["MiceCaught"]++; }
	public static void LaserPointerCaught() { saveData.statInts["LaserPointersCaught"]++; }
	public static void CatToyPlayedWith() { saveData.statInts["CatToysPlayedWith"]++; }
}
