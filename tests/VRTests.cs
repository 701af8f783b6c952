/*
 * Runs the VR menu and VR levels through controller devices from SteamVR_Controller.Input. The
 * tests set each device's buttons, touchpad axis and velocity, and read back its haptic pulses.
 * Paws are matched to devices by tracked index. Press holds a button for one frame and releases it
 * for one. Swing places a paw, drives its device's velocity for a set time, then zeroes it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;
using Xunit;

// The VR paws, menu, HUD and teleport arc, driven through the SteamVR stand-in's devices.
public class VRTests {
	static SteamVR_Controller.Device Dev(int i) { return SteamVR_Controller.Input(i); }
	static VRPaws Paw(int i) { return Play.All<VRPaws>(true).First(p => (int)p.trackedObj.index == i); }
	static void Press(int dev, EVRButtonId b) {
		Dev(dev).SetButton(b, true); Play.Frames(1);
		Dev(dev).SetButton(b, false); Play.Frames(1);
	}
	static void Menu() { Play.Start("VRMainMenu"); Play.Seconds(0.6f); }
	static void Swing(VRPaws paw, Vector3 from, Vector3 v, float s) {
		paw.transform.position = from;
		Dev((int)paw.trackedObj.index).velocity = v;
		Play.Seconds(s);
		Dev((int)paw.trackedObj.index).velocity = Vector3.zero;
	}

	[Fact]
	public void PawVelocityComesThroughPlayAreaOriginAndMovesThePaw() {
		Menu();
		// With the player turned 90° about y, a device velocity of (0,0,1) must come out as
		// (1,0,0) in the world. Half a second at that speed moves the paw about 0.5 along x and
		// none along z.
		GameObject.Find("VRPlayer").transform.rotation = Quaternion.Euler(0, 90, 0);
		VRPaws paw = Paw(1);
		Vector3 p0 = paw.transform.position;
		Dev(1).velocity = new Vector3(0, 0, 1);
		Play.Seconds(0.5f);
		Assert.True(Vector3.Distance(paw.thisVel, new Vector3(1, 0, 0)) < 1e-3f);
		Vector3 moved = paw.transform.position - p0;
		Assert.InRange(moved.x, 0.4f, 0.6f);
		Assert.InRange(moved.z, -0.01f, 0.01f);
		Play.NoErrors();
	}

	[Fact]
	public void HoldingMenuButtonThreeSecondsFadesToMenuAndResetsRun() {
		Play.Level(vr: true);
		VRPaws paw = Paw(1);
		// A 2-second hold falls short of three seconds, so the level stays loaded and the paw text
		// is hidden again.
		Dev(1).SetButton(EVRButtonId.k_EButton_ApplicationMenu, true);
		Play.Seconds(2);
		Dev(1).SetButton(EVRButtonId.k_EButton_ApplicationMenu, false);
		Play.Seconds(2);
		Assert.Equal("ProceduralGeneration", Application.loadedLevelName);
		Assert.False(paw.pawText.gameObject.activeSelf);
		// This score lets the test check that returning to the menu clears it.
		LevelManager.currScore = 50;
		Dev(1).SetButton(EVRButtonId.k_EButton_ApplicationMenu, true);
		Play.Seconds(1.5f);
		Assert.Equal("Returning to menu in: 2", paw.pawText.text);
		Play.Seconds(2);
		// Two seconds later the fade material's _Transparency is near 0, and the menu loads one
		// second after that.
		Assert.InRange(paw.fadeObject.GetComponent<MeshRenderer>().material.GetFloat("_Transparency"), -0.2f, 0.2f);
		Play.Seconds(1);
		Assert.Equal("VRMainMenu", Application.loadedLevelName);
		Assert.Equal(0, LevelManager.currScore);
		Play.NoErrors();
	}

	[Fact]
	public void GripMeowsCurrentCatAndCountsMeows() {
		Menu();
		Cat cat = LevelManager.currCat;
		Press(2, EVRButtonId.k_EButton_Grip);
		// Paw 2's grip plays one of the current cat's meows. Paw 1's grip plays nothing, and only
		// the one meow is counted.
		Assert.True(Paw(2).aSource.isPlaying);
		Assert.Contains(Paw(2).aSource.clip, cat.meowAudios);
		Press(1, EVRButtonId.k_EButton_Grip);
		Assert.False(Paw(1).aSource.isPlaying);
		Assert.Equal(1, GameManager.saveData.statInts["TotalMeows"]);
		Play.NoErrors();
	}

	[Fact]
	public void TouchpadCyclesCatsBothWaysWithWrapAround() {
		Menu();
		VRPaws paw = Paw(1);
		Cat[] cats = paw.catSelectControl.catList.catList;
		Assert.Equal(3, cats.Length);
		// A press with the touchpad axis at rest shows the thumbnail and keeps cat 0.
		Press(1, EVRButtonId.k_EButton_SteamVR_Touchpad);
		Assert.True(paw.catThumb.gameObject.activeSelf);
		Assert.Same(cats[0], LevelManager.currCat);
		// Starting at cat 0 of 3, left wraps to 2, right wraps to 0, right goes to 1 and left
		// returns to 0. Each change also puts that cat's paw texture on the other paw.
		foreach(var (x, ind) in new[] { (-1f, 2), (1f, 0), (1f, 1), (-1f, 0) }) {
			Dev(1).SetAxis(EVRButtonId.k_EButton_SteamVR_Touchpad, new Vector2(x, 0));
			Press(1, EVRButtonId.k_EButton_SteamVR_Touchpad);
			Assert.Same(cats[ind], LevelManager.currCat);
			Assert.Same(cats[ind].pawTex, Paw(2).thisRend.material.mainTexture);
		}
		// The thumbnail hides again about three seconds after the last press.
		Play.Seconds(3.1f);
		Assert.False(paw.catThumb.gameObject.activeSelf);
		Play.NoErrors();
	}

	[Theory]
	[InlineData("Untagged", 0.5f)]
	[InlineData("SpinnerBall", 7.5f)]
	public void PawTriggerPushesHitObjectAndPulses(string tag, float lift) {
		Menu();
		VRPaws paw = Paw(1);
		GameObject ball = new GameObject("Ball", typeof(Rigidbody), typeof(BoxCollider));
		ball.tag = tag; ball.layer = 11;
		ball.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
		Rigidbody rb = ball.GetComponent<Rigidbody>();
		rb.isKinematic = true; rb.useGravity = false; rb.mass = 0.5f;
		ball.transform.position = paw.transform.position + new Vector3(0, 0, 0.3f);
		Dev(1).velocity = new Vector3(0, 0, 2);
		// The kinematic ball starts 0.3 ahead along z, and the loop waits at most 50 frames for
		// the hit to give it velocity.
		for(int i = 0; i < 50 && rb.velocity == Vector3.zero; i++) Play.Frames(1);
		Assert.False(rb.isKinematic);
		// The ball takes the paw's 2 units/s along z plus an upward speed set by its tag: 0.5 when
		// untagged, 7.5 for a SpinnerBall.
		Assert.InRange(rb.velocity.y, lift - 0.01f, lift + 0.01f);
		Assert.InRange(rb.velocity.z, 1.99f, 2.01f);
		Assert.Contains((ushort)1720, Dev(1).hapticPulses);
		Play.NoErrors();
	}

	// In a VR level the mouth carries a light toy where the head goes (a lamp is too heavy to hold, 8 kg
	// too heavy to take); a jerk breaks the hold, and then the mouth takes the next toy
	[Fact]
	public void MeowthCarriesALightToyAndLetsGoWhenTheJointBreaks() {
		RoomManager rm = Play.Level(vr: true);
		VRMeowth mouth = Play.All<VRMeowth>().Single();
		// Picks the first kinematic physics object whose name has the prefix, can override its
		// mass, frees it, drops it at the mouth and waits three frames.
		Rigidbody Toy(string name, float mass = 0) {
			Rigidbody t = Play.All<PhysObj>().First(p => p.name.StartsWith(name) && p.GetComponent<Rigidbody>().isKinematic).GetComponent<Rigidbody>();
			if(mass > 0) t.mass = mass;
			t.isKinematic = false;
			t.transform.position = mouth.transform.position;
			Play.Frames(3);
			return t;
		}
		Assert.Null(Toy("Vase", 8).GetComponent<SpringJoint>());
		Rigidbody lamp = Toy("Lamp");
		Play.Seconds(0.5f);
		Assert.True(lamp.transform.position.y < mouth.transform.position.y - 0.5f);
		Rigidbody mug = Toy("Mug");
		// Moving the player half a unit must bring the held mug along, ending within 0.05 of the
		// mouth.
		rm.playerObj.transform.position += new Vector3(0.5f, 0, 0);
		Play.Seconds(1);
		Assert.True(Vector3.Distance(mug.transform.position, mouth.transform.position) < 0.05f);
		// A jerk of 5 units/s for two frames breaks the joint; the mug then falls, and the mouth
		// can take the book.
		mouth.thisRB.velocity = new Vector3(0, 0, 5);
		Play.Frames(2);
		mouth.thisRB.velocity = Vector3.zero;
		Play.Seconds(0.5f);
		Assert.Null(mug.GetComponent<SpringJoint>());
		Assert.True(mug.transform.position.y < mouth.transform.position.y - 0.5f);
		Assert.NotNull(Toy("Book").GetComponent<SpringJoint>());
		Play.NoErrors();
	}

	[Theory]
	[InlineData("Play")]
	[InlineData("Quit")]
	public void KnockingMenuObjectStartsGameOrQuits(string item) {
		Menu();
		Transform obj = GameObject.Find(item).transform;
		// The paw starts 0.4 behind and 0.1 above the item and moves at 3 units/s along z for 0.2
		// seconds, 0.6 units in all, so it passes through the item.
		Swing(Paw(1), obj.position + new Vector3(0, 0.1f, -0.4f), new Vector3(0, 0, 3), 0.2f);
		Play.Seconds(2.5f);
		Assert.Equal(item == "Quit", Application.quitRequested);
		if(item == "Quit") return;
		Assert.Equal("ProceduralGeneration", Application.loadedLevelName);
		Assert.False(LevelManager.isLitterbox);
		// Run finishes starting the VR level that the Play item loaded.
		Play.Run();
		Assert.Equal(LevelManager.VRModes.VIVE, LevelManager.currVRMode);
		Assert.Equal("VRPlayer", LevelManager.roomManager.playerObj.name);
		Play.NoErrors();
	}

	// The level the wheel selects is the one a litterbox run builds
	[Fact]
	public void LevelWheelSelectsTheLevelTheLitterboxBuilds() {
		Menu();
		Image[] items = Enumerable.Range(0, 5).Select(i => GameObject.Find(i.ToString()).GetComponent<Image>()).ToArray();
		VRLevelSelect sel = Play.All<VRLevelSelect>(true)[0];
		Assert.Equal(sel.imgActiveColor, items[0].color);
		Transform wheel = GameObject.Find("LevelWheel").transform;
		// An upward swing from 0.7 below the wheel turns it. The chosen level must be non-zero and
		// be the only highlighted entry.
		Swing(Paw(1), wheel.position + new Vector3(0, -0.7f, 0), new Vector3(0, 3, 0), 0.15f);
		Play.Seconds(2);
		int level = LevelManager.forceLevel;
		Assert.NotEqual(0, level);
		Assert.Single(items, im => im.color.Equals(sel.imgActiveColor));
		Assert.Equal(sel.imgActiveColor, items[level].color);
		Transform box = GameObject.Find("Litterbox").transform;
		Swing(Paw(1), box.position + new Vector3(0, 0.1f, -0.4f), new Vector3(0, 0, 3), 0.2f);
		Play.Seconds(2.5f);
		Assert.True(LevelManager.isLitterbox);
		Play.Run();
		// The litterbox run must build exactly the building index that the wheel chose.
		Assert.Equal(level, LevelManager.currBuilding.buildingIndex);
		Assert.Equal("VRPlayer", LevelManager.roomManager.playerObj.name);
		Play.NoErrors();
	}

	// Time up: the failure tally, then the menu (a win goes on as VRLevelGoesFromGoalReachedStraightToEndGame)
	[Fact]
	public void DemoTimerShowsClockWarnsAndContinues() {
		RoomManager rm = Play.Level(vr: true);
		VRDemoTimer hud = Play.All<VRDemoTimer>(true)[0];
		Play.Frames(2);
		Assert.Equal(rm.timerDisplay, hud.clockText.text);
		Assert.Equal(LevelManager.currGameMode.currNum + "/" + LevelManager.currGameMode.targetNum, hud.scoreText.text);
		// With 31 seconds left, the timer drops under 30 within 1.5 seconds, which changes the
		// clock colour and raises the music pitch to 1.2.
		rm.gameTimer = 31;
		Play.Seconds(1.5f);
		Assert.Equal(hud.clock30SColor, hud.clockImg.color);
		Assert.Equal(1.2f, rm.audioSourceMusic.pitch);
		rm.gameTimer = 0.1f;
		Play.Seconds(1.5f);
		Assert.Equal("Time's Up!", hud.clockText.text.Split('\n')[0].Trim());
		Assert.True(hud.tallyText1.gameObject.activeSelf);
		Assert.True(hud.finalTallyText.gameObject.activeSelf);
		// The first menu press during the tally is ignored; a press returns to the menu only after
		// the continue arrow shows.
		Press(1, EVRButtonId.k_EButton_ApplicationMenu);
		Assert.Equal("ProceduralGeneration", Application.loadedLevelName);
		Play.Seconds(3);
		Assert.True(hud.continueArrow.activeSelf);
		Press(1, EVRButtonId.k_EButton_ApplicationMenu);
		Play.Seconds(5);
		Assert.Equal("VRMainMenu", Application.loadedLevelName);
		Assert.Equal(0, LevelManager.completedBuildings);
		Play.NoErrors();
	}

	[Fact]
	public void DemoModeCountsDownAndReturnsToMenu() {
		Play.Level(vr: true);
		VRDemoTimer hud = Play.All<VRDemoTimer>(true)[0];
		hud.isDemo = true; hud.demoTime = 2;
		// Start is called again so that the demo flag and 2-second length set after the level
		// began take effect.
		hud.Start();
		Play.Seconds(0.5f);
		Assert.StartsWith("Demo Time:", hud.clockText.text);
		Assert.Equal(hud.clock30SColor, hud.clockImg.color);
		Play.Seconds(2);
		Assert.Equal("Demo Over!", hud.clockText.text);
		// When the demo ends, paw 1 is fading and paw 2 can no longer start a menu transition of
		// its own.
		Assert.True(Paw(1).isFading && !Paw(2).allowMenuTransition);
		Play.Seconds(4.5f);
		Assert.Equal("VRMainMenu", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void ArcShowsWhileOnePadIsPressedAndHidesWhenNone() {
		Menu();
		TrajectoryController tc = Play.All<TrajectoryController>(true)[0];
		TeleportTarget tt = Play.All<TeleportTarget>(true)[0];
		LineRenderer line = tc.GetComponent<LineRenderer>();
		// Device 1's pad alone shows the arc, landing on Floor more than 1.5 along z. A second pad
		// keeps it showing, and only releasing both clears the line.
		Dev(1).SetButton(EVRButtonId.k_EButton_SteamVR_Touchpad, true);
		Play.Frames(3);
		Assert.NotEmpty(line.positions);
		Assert.Equal("Floor", tc.getTarget().collider.name);
		Assert.True(tt.validTarget);
		Assert.True(tt.transform.position.z > 1.5f);
		Dev(2).SetButton(EVRButtonId.k_EButton_SteamVR_Touchpad, true);
		Play.Frames(3);
		Assert.NotEmpty(line.positions);
		Dev(1).SetButton(EVRButtonId.k_EButton_SteamVR_Touchpad, false);
		Dev(2).SetButton(EVRButtonId.k_EButton_SteamVR_Touchpad, false);
		Play.Frames(3);
		Assert.Empty(line.positions);
		tt.transform.position += Vector3.up * 2;
		Play.Frames(2);
		Assert.False(tt.validTarget);
		Play.NoErrors();
	}

	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	public void ArcStopsOrBouncesUpToTheCount(int bounces) {
		Menu();
		TrajectoryController tc = Play.All<TrajectoryController>(true)[0];
		tc.trajectoryStart = Paw(1).transform;
		tc.Show(6, bounces, tc.throwThing.GetComponent<Collider>());
		var c = tc.trajectoryCurve;
		// Counts dips, points lower than both neighbours. Indices 1 to Count-3 leave out the final
		// point, so the landing is not counted as a bounce. The curve must end within 0.03 above
		// the floor.
		Assert.Equal(bounces, Enumerable.Range(1, c.Count - 3).Count(i => c[i].y < c[i - 1].y && c[i + 1].y > c[i].y));
		Assert.InRange(c.Last().y, 0, 0.03f);
	}

	[Fact]
	public void VRLevelGoesFromGoalReachedStraightToEndGame() {
		RoomManager rm = Play.Level(vr: true);
		// In VR, one frame after the goal is reached the run is over, won, in END, and counted as
		// one completed building.
		rm.GoalReached();
		Play.Frames(1);
		Assert.True(rm.gameOver && rm.endGameResult);
		Assert.Equal(GameStates.END, rm.currGameState);
		Assert.Equal(1, LevelManager.completedBuildings);
		Play.NoErrors();
	}
}
