using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 5, 7, 20: pause menu and its buttons, RoomManager's public calls, debug keys.
public class PauseAndCallsTests {
	[Fact]
	public void EscapePausesAndEscapeResumes() {
		RoomManager rm = Play.Level();
		Play.Seconds(1);
		Play.Key(KeyCode.Escape);
		float timer = rm.gameTimer;
		Assert.Equal(GameStates.PAUSED, rm.currGameState);
		Assert.Equal(0, Time.timeScale);
		Assert.True(rm.playerUI.pausePanel.activeSelf);
		Assert.False(rm.playerUI.HUDPanel.activeSelf);
		Play.Seconds(2);
		Assert.Equal(timer, rm.gameTimer, 2);
		Play.Key(KeyCode.Escape);
		Assert.Equal(GameStates.MAIN, rm.currGameState);
		Assert.Equal(1, Time.timeScale);
		Assert.False(rm.playerUI.pausePanel.activeSelf);
		Assert.True(rm.playerUI.HUDPanel.activeSelf);
		Play.Seconds(1);
		Assert.True(rm.gameTimer < timer - 0.9f);
		Play.NoErrors();
	}

	// Quit (pause menu) and Continue to the main menu (end screen) both save the playtime and load the menu
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void QuitAndMainMenuSavePlaytimeAndLoadMenu(bool quit) {
		RoomManager rm = Play.Level();
		Play.Seconds(3);
		if(quit) {
			Play.Key(KeyCode.Escape);
			Play.Click(rm.playerUI.quitButton);
		} else {
			rm.gameTimer = 0.01f;
			for(int i = 0; i < 1000 && rm.currGameState != GameStates.END; i++) Play.Frames(1);
			Play.Click(rm.playerUI.endGameNextButton);
		}
		Play.Frames(1);
		Assert.Equal("MainMenuNewTest", Application.loadedLevelName);
		Assert.Equal(0, Application.loadedLevel);
		GameManager.saveData = null;
		Assert.InRange(GameManager.saveData.statFloats["TotalPlaytime"], 2.9f, 3.2f);
		Play.NoErrors();
	}

	[Fact]
	public void SaveLevelStoresBuildingAndSeedAndGreysButton() {
		RoomManager rm = Play.Level();
		Play.Key(KeyCode.Escape);
		Play.Click(rm.playerUI.saveLevelButton);
		GameManager.saveData = null;
		SavedLevels.LevelData saved = Assert.Single(GameManager.saveData.savedLevels);
		Assert.Equal(LevelManager.currBuilding.buildingIndex, saved.levelType);
		Assert.Equal(LevelManager.actualSeed, saved.levelSeed);
		Assert.False(rm.playerUI.saveLevelButton.GetComponent<UIButton>().isEnabled);
		Assert.Equal(Localization.Get("Saved"), rm.playerUI.saveLevelButton.GetComponentInChildren<UILabel>().text);
		Play.NoErrors();
	}

	// An empty pool is refilled from the UpgradeList and the collectible spawns with its indicator
	[Theory]
	[InlineData(0, "NewUpgrade")]
	[InlineData(1, "PowerUp")]
	public void SpawnCollectibleRefillsEmptyPoolAndShowsIndicator(int type, string text) {
		RoomManager rm = Play.Level();
		LevelManager.upgradePoolCommon.Clear();
		LevelManager.powerUpPool.Clear();
		List<GameObject> list = type == 0 ? rm.upgradeList.upgradesCommon : rm.upgradeList.powerUps;
		Vector3 at = rm.playerObj.transform.position + new Vector3(3, 0, 0);
		GameObject coll = rm.SpawnCollectible(at, null, type, true);
		Assert.Equal(list.Count - 1, (type == 0 ? LevelManager.upgradePoolCommon : LevelManager.powerUpPool).Count);
		Collectible c = coll.GetComponent<Collectible>();
		Assert.Contains(list, p => p.GetComponent<Collectible>().collName == c.collName);
		Assert.Equal(type, c.collType);
		Assert.Equal("Collectibles", coll.transform.parent.name);
		UIIndicator ind = Play.All<UIIndicator>(true).FirstOrDefault(i => i.target == coll.transform);
		Assert.Equal(Localization.Get(text), ind.GetComponent<UILabel>().text);
		Play.Frames(1);
		Assert.Equal(0, Vector3.Distance(coll.transform.position + new Vector3(0, 0.75f, 0), ind.transform.position), 3);
		Play.NoErrors();
	}

