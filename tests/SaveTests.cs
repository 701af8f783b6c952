using System.Linq;
using UnityEngine;
using Xunit;

// Save data and achievements (GameManager, SteamStatsManager, the Steam stand-in off and on).
public class SaveTests {
	static RoomManager Level(bool steam = false) {
		RoomManager rm = Play.Level(4);
		foreach(SteamStatsManager.Achievement a in SteamStatsManager.AchievementList) a.achievementAchieved = false;
		if(steam) SteamManager.StartForTest("Tester");
		return rm;
	}

	// Knocks one more object over, as the object counts itself on landing.
	static string Knock() {
		PhysObj p = EngineHost.Objects.Select(g => g.GetComponent<PhysObj>()).First(o => o != null && !o.hasBeenCounted);
		p.CountObject(1);
		return p.name.Replace("(Clone)", "");
	}

	static int Shown(string achievement) {
		return GameManager.currUICamera.GetComponentsInChildren<UILabel>().Count(l => l.text == Localization.Get(achievement));
	}

	[Fact]
	public void ThousandthObjectSetsFlagNotifiesAndUnlocksACatOnce() {
		Level();
		GameManager.saveData.statInts["TotalObjectsHit"] = 998;
		Knock();
		Assert.Equal(0, GameManager.saveData.statInts["A_TOPPLE_1000"]);
		Assert.Equal(0, Shown("A_TOPPLE_1000"));
		Knock();
		Assert.Equal(1, GameManager.saveData.statInts["A_TOPPLE_1000"]);
		Assert.Equal(1, Shown("A_TOPPLE_1000"));
		Assert.Equal(new[] { "Magoo" }, GameManager.saveData.unlockedCats);
		Knock();
		Play.Frames(1);
		Assert.Equal(1, Shown("A_TOPPLE_1000"));
		Assert.Single(GameManager.saveData.unlockedCats);
		Assert.Equal(1000 + 1, GameManager.saveData.statInts["TotalObjectsHit"]);
		Play.NoErrors();
	}

	// The local flag is set either way; Steam hears of the achievement only while it runs.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TwentyThousandthObjectReachesSteamOnlyWhenRunning(bool steam) {
		Level(steam);
		GameManager.saveData.statInts["TotalObjectsHit"] = 19999;
		GameManager.saveData.statInts["A_TOPPLE_1000"] = GameManager.saveData.statInts["A_TOPPLE_5000"] = 1;
		Knock();
		Assert.Equal(1, GameManager.saveData.statInts["A_TOPPLE_20000"]);
		Assert.Equal(1, Shown("A_TOPPLE_20000"));
		Assert.Equal(steam, SteamStatsManager.AchievementList[3].achievementAchieved);
		Assert.Equal(steam ? new[] { "SetAchievement A_TOPPLE_20000", "StoreStats" } : new string[0], SteamManager.Calls.Where(c => !c.StartsWith("Upload")).ToArray());
		Play.NoErrors();
	}

	// Two runs sharing the save folder: what the first saves (from the pause menu's save-level
	// button, which its preview labels and which then greys) the second reads back, and its own
	// counts add to it.
	[Fact]
	public void SavedStatsObjectsAndLevelsCarryIntoTheNextRun() {
		RoomManager rm = Level();
		string folder = Application.persistentDataPath, first = Knock();
		Play.Key(KeyCode.Escape);
		Assert.Equal(LevelManager.actualSeed.ToString(), rm.playerUI.saveLevelPreview.GetComponent<SavedLevelButton>().seedLabel.text);
		Play.Click(rm.playerUI.saveLevelButton);
		Assert.False(rm.playerUI.saveLevelButton.GetComponent<UIButton>().isEnabled);
		Assert.Equal(Localization.Get("Saved"), rm.playerUI.saveLevelButton.GetComponentInChildren<UILabel>().text);
		int building = LevelManager.currBuilding.buildingIndex;

		GameManager.saveData = null;
		Scenes.Start("ProceduralGeneration");
		Application.persistentDataPath = folder;
		LevelManager.setSeed = true;
		LevelManager.litterboxSeed = 5;
		rm = Play.Run();
		Assert.Equal(1, GameManager.saveData.statInts["TotalObjectsHit"]);
		Assert.True(GameManager.saveData.physObjs.ContainsKey(first));
		Knock();
		Play.Key(KeyCode.Escape);
		Play.Click(rm.playerUI.saveLevelButton);

		GameManager.saveData = null;
		Assert.Equal(2, GameManager.saveData.statInts["TotalObjectsHit"]);
		Assert.Equal(new[] { 4, 5 }, GameManager.saveData.savedLevels.Select(l => l.levelSeed));
		Assert.Equal(building, GameManager.saveData.savedLevels[0].levelType);
		Play.NoErrors();
	}
}
