using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 1: a level starts from its scene (generation, pre-initialization, initialization, HUD).
public class LevelTests {
	[Fact]
	public void DesktopLevelBuildsTheHouseAndRunsTheHud() {
		RoomManager rm = Play.Level(3);
		Building bld = LevelManager.currBuilding;
		Assert.Equal(bld.rooms.Count, LevelManager.roomTransforms.Count);
		foreach(Transform room in LevelManager.roomTransforms)
			Assert.NotNull(room.Find("Trigger").GetComponent<EnterRoom>());
		Assert.NotNull(GameObject.Find("FPSController(Clone)"));
		Assert.True(Play.All<PhysObj>().Count > 0);

		float start = rm.gameTimer;
		Assert.Equal(LevelManager.currGameMode.gameTimer, start);
		Play.Seconds(2);
		Assert.InRange(rm.gameTimer, start - 2.1f, start - 1.9f);
		Assert.Equal(Localization.Get("Time") + ": " + rm.GetTimeString(rm.gameTimer), rm.playerUI.timerLabel.text);
		Assert.False(string.IsNullOrEmpty(rm.playerUI.scoreLabel.text));
		Assert.StartsWith("x", rm.playerUI.secObjLabel.text);
		Play.NoErrors();
	}

	[Fact]
	public void VrLevelStartsTheVrPlayer() {
		RoomManager rm = Play.Level(vr: true);
		Assert.Equal(LevelManager.VRModes.VIVE, LevelManager.currVRMode);
		Assert.Same(GameObject.Find("VRPlayer"), rm.playerObj);
		Assert.Null(GameObject.Find("FPSController(Clone)"));
		Assert.NotNull(rm.playerCamera);
		Play.NoErrors();
	}

	[Fact]
	public void TutorialStartsAfterItsIntroInModeFive() {
		RoomManager rm = Play.Start("Tutorial");
		Play.Seconds(1);
		Assert.True(rm.preInitialized);
		Assert.False(rm.initialized);
		Play.Key(KeyCode.Space);
		Play.Frames(2);
		Assert.True(rm.initialized);
		Assert.Equal(5, LevelManager.currGameMode.mode);
		Transform objs = GameObject.Find("PhysObjs").transform;
		Assert.Equal(objs.childCount, LevelManager.currGameMode.targetNum);
		Assert.Equal(objs.childCount, LevelManager.currGameMode.targetObjDict.Values.Sum());
		Assert.Equal(Localization.Get("TutTitle"), rm.playerUI.timerLabel.text);
		Play.NoErrors();
	}

	[Fact]
	public void TheSameSeedGivesTheSameHouse() {
		List<string> House() {
			Play.Level(4242);
			return Play.All<PhysObj>().Select(p => p.name + p.transform.position).OrderBy(s => s).ToList();
		}
		Assert.Equal(House(), House());
	}
}
