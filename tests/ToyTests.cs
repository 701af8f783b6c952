/*
 * Tests single gameplay components. Each test either clears all engine and level state with Lone
 * and builds a small scene by hand, or starts the seed-7 house with Level and works in the open
 * yard past its east edge. Box, Put and Prefab build the pieces, and copies made from prefabs are
 * found afterwards by their "(Clone)" names. Toucher and Touch move a tagged paw or player into a
 * trigger and back out. Results are read back from EngineHost's object list and from the save
 * data's stat counters.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Toys, boxes, triggers and small scripts, each put in a small scene, or beside a generated house.
public class ToyTests {
	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
	/// <summary>
	/// Clears the engine host and the level statics and drops the room manager, so the scene built
	/// next runs with no level around it.
	/// </summary>
	static void Lone() { EngineHost.Reset(); LevelManager.ResetAllVars(); LevelManager.roomManager = null; }
	// Starts a level (a fixed house, as a saved level replays) and returns open ground beside the house
	static Vector3 Level() {
		Play.Level(7);
		LevelManager.setSeed = false;
		// The yard point is 4 units past the largest x of the building bounds, at height 0.5 on
		// the z = 0 line, so objects put there start outside the building bounds.
		return V(LevelManager.currBuildingBounds.max.x + 4, 0.5f, 0);
	}
	/// <summary>
	/// EngineHost.Build takes an action, so the builder's result is caught in a local and returned.
	/// </summary>
	static T Scene<T>(Func<T> build) { T r = default; EngineHost.Build(() => r = build()); return r; }
	/// <summary>
	/// PrefabMode is on only while this one object is created and is switched off again before
	/// returning.
	/// </summary>
	static GameObject Prefab(string name, params Type[] comps) { EngineHost.PrefabMode = true; GameObject g = new GameObject(name, comps); EngineHost.PrefabMode = false; return g; }
	static GameObject Box(string name, Vector3 pos, Vector3 size, bool trigger, params Type[] comps) {
		GameObject g = new GameObject(name, comps);
		g.transform.position = pos;
		BoxCollider c = g.AddComponent<BoxCollider>(); c.size = size; c.isTrigger = trigger;
		return g;
	}
	/// <summary>
	/// The size is one edge length used on all three axes, and the collider is a trigger unless the
	/// caller says otherwise.
	/// </summary>
	static T Put<T>(string name, Vector3 pos, float size, bool trigger = true) where T : Component => Box(name, pos, Vector3.one * size, trigger, typeof(T)).GetComponent<T>();
	static Rigidbody Body(Component c, bool kinematic) { Rigidbody r = c.gameObject.AddComponent<Rigidbody>(); r.isKinematic = kinematic; return r; }
	static GameObject Wall(Vector3 pos, Vector3 size) { GameObject w = Box("Wall", pos, size, false); w.layer = LayerMask.NameToLayer("Wall"); return w; }
	// A paw or the player: a small kinematic trigger body so named and tagged, under a holder
	static GameObject Toucher(string tag, Vector3 pos) {
		// The assignment inside the call places the holder and passes the same point to the box,
		// so the 0.2-unit box starts exactly on its holder.
		GameObject h = new GameObject(tag + "Holder"), g = Box(tag, h.transform.position = pos, Vector3.one * 0.2f, true);
		// The body is kinematic, so it stays at whatever positions the test writes instead of
		// falling.
		g.tag = tag; Body(g.transform, true); g.transform.parent = h.transform;
		return g;
	}
	/// <summary>
	/// Each round holds the toucher on the target for 3 frames and then back at its start for 15,
	/// so every contact is a separate enter and exit. The start is read once and used for every
	/// round.
	/// </summary>
	static void Touch(GameObject t, Vector3 at, int times = 1) {
		Vector3 away = t.transform.position;
		for(int i = 0; i < times; i++) {
			t.transform.position = at; Play.Frames(3);
			t.transform.position = away; Play.Frames(15);
		}
	}
	/// <summary>
	/// Names must match exactly, so copies are asked for as "Name(Clone)".
	/// </summary>
	static int Count(string name) => EngineHost.Objects.Count(g => g.name == name);
	static GameObject Find(string name) => EngineHost.Objects.First(g => g.name == name);
	static int Stat(string key) => GameManager.saveData.statInts[key];

	[Fact]
	public void Mover2DTurnsAtWallsInsideItsPen() {
		Lone();
		// Bounds of 50 put the pen far inside the building, so the mover never counts as outside,
		// the case the next test checks.
		LevelManager.currBuildingBounds = new Bounds(Vector3.zero, Vector3.one * 50);
		AI2DController ai = Scene(() => {
			// Walls 0.2 thick, centred at ±2.1 on x and on z, leave an inner square from -2.0 to
			// 2.0, the range the loop checks.
			foreach(int s in new[] { -1, 1 }) { Wall(V(2.1f * s, 0.5f, 0), V(0.2f, 1, 4.4f)); Wall(V(0, 0.5f, 2.1f * s), V(4.4f, 1, 0.2f)); }
			AI2DController a = Put<AI2DController>("Mouse", V(0, 0.5f, 0), 0.2f, false);
			a.thisRB = Body(a, true); a.speed = 3; a.hitLayers = 1 << LayerMask.NameToLayer("Wall");
			return a;
		});
		float path = 0;
		for(int i = 0; i < 500; i++) {
			Vector3 last = ai.transform.position;
			Play.Frames(1);
			path += Vector3.Distance(ai.transform.position, last);
			// On every frame, the larger of |x| and |z| must stay within the pen's inner
			// half-width of 2.
			Assert.InRange(Mathf.Max(Mathf.Abs(last.x), Mathf.Abs(last.z)), 0, 2f);
		}
		// More than 20 units travelled in 500 frames shows the mouse kept moving and did not stall
		// against a wall.
		Assert.True(path > 20);
	}

	[Fact]
	public void Mover2DOutsideTheBuildingLandsInAnotherRoom() {
		Vector3 yard = Level();
		AI2DController ai = Scene(() => Put<AI2DController>("Mouse", yard, 0.2f, false));
		ai.thisRB = Body(ai, true);
		Play.Frames(1);
		Vector3 p = ai.transform.position;
		// Single fails unless exactly one room trigger shares the mover's new x and z, so the
		// mover must have been moved onto a room trigger.
		Transform room = LevelManager.roomTransforms.Single(r => r.Find("Trigger").position.x == p.x && r.Find("Trigger").position.z == p.z);
		Assert.NotEqual(LevelManager.currRoomTransform.name, room.name);
		Play.NoErrors();
	}

	[Fact]
	public void Mover3DFliesAndTurnsOnContact() {
		Lone();
		AI3DController ai = Scene(() => {
			// Six 2-unit cubes centred 1.5 from the origin along each axis close the fly in; their
			// inner faces are 0.5 from the origin.
			foreach(Vector3 d in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back }) Wall(d * 1.5f, Vector3.one * 2);
			AI3DController a = Put<AI3DController>("Fly", Vector3.zero, 0.2f, false);
			// The body is non-kinematic with gravity off, so any change in height comes from the
			// mover itself.
			a.thisRB = Body(a, false); a.thisRB.useGravity = false; a.speed = 3;
			return a;
		});
		Play.Frames(1);
		Vector3 heading = ai.transform.right;
		Play.Seconds(1.5f);
		Assert.NotEqual(0f, ai.transform.position.y);
		// A change of more than one degree in its right vector shows it turned after touching the
		// walls.
		Assert.True(Vector3.Angle(heading, ai.transform.right) > 1);
	}

	[Fact]
	public void RoboVacuumCarriesWhatSitsOnIt() {
		Lone();
		GameObject vac = null, toy = null;
		EngineHost.Build(() => {
			vac = Put<RoboVacuum>("RoboVacuum", Vector3.zero, 1).gameObject;
			toy = Box("Toy", V(0, 0.5f, 0), Vector3.one * 0.2f, false, typeof(Rigidbody));
		});
		// Fifty steps of 0.02 carry the vacuum 1.0 along x, and the toy resting on it must end
		// near x = 1, checked to one decimal place.
		for(int i = 0; i < 50; i++) { vac.transform.position += V(0.02f, 0, 0); Play.Frames(1); }
		Assert.Equal(1, toy.transform.position.x, 1);
	}

	[Theory]
	[InlineData(false, false, true)]
	[InlineData(true, false, true)]
	[InlineData(true, true, false)]
	public void TreasureBoxBreaksOnTheFloor(bool key, bool litterbox, bool reward) {
		Vector3 yard = Level();
		// Only a box holding a key, broken while litterbox is set, spawns no reward; every other
		// case spawns exactly one.
		LevelManager.isLitterbox = litterbox;
		GameObject pieces = Prefab("Pieces");
		// The two pieces sit 0.5 either side of the prefab's centre. After the break each must be
		// more than 1 from the yard point, so they were pushed outward.
		foreach(float x in new[] { -0.5f, 0.5f }) { Transform p = new GameObject("Piece", typeof(Rigidbody)).transform; p.SetParent(pieces.transform, false); p.localPosition = V(x, 0, 0); }
		TreasureBox box = Scene(() => Put<TreasureBox>("Box", yard + Vector3.up, 0.5f, false));
		Body(box, false);
		box.spawnObj = Prefab("Reward"); box.breakPieces = pieces; box.containsKey = key;
		Play.Seconds(1);
		// Unity's overloaded equality makes a destroyed component compare equal to null.
		Assert.True(box == null);
		Assert.Equal(reward ? 1 : 0, Count("Reward(Clone)"));
		Transform[] parts = Find("Pieces(Clone)").transform.Cast<Transform>().ToArray();
		Assert.True(parts[0].position.x < yard.x - 1 && parts[1].position.x > yard.x + 1);
		Play.NoErrors();
	}

	[Theory]
	[InlineData(false, 5, 15)]
	[InlineData(true, 0, 0)]
	public void TreasureSpawnerMakesAPowerUpBoxOneInFiveUntilDone(bool done, int min, int max) {
		Level();
		LevelManager.roomManager.done = done;
		GameObject up = Prefab("UpBox"), power = Prefab("PowerBox");
		EngineHost.Build(() => {
			for(int i = 0; i < 50; i++) { TreasureSpawner s = new GameObject("Spawner", typeof(TreasureSpawner)).GetComponent<TreasureSpawner>(); s.upgradeBox = up; s.powerUpBox = power; }
		});
		Play.Frames(1);
		Assert.InRange(Count("PowerBox(Clone)"), min, max);
		// Each spawner must make exactly one box of either kind and then remove itself.
		Assert.Equal(50, Count("PowerBox(Clone)") + Count("UpBox(Clone)"));
		Assert.Equal(0, Count("Spawner"));
	}

	[Fact]
	public void SpawnTreasureBoxPlacesABoxOnItsSurface() {
		Lone();
		EngineHost.Build(() => {
			SpawnTreasureBox s = new GameObject("BoxSpot", typeof(SpawnTreasureBox)).GetComponent<SpawnTreasureBox>();
			s.transform.position = V(2, 1.5f, 0);
			s.spawnSurface = Box("Shelf", V(2, 1, 0), Vector3.one, false).GetComponent<Collider>(); s.treasureBox = Prefab("TBox");
			// The shelf is turned 30° about y, and the box must take the same heading and sit at
			// the asserted height above the shelf's top face at 1.5.
			s.spawnSurface.transform.rotation = Quaternion.Euler(0, 30, 0);
		});
		Play.Frames(1);
		Transform box = Find("TBox(Clone)").transform;
		Assert.Equal(2.13f, box.position.y, 3);
		Assert.Equal(30, box.eulerAngles.y, 2);
	}

	// In VR the dispenser takes no damage (and drops nothing)
	[Theory]
	[InlineData(false, 3, 1)]
	[InlineData(true, 4, 0)]
	public void DispenserDropsABoxOnTheLastPawHit(bool vive, int hits, int boxes) {
		Vector3 yard = Level();
		if(vive) LevelManager.currVRMode = LevelManager.VRModes.VIVE;
		GameObject paw = null;
		UpgradeDispenser d = Scene(() => { paw = Toucher("Paw", yard + V(3, 0, 0)); return Put<UpgradeDispenser>("Dispenser", yard, 0.5f); });
		d.hitParticles = Prefab("Sparks"); d.treasureBox = Prefab("DispBox"); d.interactParticles = new GameObject("Glow");
		// The first two touches drop nothing.
		Touch(paw, yard, 2);
		Assert.Equal(0, Count("DispBox(Clone)"));
		Touch(paw, yard, 2);
		// On desktop, four touches give three sparks and one box, counted once in the toy stat,
		// and the glow is switched off. In VR every touch sparks, nothing drops and the glow stays
		// on.
		Assert.Equal((hits, boxes, boxes, boxes == 0), (Count("Sparks(Clone)"), Count("DispBox(Clone)"), Stat("CatToysPlayedWith"), d.interactParticles.activeSelf));
		Play.NoErrors();
	}

	[Fact]
	public void SpinnerBallSpinsAfterAHit() {
		Vector3 yard = Level();
		GameObject paw = null;
		SpinnerBall ball = Scene(() => {
			paw = Toucher("Paw", yard + V(5, 0, 0));
			Transform hub = new GameObject("Spinner").transform;
			hub.position = yard;
			SpinnerBall b = Put<SpinnerBall>("Ball", yard, 0.3f);
			b.transform.parent = hub;
			b.hitParticles = Prefab("Sparks"); b.treasureBox = Prefab("DispBox");
			return b;
		});
		// The ball must stay still before any hit. A single paw contact must then throw it more
		// than 0.5 from where it rested, and leave it at the asserted distance from the hub.
		Play.Frames(5);
		Vector3 rest = ball.transform.position;
		Play.Frames(5);
		Assert.Equal(rest, ball.transform.position);
		paw.transform.position = rest; Play.Frames(3);
		Assert.True(Vector3.Distance(rest, ball.transform.position) > 0.5f);
		Assert.Equal(0.908f, Vector3.Distance(ball.transform.position, yard), 3);
		Play.NoErrors();
	}

	[Fact]
	public void DispenserTriggerDropsOneBoxOnFirstPlayerContact() {
		Vector3 yard = Level();
		GameObject cat = Scene(() => { Put<UpgradeDispenserTrigger>("Pad", yard, 0.5f).treasureBox = Prefab("PadBox"); return Toucher("Player", yard + V(3, 0, 0)); });
		// Two contacts by the Player-tagged toucher must still give only one box.
		Touch(cat, yard, 2);
		Assert.Equal(1, Count("PadBox(Clone)"));
		Play.NoErrors();
	}

	[Fact]
	public void ToiletPaperPullsSheetsUpToItsMaximumThenTheBox() {
		Vector3 yard = Level();
		GameObject sheet = Prefab("Sheet", typeof(Rigidbody), typeof(HingeJoint));
		// The sheet prefab gets two End children, the second 0.3 behind the first along z.
		for(int i = 0; i < 2; i++) new GameObject("End").transform.SetParent(sheet.transform, false);
		sheet.transform.GetChild(1).localPosition = V(0, 0, -0.3f);
		GameObject paw = null;
		ToiletPaper tp = Scene(() => { paw = Toucher("Paw", yard + V(3, 0, 0)); return Put<ToiletPaper>("TPHolder", yard, 0.4f); });
		tp.thisRB = Body(tp, true); tp.paperRollRB = Body(new GameObject("Roll").transform, true);
		tp.paperSheet = sheet; tp.treasureBox = Prefab("TPBox"); tp.maxSheets = 3;
		// Five touches against a maximum of three sheets.
		Touch(paw, yard, 5);
		HingeJoint[] sheets = tp.GetComponentsInChildren<HingeJoint>();
		Assert.Equal(3, sheets.Length);
		// The sheets form a chain: the last one found hangs from the holder's body, and the one
		// before it hangs from that sheet.
		Assert.True(sheets[2].connectedBody == tp.thisRB && sheets[1].connectedBody == sheets[2].GetComponent<Rigidbody>());
		// The box and the toy stat each count once, even though the paw kept touching after the
		// last sheet.
		Assert.Equal((1, 1), (Count("TPBox(Clone)"), Stat("CatToysPlayedWith")));
		Play.NoErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void StarwhalHeartCountsUnlessAWallIsBetween(bool wall) {
		Vector3 yard = Level();
		GameObject paw = null;
		StarwhalHeart heart = Scene(() => {
			PhysObj whal = Put<PhysObj>("Starwhal", yard, 1, false);
			Body(whal, true);
			whal.objType = "Toy"; whal.gameObject.layer = LayerMask.NameToLayer("PlayObj");
			StarwhalHeart h = Put<StarwhalHeart>("Heart", yard + Vector3.up, 0.3f);
			h.physObjScr = whal; h.destroyObj = whal.gameObject;
			paw = Toucher("Paw", yard + V(0, 1, 3));
			// The wall sits halfway between the paw's start at z + 3 and the heart, on the paw's
			// line of travel.
			if(wall) Wall(yard + V(0, 1, 1.5f), Vector3.one * 0.5f);
			return h;
		});
		Touch(paw, heart.transform.position);
		Assert.Equal(!wall, heart.physObjScr.hasBeenCounted);
		Play.Seconds(3);
		// Three seconds later the counted toy has been destroyed, while the walled-off one
		// remains.
		Assert.Equal(wall, heart.physObjScr != null);
		Play.NoErrors();
	}

	// Leaving resets the timer; the sun spot also drops its flag
	[Theory]
	[InlineData(typeof(SitTrigger), "triggered", true)]
	[InlineData(typeof(Sunbathing), "catSunbathing", false)]
	public void SpotsLatchAfterTheirTimeAndResetOnLeaving(Type type, string flag, bool keptAfterLeaving) {
		Lone();
		GameObject cat = null;
		Component spot = Scene(() => { cat = Toucher("Player", V(5, 0, 0)); return Box("Spot", Vector3.zero, Vector3.one, true, type).GetComponent(type); });
		// Only the sit spot's duration is set here, to 3 seconds.
		if(spot is SitTrigger sit) sit.sitDur = 3;
		Func<bool> on = () => (bool)type.GetField(flag).GetValue(spot);
		// Stay holds the cat on the spot for s seconds, then moves it away and waits two frames
		// for the exit.
		void Stay(float s) { cat.transform.position = Vector3.zero; Play.Seconds(s); cat.transform.position = V(5, 0, 0); Play.Frames(2); }
		Stay(2);
		// After a 2-second visit and leaving, a new 2 seconds must not latch, so the earlier visit
		// was not counted. Another 1.2 seconds makes 3.2, past the 3-second sit time.
		cat.transform.position = Vector3.zero; Play.Seconds(2);
		Assert.False(on());
		Play.Seconds(1.2f);
		Assert.True(on());
		// A zero-length visit only enters and leaves. The sit flag stays set and the sun flag is
		// cleared.
		Stay(0);
		Assert.Equal(keptAfterLeaving, on());
	}

	[Theory]
	[InlineData(-1, 2, true)]
	[InlineData(1, 3, false)]
	public void DatedObjectShowsInsideItsDatesOnly(int fromDays, int toDays, bool shown) {
		Lone();
		// Yesterday to two days ahead includes today; tomorrow to three days ahead does not.
		DateTime from = DateTime.Today.AddDays(fromDays), to = DateTime.Today.AddDays(toDays);
		EnableObjectOnDates e = Scene(() => new GameObject("Hat", typeof(EnableObjectOnDates)).GetComponent<EnableObjectOnDates>());
		e.startYear = from.Year; e.startMonth = from.Month; e.startDay = from.Day;
		e.endYear = to.Year; e.endMonth = to.Month; e.endDay = to.Day;
		Play.Frames(1);
		Assert.Equal(shown, e.gameObject.activeSelf);
	}

	[Fact]
	public void SpawnerDropsLightObjectsUpToItsLimitUnderObjects() {
		Lone();
		ObjList list = ScriptableObject.CreateInstance<ObjList>();
		// The masses choose the names, with anything under 4 named Cup. Only cups are expected to
		// spawn, so the 6 kg anvil must be passed over.
		list.objList = new[] { 1f, 6f }.Select(m => { GameObject g = Prefab(m < 4 ? "Cup" : "Anvil", typeof(BoxCollider), typeof(PhysObj)); Body(g.transform, true).mass = m; return g; }).ToArray();
		SpawnRandomPhysObj s = Scene(() => Put<SpawnRandomPhysObj>("Sky", V(0, 10, 0), 4));
		// Intervals between 0 and 0.1 seconds give the two seconds room for far more than the
		// limit of 6.
		s.thisCollider = s.GetComponent<Collider>(); s.objLists.Add(list); s.objLimit = 6; s.timerLimits = new Vector2(0, 0.1f);
		Play.Seconds(2);
		Transform[] spawned = GameObject.Find("Objects").transform.Cast<Transform>().ToArray();
		Assert.Equal(6, spawned.Length);
		// Each spawned cup must be a moving body with its PhysObj removed.
		Assert.All(spawned, t => Assert.True(t.name == "Cup(Clone)" && !t.GetComponent<Rigidbody>().isKinematic && t.GetComponent<PhysObj>() == null));
	}

	[Fact]
	public void PhotographerSavesTheClickedObjectsPicture() {
		Lone();
		// The working directory is switched to a fresh temporary folder, so the picture's relative
		// path lands there. It is put back in finally, even when an assertion fails.
		string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cat-tests", Guid.NewGuid().ToString("N"))).FullName, cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(dir);
		try {
			EngineHost.Build(() => {
				new GameObject("Main Camera", typeof(Camera), typeof(PhotographObjs)).tag = "MainCamera";
				Box("Vase", V(0, 0, 5), Vector3.one, false);
			});
			// Clicking the centre of the screen aims straight ahead from the camera at the origin,
			// onto the vase 5 units down z.
			Input.mousePosition = V(Screen.width / 2, Screen.height / 2, 0);
			Input.SetMouseButton(0, true); Play.Frames(1);
			Assert.Equal(0, Time.timeScale);
			Assert.True(File.Exists(Path.Combine(dir, "Assets/GUI/PhysObjSprites/Vase.png")));
		} finally { Directory.SetCurrentDirectory(cwd); }
	}

	[Theory]
	[InlineData(LevelManager.VRModes.NONE, true)]
	[InlineData(LevelManager.VRModes.VIVE, false)]
	public void IntroResetsTimeAndLocksTheCursorOnDesktop(LevelManager.VRModes mode, bool locked) {
		Lone();
		LevelManager.currVRMode = mode;
		// The starting values are deliberately wrong, so the intro has to reset each one.
		Time.timeScale = 0.2f; Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
		StartIntroCinematic intro = Scene(() => new GameObject("Intro", typeof(StartIntroCinematic)).GetComponent<StartIntroCinematic>());
		Play.Frames(1);
		// Time scale always returns to 1; the cursor is locked and hidden only without VR.
		Assert.Equal((1f, locked, !locked), (Time.timeScale, Cursor.lockState == CursorLockMode.Locked, Cursor.visible));
	}

	// With Steam off nothing is logged at all
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SteamScriptLogsTheNameOnlyWhenSteamRuns(bool steam) {
		Lone();
		// SteamManager is reset before and after, so no other test sees a running session.
		SteamManager.Reset();
		if(steam) SteamManager.StartForTest("Whiskers");
		// Console output is captured here and restored in finally.
		TextWriter was = Console.Out; StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { EngineHost.Build(() => new GameObject("Steam", typeof(SteamScript))); Play.Frames(1); }
		finally { Console.SetOut(was); SteamManager.Reset(); }
		Assert.Equal(steam ? "Whiskers" + Environment.NewLine : "", log.ToString());
	}

	[Fact]
	public void LaserPointerAimsAtItsTargetsInTurn() {
		Lone();
		// Both targets are 5 from the origin and 90° apart: (3,0,4)·(-4,0,3) = -12 + 12 = 0.
		Vector3 a = V(3, 0, 4), b = V(-4, 0, 3);
		LaserPointerLook laser = Scene(() => new GameObject("Laser", typeof(LaserPointerLook)).GetComponent<LaserPointerLook>());
		laser.targetList = new[] { a, b }.Select(p => { GameObject t = new GameObject("Dot"); t.transform.position = p; return t; }).ToList();
		Play.Frames(1);
		Assert.True(Vector3.Angle(laser.transform.forward, a) < 0.5f);
		laser.NextTarget();
		Play.Frames(2);
		// After two frames the aim must be 5° to 89° from b, so it has left a but has not yet
		// arrived.
		Assert.InRange(Vector3.Angle(laser.transform.forward, b), 5, 89); // turns, not jumps
		Play.Seconds(5);
		Assert.True(Vector3.Angle(laser.transform.forward, b) < 1);
		laser.NextTarget();
		Assert.Equal(laser.targetList[1], laser.currTarget);
	}
}