	[Fact]
	public void AddBonusLevelInsertsBuildingAfterCurrentAndGrowsTally() {
		RoomManager rm = Play.Level();
		int levels = LevelManager.numLevelsInProg, progs = LevelManager.currProg.Count;
		Building bonus = Object.Instantiate(Resources.Load("Buildings/Museum") as Building);
		bonus.bonusLevel = true;
		rm.AddBonusLevel(bonus);
		Building next = LevelManager.currProg[LevelManager.progInd + 1];
		Assert.True(next.bonusLevel);
		Assert.Equal("Museum", next.buildingName);
		Assert.NotSame(bonus, next);
		Assert.Equal(progs + 1, LevelManager.currProg.Count);
		Assert.Equal(levels + 1, LevelManager.numLevelsInProg);
		Assert.Equal(levels + 1, LevelManager.currProgNames.Count);
		Assert.Equal(levels + 1, LevelManager.levelScores.Count);
		Assert.Equal(Localization.Get("LvMuseum"), LevelManager.currProgNames[LevelManager.completedBuildings + 1]);
		Play.NoErrors();
	}

	// A power-up picked up over an earlier upgrade changes the modifiers and time scale; expiry reverts both
	[Fact]
	public void PowerUpExpiryRevertsModifiersAndTimeScale() {
		RoomManager rm = Play.Level();
		LevelManager.modMove = 1;
		GameObject slowMo = rm.upgradeList.powerUps.First(p => p.name == "PowerUpSlowMo");
		rm.SpawnCollectible(rm.playerObj.transform.position - new Vector3(0, 0.5f, 0), slowMo, 1, true);
		Play.Frames(2);
		Assert.True(rm.hasPowerUp);
		Assert.Equal(3, LevelManager.modMove);
		Assert.Equal(0.5f, Time.timeScale);
		Play.Seconds(2 * 20 + 1);
		Assert.False(rm.hasPowerUp);
		Assert.Equal(1, LevelManager.modMove);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, LevelManager.currTimeScale);
		Assert.Equal(0.2f, rm.playerUI.statMoveBar.value, 3);
		Play.NoErrors();
	}

	// T adds a minute to the level timer in the editor or a debug build, and does nothing in a release build
	[Theory]
	[InlineData(false, false, 0)]
	[InlineData(true, false, 60)]
	[InlineData(false, true, 60)]
	public void DebugKeyWorksOnlyInDebugBuilds(bool editor, bool debug, float added) {
		RoomManager rm = Play.Level();
		Application.isEditor = editor;
		Debug.isDebugBuild = debug;
		try {
			float before = rm.gameTimer;
			Play.Key(KeyCode.T);
			Assert.Equal(before + added - 0.04f, rm.gameTimer, 2);
		} finally { Debug.isDebugBuild = false; }
		Play.NoErrors();
	}

	// mm:ss above 30 seconds, mm:ss.hh at 30 or under; minutes within the hour
	[Theory]
	[InlineData(125.4f, "02:05")]
	[InlineData(179.6f, "02:59")]
	[InlineData(30.5f, "00:30")]
	[InlineData(30f, "00:30.00")]
	[InlineData(12.345f, "00:12.35")]
	[InlineData(3725f, "02:05")]
	public void GetTimeStringFormats(float t, string expected) {
		RoomManager rm = Play.Level();
		Assert.Equal(expected, rm.GetTimeString(t));
	}
}
