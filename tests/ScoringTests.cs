/*
 * The tests score through RoomManager.CountObj, either via real physics (Play.Swat, Play.Push) or
 * directly through Hit, then check GameMode counters, HUD labels, the transition box, the game
 * state and the end screen. Level(mode, timer) edits the Building assets after Play.Start but
 * before Play.Run, so the level is generated in the forced mode. Play.Start resets the save folder
 * and the seed first, because every test shares static LevelManager and GameManager state. Tests
 * run one at a time, since the assembly disables parallelization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Knock objects and score, finish through the transition box, run out of time; then the
// rules CountObj applies per mode.
public class ScoringTests {
	// A level from a fixed seed whose Buildings force the mode (0 is a litterbox run) and, if given, the timer.
	static RoomManager Level(int mode, float timer = 0) {
		Play.Start("ProceduralGeneration");
		// Every BuildingType asset gets the forced mode, so whichever building the seed picks
		// plays that mode; a timer of 0 leaves each asset's own timer.
		foreach(BuildingType bt in Enum.GetValues(typeof(BuildingType))) {
			Building b = (Building)Resources.Load("Buildings/" + bt);
			b.forceMode = mode;
			if(timer > 0) b.gameTimer = timer;
		}
		LevelManager.isLitterbox = mode == 0;
		// Overrides the seed 11 that Play.Start set, so these tests all meet the house from seed
		// 7.
		LevelManager.setSeed = true; LevelManager.litterboxSeed = 7;
		return Play.Run();
	}

	// Counts an object knocked down at the spawn point (the middle of a room)
	static void Hit(RoomManager rm, string name, int pts = 10, int num = 1, int dol = 7) {
		// The "(Clone)" suffix matches the names of instantiated objects, and the spawn point
		// gives a position inside the house; the defaults are 10 points, count 1 and 7 dollars.
		rm.CountObj(name + "(Clone)", "Cup", pts, num, dol, LevelManager.spawnObj.transform.position, Quaternion.identity);
	}

	[Fact]
	public void SwattedObjectsScoreAndTheGoalOpensTheBox() {
		RoomManager rm = Level(2);
		GameMode gm = LevelManager.currGameMode;
		TransitionBox box = Play.All<TransitionBox>().Single();
		List<PhysObj> objs = Play.All<PhysObj>();
		// A kinematic anchor in the paw's way stays put: a swat wakes only knockable objects (layer 11)
		GameObject anchor = new GameObject("Anchor", typeof(BoxCollider), typeof(Rigidbody));
		anchor.GetComponent<BoxCollider>().size = Vector3.one * 0.05f;
		anchor.GetComponent<Rigidbody>().isKinematic = true;
		anchor.transform.position = objs[0].transform.position + Vector3.up * 0.3f;
		Play.Swat(objs[0].transform);
		Assert.True(anchor.GetComponent<Rigidbody>().isKinematic);
		Assert.True(objs[0].hasBeenCounted);
		Assert.True(gm.currNum > 0);
		// The score label reads currNum/targetNum, e.g. "3/20".
		Assert.Equal(gm.currNum + "/" + gm.targetNum, rm.playerUI.scoreLabel.text);
		Assert.True(rm.playerUI.tickerGrid.transform.childCount > 0);
		Assert.False(box.unlocked);
		// At base swat power the heaviest toys fall off their furniture too
		foreach(string heavy in new[] { "Lamp", "Vase" }) {
			PhysObj h = objs.First(o => o.name.StartsWith(heavy));
			Play.Swat(h.transform);
			Assert.True(h.hasBeenCounted, heavy);
		}
		// Objects are swatted in scene order, and the loop stops swatting once the goal is met.
		foreach(PhysObj o in objs) if(!gm.gameWon && !o.hasBeenCounted) Play.Swat(o.transform);
		Assert.True(gm.gameWon);
		Assert.True(box.unlocked);
		// Winning moves the game to INTERMISSION and replaces the timer text with "Complete".
		Assert.Equal(GameStates.INTERMISSION, rm.currGameState);
		Assert.Equal(Localization.Get("Complete"), rm.playerUI.timerLabel.text);
		Play.NoErrors();
	}

	[Fact]
	public void TheGoalsBoxFallsOffTheLastToyBreaksAndLeavesItsPickup() {
		Play.Level();
		GameMode gm = LevelManager.currGameMode;
		foreach(PhysObj o in Play.All<PhysObj>()) if(!gm.gameWon && !o.hasBeenCounted) Play.Swat(o.transform);
		Assert.True(gm.gameWon);
		// Dropped above the last toy, which lies on the floor: it lands on that toy's edge and slides off
		GameObject box = EngineHost.Objects.Single(g => g.name == "UpgradeBox(Clone)");
		Play.Seconds(3);
		Assert.True(box == null);
		Assert.Contains(EngineHost.Objects, g => g.name == "BoxPieces(Clone)");
		// collType below 2 and a height under 0.5 mean at least one pickup lies near the floor.
		Assert.Contains(Play.All<Collectible>(), c => c.collType < 2 && c.transform.position.y < 0.5f);
		Play.NoErrors();
	}

	[Fact]
	public void AFullPowerSwatKeepsALightToyInTheHouse() {
		Play.Level();
		// Sets swat power to modIncr, the level this test treats as full power.
		LevelManager.modSPower = LevelManager.modIncr;
		// The Book on the shelf, swatted across its room: it stops at the wall and lands on the floor
		PhysObj book = Play.All<PhysObj>().Where(o => o.name.StartsWith("Book")).OrderBy(o => o.transform.position.y).Last();
		Play.Swat(book.transform);
		Assert.True(LevelManager.currBuildingBounds.Contains(book.transform.position));
		Assert.True(book.hasBeenCounted);
		Play.NoErrors();
	}

	[Fact]
	public void EnteringTheOpenBoxEndsTheLevelAndNextPlaysTheNextHouse() {
		RoomManager rm = Level(2);
		GameMode gm = LevelManager.currGameMode;
		Play.Push(Play.All<PhysObj>());
		Assert.True(gm.gameWon);
		// Putting the cat on the open box ends the level: PREEND after 1 s, then END 5.5 s later,
		// when completedBuildings and progInd both reach 1.
		rm.playerObj.transform.position = Play.All<TransitionBox>().Single().transform.position;
		Play.Seconds(1);
		Assert.Equal(GameStates.PREEND, rm.currGameState);
		Assert.Equal(0, LevelManager.completedBuildings);
		Play.Seconds(5.5f);
		Assert.Equal(GameStates.END, rm.currGameState);
		Assert.Equal(1, LevelManager.completedBuildings);
		Assert.Equal(1, LevelManager.progInd);
		int s = LevelManager.levelScores[0];
		// With currNum 20 and a level score of 35, the tally reads "Score: 20 + 15 = 35"; "n0"
		// adds group separators, e.g. 1,234.
		Assert.Equal(Localization.Get("Score") + ": " + gm.currNum.ToString("n0") + " + " + (s - gm.currNum).ToString("n0") + " = " + s.ToString("n0"), rm.playerUI.newTallyScoreLabel.text);
		Assert.Equal(s.ToString("n0"), rm.playerUI.newTallyLabel2.text.Split('\n')[0]);
		Assert.Equal(Localization.Get("Next"), rm.playerUI.endGameNextButtonLabel.text);
		Play.EndScreenShown(rm);
		Play.Click(rm.playerUI.endGameNextButton);
		Play.Frames(1);
		// Next builds a fresh RoomManager for the second entry of buildingList2.
		Assert.NotSame(rm, Play.Run());
		Assert.Equal(rm.buildingList2[1].ToString(), LevelManager.currBuilding.buildingName);
		Play.NoErrors();
	}

	[Fact]
	public void RunningOutOfTimeEndsInFailureAndContinueGoesToTheMenu() {
		// A 31 s timer is at about 29.5 s after the 1.5 s below, by which point the warning clip
		// and the 1.2 music pitch are expected.
		RoomManager rm = Level(2, 31);
		Assert.Equal(1f, rm.audioSourceMusic.pitch);
		Play.Seconds(1.5f);
		Assert.Same(rm.timeWarningSound, rm.audioSourceSFX2.clip);
		Assert.Equal(1.2f, rm.audioSourceMusic.pitch);
		rm.gameTimer = 0.5f; // skips the rest of the countdown
		Play.Seconds(1);
		// Once time runs out, play slows to a quarter speed during the TimeUp label.
		Assert.Equal(0.25f, Time.timeScale);
		Assert.Equal(Localization.Get("TimeUp"), rm.playerUI.preEndGameLabel.text);
		Play.Seconds(5);
		Assert.Equal(GameStates.END, rm.currGameState);
		Assert.Equal(Localization.Get("EndGameFailure"), rm.playerUI.endGameLabel.text);
		Assert.Equal(Localization.Get("Score") + ": 0", rm.playerUI.newTallyScoreLabel.text);
		Assert.Equal(0, LevelManager.completedBuildings);
		Assert.Equal(Localization.Get("Continue"), rm.playerUI.endGameNextButtonLabel.text);
		Play.EndScreenShown(rm);
		Play.Click(rm.playerUI.endGameNextButton);
		Play.Frames(1);
		// Continue after a failure loads the first scene in Scenes.Names and leaves no scene
		// objects.
		Assert.Equal(Scenes.Names[0], Application.loadedLevelName);
		Assert.Empty(EngineHost.Objects);
		Play.NoErrors();
	}

	// The other modes are played below; mode 6 scores an object knocked to the floor: the progress bar moves.
	[Fact]
	public void KnockingScoresInModeSix() {
		RoomManager rm = Level(6);
		Assert.Equal(6, LevelManager.currGameMode.mode);
		// Three pushed objects give objectsHit 3.
		Play.Push(Play.All<PhysObj>().Take(3));
		Assert.Equal(3, rm.objectsHit);
		Assert.True(rm.playerUI.progressBar.value > 0);
		Play.NoErrors();
	}

	// Fall particles and pooled sounds go back to their pools once done.
	[Fact]
	public void PooledEffectsGoBackWhenDone() {
		RoomManager rm = Level(2);
		// A target out of reach keeps the level running while the pools fill.
		LevelManager.currGameMode.targetNum = 100000;
		// One hit per pooled particle leaves every particle active.
		for(int i = 0; i < rm.particlePool.Count; i++) Hit(rm, "Pebble");
		Assert.All(rm.particlePool, p => Assert.True(p.activeSelf));
		AudioClip clip = rm.timeWarningSound;
		// The pool hands out exactly audioPoolMax sources, then returns null; once the clip has
		// played through (clip length plus 0.1 s), one is free again.
		for(int i = 0; i < rm.audioPoolMax; i++) Assert.NotNull(rm.RequestAudioObject(Vector3.zero, clip));
		Assert.Null(rm.RequestAudioObject(Vector3.zero, clip));
		Play.Seconds(clip.length + 0.1f);
		Assert.All(rm.particlePool, p => Assert.False(p.activeSelf));
		Assert.NotNull(rm.RequestAudioObject(Vector3.zero, clip));
	}

	[Fact]
	public void PointsModePaysTheBankedPointsTimesTheComboWhenItEnds() {
		RoomManager rm = Level(1);
		// A huge target keeps the banked points from winning the level.
		LevelManager.currGameMode.targetScore = 100000;
		// Nine 10-point hits make combo x2 and stay banked at 0; 0.6 s later they pay 9 × 10 × 2 =
		// 180, and a lone hit after that adds just 10, giving 190.
		for(int i = 0; i < 9; i++) Hit(rm, "Pebble");
		Assert.Equal("COMBO! x2", rm.playerUI.comboLabel.text);
		Assert.Equal(0, LevelManager.currGameMode.currScore);
		Play.Seconds(0.6f);
		Assert.Equal(180, LevelManager.currGameMode.currScore);
		Hit(rm, "Pebble");
		Play.Seconds(0.6f);
		Assert.Equal(190, LevelManager.currGameMode.currScore);
	}

	// The high-value object scores valMultiplier: times its points (1), as its count (2), as dollars (3).
	[Theory]
	[InlineData(1)] [InlineData(2)] [InlineData(3)]
	public void HighValueObjectScoresTheMultiplier(int mode) {
		RoomManager rm = Level(mode);
		GameMode gm = LevelManager.currGameMode;
		// Huge targets keep one scored object from ending the level.
		gm.targetNum = gm.targetScore = 100000;
		Hit(rm, gm.highValObj, pts: 10);
		Play.Seconds(0.6f);
		// With valMultiplier 3, mode 1 expects 3 × 10 = 30 in currScore; modes 2 and 3 expect 3 in
		// currNum.
		Assert.Equal(gm.valMultiplier * (mode == 1 ? 10 : 1), mode == 1 ? gm.currScore : gm.currNum);
	}

	// The box dropped at the goal breaks on the floor into its reward, which the cat collects
	[Fact]
	public void MoneyModeAddsDollarsUpToTheTarget() {
		RoomManager rm = Level(3);
		GameMode gm = LevelManager.currGameMode;
		Transform cat = rm.playerObj.transform;
		cat.position = new Vector3(LevelManager.currBuildingBounds.max.x + 4, 0.5f, 0);
		Hit(rm, "Pebble", dol: 7);
		Assert.Equal(7, gm.currNum);
		// Money mode shows "$7", a line break, then "/$" and the target, with "n0" formatting.
		Assert.Equal("$7\n/$" + gm.targetNum.ToString("n0"), rm.playerUI.scoreLabel.text);
		// A 100000-dollar hit is capped at targetNum and wins.
		Hit(rm, "Pebble", dol: 100000);
		Assert.Equal(gm.targetNum, gm.currNum);
		Assert.True(gm.gameWon);
		// After 1.5 s the upgrade box is gone and has left one Collectible of collType 0.
		Play.Seconds(1.5f);
		Assert.DoesNotContain(EngineHost.Objects, g => g.name == "UpgradeBox(Clone)");
		Collectible reward = Play.All<Collectible>().Single();
		Assert.Equal(0, reward.collType);
		cat.position = reward.transform.position;
		Play.Frames(3);
		Assert.Single(LevelManager.currUpgrades);
		Play.NoErrors();
	}

	[Fact]
	public void ShoppingListCountsListedObjectsAndEndsWhenAllAreDone() {
		RoomManager rm = Level(4);
		GameMode gm = LevelManager.currGameMode;
		Assert.True(gm.targetNum > 1);
		// Each listed object is hit as often as the list asks, with a Pebble after each hit, and
		// the level must not be won before the last listed hit.
		foreach(string s in gm.targetObjDict.Keys.ToList())
			for(int i = 0; i < gm.targetObjDict[s]; i++) {
				Assert.False(gm.gameWon);
				Hit(rm, s);
				Hit(rm, "Pebble");
			}
		Assert.All(gm.targetObjDict, kv => Assert.Equal(kv.Value, gm.currObjDict[kv.Key]));
		Assert.True(gm.gameWon);
	}

	[Fact]
	public void LitterboxCountsHitsWithoutATimer() {
		RoomManager rm = Level(0);
		GameMode gm = LevelManager.currGameMode;
		Hit(rm, "Pebble");
		// Litterbox shows a bare count, then "Done! (target)" at the goal.
		Assert.Equal("1", rm.playerUI.scoreLabel.text);
		while(gm.currNum < gm.targetNum) Hit(rm, "Pebble");
		Assert.Equal("Done! (" + gm.targetNum + ")", rm.playerUI.scoreLabel.text);
		float t = rm.gameTimer;
		Play.Seconds(1);
		// The timer holds still in litterbox, even over a full second.
		Assert.Equal(t, rm.gameTimer);
	}

	[Fact]
	public void SecondaryTargetGivesARewardBox() {
		RoomManager rm = Level(2);
		GameMode gm = LevelManager.currGameMode;
		gm.targetNum = 100000;
		// The treasure box must not exist before the last of secTargetNum hits, and exactly one
		// exists after it.
		for(int i = 0; i < gm.secTargetNum; i++) {
			Assert.DoesNotContain(EngineHost.Objects, g => g.name.StartsWith("TreasureBox"));
			Hit(rm, gm.secTarget);
		}
		Assert.Equal("Done!", rm.playerUI.secObjLabel.text);
		Assert.Single(EngineHost.Objects, g => g.name.StartsWith("TreasureBox"));
	}
}
