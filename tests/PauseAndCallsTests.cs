using System.Linq;
using UnityEngine;
using Xunit;

// Pause menu and its buttons, RoomManager's public calls, debug keys.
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

	// Quit (pause menu) saves the playtime and loads the menu
	[Fact]
	public void QuitSavesPlaytimeAndLoadsMenu() {
		RoomManager rm = Play.Level();
		Play.Seconds(3);
		Play.Key(KeyCode.Escape);
		Play.Click(rm.playerUI.quitButton);
		Play.Frames(1);
		Assert.Equal("MainMenuNewTest", Application.loadedLevelName);
		Assert.Equal(0, Application.loadedLevel);
		GameManager.saveData = null;
		Assert.InRange(GameManager.saveData.statFloats["TotalPlaytime"], 2.9f, 3.2f);
		Play.NoErrors();
	}

	// Options shows the saved values; a changed volume is heard at once and kept
	[Fact]
	public void OptionsShowSavedValuesAndAVolumeChangeIsAppliedAndSaved() {
		RoomManager rm = Play.Start("ProceduralGeneration");
		PlayerPrefs.SetInt("MusicVolume", 7);
		PlayerPrefs.SetInt("CrouchToggle", 1);
		Play.Run();
		Play.Key(KeyCode.Escape);
		Play.Click(rm.playerUI.optionsButton);
		OptionsPanel op = rm.playerUI.optionsPanelDesktop.GetComponent<OptionsPanel>();
		Assert.Equal(("7", Localization.Get("On")), (op.musicLabel.text, op.crouchLabel.text));
		Play.Click(op.musicDownButton);
		Play.Click(op.effectsDownButton);
		Assert.Equal(("6", 6), (op.musicLabel.text, PlayerPrefs.GetInt("MusicVolume")));
		Assert.Equal((0.6f, 0.9f), (rm.audioSourceMusic.volume, rm.audioSourceSFX.volume));
		Assert.Equal(0.9f, rm.playerObj.GetComponent<AudioSource>().volume);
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
		var list = type == 0 ? rm.upgradeList.upgradesCommon : rm.upgradeList.powerUps;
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

	// Seed 6 hides a key: touching it adds its bonus building after this one, which the win announces
	// and Next builds; after the bonus level the progression goes on
	[Fact]
	public void TheKeyOpensItsBonusLevelNextAndTheRunGoesOnAfterIt() {
		RoomManager rm = Play.Level(6);
		int levels = LevelManager.numLevelsInProg;
		Collectible key = Play.All<Collectible>().Single(c => c.collType == 2);
		string bonus = key.collName;
		rm.playerObj.transform.position = key.transform.position;
		Play.Frames(2);
		Assert.DoesNotContain(bonus, LevelManager.currKeys2);
		Assert.True(LevelManager.currProg[1].bonusLevel);
		Assert.Equal((levels + 1, levels + 1, levels + 1), (LevelManager.numLevelsInProg, LevelManager.currProgNames.Count, LevelManager.levelScores.Count));
		Assert.Equal(Localization.Get("Lv" + bonus), LevelManager.currProgNames[1]);
		for(int level = 0; level < 2; level++) {
			rm.GoalReached();
			rm.playerObj.transform.position = Play.All<TransitionBox>().Single().transform.position;
			Play.Seconds(7);
			if(level == 0) Assert.Equal(Localization.Get("BonusBoxText").Replace("#", Localization.Get("Lv" + bonus)), rm.playerUI.endGameLabel.text);
			Play.Click(rm.playerUI.endGameNextButton);
			Play.Frames(1);
			rm = Play.Run();
			Assert.Equal(level == 0 ? bonus : rm.buildingList2[1].ToString(), LevelManager.currBuilding.buildingName);
		}
		Assert.Equal(2, LevelManager.completedBuildings);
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

	// T adds a minute to the level timer in a debug build, and does nothing in a release build; there the
	// language keys (1, 2) switch the font and keys 5-8 drop the four bonus keys
	[Theory]
	[InlineData(false, 0)]
	[InlineData(true, 60)]
	public void DebugKeysWorkOnlyInDebugBuilds(bool debug, float added) {
		RoomManager rm = Play.Level();
		int keys = Play.All<Collectible>().Count(c => c.collType == 2);
		Debug.isDebugBuild = debug;
		try {
			float before = rm.gameTimer;
			Play.Key(KeyCode.T);
			Assert.Equal(before + added - 0.04f, rm.gameTimer, 2);
			foreach(KeyCode k in new[] { KeyCode.Alpha2, KeyCode.Alpha1, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8 }) Play.Key(k);
		} finally { Debug.isDebugBuild = false; }
		Assert.Equal(debug ? LevelManager.languageList[0] : null, rm.playerUI.timerLabel.bitmapFont.replacement);
		Assert.Equal(keys + (debug ? 4 : 0), Play.All<Collectible>().Count(c => c.collType == 2));
		Play.NoErrors();
	}

	// mm:ss above 30 seconds, mm:ss.hh at 30 or under; minutes within the hour
	[Theory]
	[InlineData(3725.4f, "02:05")]
	[InlineData(179.6f, "02:59")]
	[InlineData(30f, "00:30.00")]
	public void GetTimeStringFormats(float t, string expected) {
		RoomManager rm = Play.Level();
		Assert.Equal(expected, rm.GetTimeString(t));
	}
}
