/*
 * Starts whole levels through Play and checks what each start leaves behind: a transform and an
 * EnterRoom trigger for every generated room, one transition box, the player, physics objects, and
 * a HUD whose timer counts down. The tutorial is walked from its intro to the end screen, and a
 * seed is rebuilt to show it gives the same house. Each test starts its own level, so nothing
 * carries over between them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A level starts from its scene (generation, pre-initialization, initialization, HUD).
public class LevelTests {
	// Seed 3535's furniture leaves no floor with the transition box's padding free
	[Theory]
	[InlineData(1)]
	[InlineData(3535)]
	public void DesktopLevelBuildsTheHouseAndRunsTheHud(int seed) {
		RoomManager rm = Play.Level(seed);
		Building bld = LevelManager.currBuilding;
		// Every generated room must have a scene transform of its own; a room without one fails
		// this count.
		Assert.Equal(bld.rooms.Count, LevelManager.roomTransforms.Count);
		Assert.Single(Play.All<TransitionBox>());
		foreach(Transform room in LevelManager.roomTransforms)
			Assert.NotNull(room.Find("Trigger").GetComponent<EnterRoom>());
		Assert.NotNull(GameObject.Find("FPSController(Clone)"));
		Assert.True(Play.All<PhysObj>().Count > 0);

		float start = rm.gameTimer;
		Assert.Equal(LevelManager.currGameMode.gameTimer, start);
		Play.Seconds(2);
		// Two simulated seconds must take two off the countdown, within 0.1 either way: a start of
		// 300 has to read between 297.9 and 298.1.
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

	// Knocking every object opens the box; the cat in the box ends the tutorial
	[Fact]
	public void TutorialStartsAfterItsIntroInModeFiveAndEndsInTheBox() {
		RoomManager rm = Play.Start("Tutorial");
		Play.Seconds(1);
		// Pre-initialization finishes on its own, but initialization waits until Space dismisses
		// the intro.
		Assert.True(rm.preInitialized);
		Assert.False(rm.initialized);
		Play.Key(KeyCode.Space);
		Play.Frames(2);
		Assert.True(rm.initialized);
		Assert.Equal(5, LevelManager.currGameMode.mode);
		Transform objs = GameObject.Find("PhysObjs").transform;
		Assert.Equal(objs.childCount, LevelManager.currGameMode.targetNum);
		// The per-type targets must add up to the same total, so each object is counted exactly
		// once.
		Assert.Equal(objs.childCount, LevelManager.currGameMode.targetObjDict.Values.Sum());
		Assert.Equal(Localization.Get("TutTitle"), rm.playerUI.timerLabel.text);
		Play.Push(Play.All<PhysObj>());
		Assert.True(LevelManager.currGameMode.gameWon);
		Assert.All(rm.playerUI.tutGrid.transform.Cast<Transform>(), t => Assert.Equal("OK!", t.GetChild(1).GetComponent<UILabel>().text));
		Assert.False(rm.playerUI.tutGrid.gameObject.activeInHierarchy);
		// Putting the player on the box is what ends the run; seven seconds covers the wait before
		// the END state.
		rm.playerObj.transform.position = GameObject.Find("Transition Box").transform.position;
		Play.Seconds(7);
		Assert.Equal(GameStates.END, rm.currGameState);
		Assert.Equal(Localization.Get("TutEndMessage1"), rm.playerUI.endGameLabel.text);
		Play.EndScreenShown(rm);
		Assert.Equal(1, GameManager.saveData.statInts["TutorialComplete"]);
		Play.NoErrors();
	}

	// A random house draws only the modes its end scores (not 1, points)
	[Fact]
	public void TheSameSeedGivesTheSameHouse() {
		List<string> House(int seed) {
			Play.Level(seed);
			Assert.NotEqual(1, LevelManager.currGameMode.mode);
			// Names with positions, sorted, so the comparison does not depend on the order in
			// which objects are listed.
			return Play.All<PhysObj>().Select(p => p.name + p.transform.position).OrderBy(s => s).ToList();
		}
		List<string> first = House(4242);
		Assert.NotEmpty(first);
		Assert.Equal(first, House(4242));
		// Twelve more seeds each repeat the mode check inside House.
		for(int seed = 1; seed <= 12; seed++) House(seed);
	}
}
