using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Toys, boxes, triggers and the small scripts (jobs 11-19), each placed in a small scene as a level would hold it.
public class ToyTests {
	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
	static void Lone() { EngineHost.Reset(); LevelManager.ResetAllVars(); LevelManager.roomManager = null; }
	static T Scene<T>(Func<T> build) { T r = default; EngineHost.Build(() => r = build()); return r; }
	static GameObject Prefab(string name, params Type[] comps) {
		EngineHost.PrefabMode = true;
		try { return new GameObject(name, comps); } finally { EngineHost.PrefabMode = false; }
	}
	static GameObject Box(string name, Vector3 pos, float size, bool trigger, params Type[] comps) => Box(name, pos, Vector3.one * size, trigger, comps);
	static GameObject Box(string name, Vector3 pos, Vector3 size, bool trigger, params Type[] comps) {
		GameObject g = new GameObject(name, comps);
		g.transform.position = pos;
		BoxCollider c = g.AddComponent<BoxCollider>();
		c.size = size; c.isTrigger = trigger;
		return g;
	}
	static Rigidbody Body(GameObject g, bool kinematic) { Rigidbody r = g.AddComponent<Rigidbody>(); r.isKinematic = kinematic; return r; }
	// A paw or the player: a small kinematic trigger body with that tag and name, under a parent
	static GameObject Toucher(string tag, Vector3 pos) {
		GameObject g = Box(tag, pos, 0.2f, true); g.tag = tag; Body(g, true);
		GameObject holder = new GameObject(tag + "Holder");
		holder.transform.position = pos;
		g.transform.parent = holder.transform;
		return g;
	}
	static void Touch(GameObject t, Vector3 at) {
		Vector3 away = t.transform.position;
		t.transform.position = at; Play.Frames(3);
		t.transform.position = away; Play.Frames(15);
	}
	static int Count(string name) => EngineHost.Objects.Count(g => g.name == name);
	static GameObject Find(string name) => EngineHost.Objects.FirstOrDefault(g => g.name == name);
	// Open ground beside the generated house
	static Vector3 Yard(float y = 0.5f) => V(LevelManager.currBuildingBounds.max.x + 4, y, 0);
	static int Stat(string key) => GameManager.saveData.statInts[key];

	// Job 11: moving toys
	[Fact]
	public void Mover2DTurnsAtWallsInsideItsPen() {
		Lone();
		LevelManager.currBuildingBounds = new Bounds(Vector3.zero, Vector3.one * 50);
		AI2DController ai = Scene(() => {
			foreach(int s in new[] { -1, 1 }) {
				Box("Wall", V(2.1f * s, 0.5f, 0), V(0.2f, 1, 4.4f), false).layer = LayerMask.NameToLayer("Wall");
				Box("Wall", V(0, 0.5f, 2.1f * s), V(4.4f, 1, 0.2f), false).layer = LayerMask.NameToLayer("Wall");
			}
			GameObject m = Box("Mouse", V(0, 0.5f, 0), 0.2f, false, typeof(AI2DController));
			AI2DController a = m.GetComponent<AI2DController>();
			a.thisRB = Body(m, true); a.speed = 3; a.hitLayers = 1 << LayerMask.NameToLayer("Wall");
			return a;
		});
		float path = 0; Vector3 last = ai.transform.position;
		for(int i = 0; i < 500; i++) {
			Play.Frames(1);
			Vector3 p = ai.transform.position;
			path += Vector3.Distance(p, last); last = p;
			Assert.InRange(Mathf.Max(Mathf.Abs(p.x), Mathf.Abs(p.z)), 0, 2f);
			Assert.Equal(0.5f, p.y, 3);
		}
		Assert.True(path > 20, "moved " + path);
		Play.NoErrors();
	}

	[Fact]
	public void Mover2DOutsideTheBuildingLandsInAnotherRoom() {
		Play.Level();
		AI2DController ai = Scene(() => {
			GameObject m = Box("Mouse", Yard(), 0.2f, false, typeof(AI2DController));
			m.GetComponent<AI2DController>().thisRB = Body(m, true);
			return m.GetComponent<AI2DController>();
		});
		Play.Frames(1);
		Transform room = LevelManager.roomTransforms.First(r => r.Find("Trigger").position.x == ai.transform.position.x);
		Assert.NotEqual(LevelManager.currRoomTransform, room);
		Assert.Equal(room.Find("Trigger").position.z, ai.transform.position.z);
		Play.NoErrors();
	}

	[Fact]
	public void Mover3DFliesAndTurnsOnContact() {
		Lone();
		AI3DController ai = Scene(() => {
			foreach(Vector3 d in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
				Box("Wall", d * 1.5f, 2, false).layer = LayerMask.NameToLayer("Wall");
			GameObject f = Box("Fly", V(0, 0, 0), 0.2f, false, typeof(AI3DController));
			AI3DController a = f.GetComponent<AI3DController>();
			a.thisRB = Body(f, false); a.thisRB.useGravity = false; a.speed = 3;
			return a;
		});
		Play.Frames(1);
		Vector3 start = ai.transform.position, heading = ai.transform.right;
		Play.Seconds(1.5f);
		Assert.NotEqual(start.y, ai.transform.position.y);
		Assert.True(Vector3.Angle(heading, ai.transform.right) > 1);
		Assert.InRange(ai.transform.position.magnitude, 0, 1);
		Play.NoErrors();
	}

	[Fact]
	public void RoboVacuumCarriesWhatSitsOnIt() {
		Lone();
		GameObject vac = null, toy = null;
		EngineHost.Build(() => {
			vac = Box("RoboVacuum", Vector3.zero, 1, true, typeof(RoboVacuum));
			toy = Box("Toy", V(0, 0.5f, 0), 0.2f, false); Body(toy, false);
		});
		for(int i = 0; i < 50; i++) { vac.transform.position += V(0.02f, 0, 0); Play.Frames(1); }
		Assert.Equal(1, toy.transform.position.x, 1);
		Play.NoErrors();
	}

	[Fact]
	public void PawCatchesMouseDroppingABox() {
		Play.Level();
		GameObject prize = Prefab("MouseBox");
		GameObject paw = null;
		GameObject mouse = Scene(() => {
			GameObject m = Box("Mouse", Yard(), 0.3f, true, typeof(MouseScript));
			m.GetComponent<MouseScript>().treasureBox = prize;
			paw = Toucher("Paw", Yard() + V(3, 0, 0));
			return m;
		});
		Touch(paw, mouse.transform.position);
		Assert.True(mouse == null);
		Assert.Equal(1, Count("MouseBox(Clone)"));
		Assert.Equal(1, Stat("MiceCaught"));
		Play.NoErrors();
	}

	// Job 12: boxes and dispensers
	[Theory]
	[InlineData(false, false, true)]
	[InlineData(true, false, true)]
	[InlineData(true, true, false)]
	public void TreasureBoxBreaksOnTheFloor(bool key, bool litterbox, bool reward) {
		Play.Level();
		LevelManager.isLitterbox = litterbox;
		GameObject pieces = Prefab("Pieces");
		for(int i = 0; i < 2; i++) {
			GameObject p = new GameObject("Piece", typeof(Rigidbody));
			p.transform.SetParent(pieces.transform, false);
			p.transform.localPosition = V(i - 0.5f, 0, 0);
		}
		AudioClip keySound = new AudioClip { name = "KeyBreak" }, plain = new AudioClip { name = "Break" };
		TreasureBox box = Scene(() => {
			GameObject b = Box("Box", Yard(1), 0.5f, false, typeof(TreasureBox));
			Body(b, false);
			TreasureBox t = b.GetComponent<TreasureBox>();
			t.spawnObj = Prefab("Reward"); t.breakPieces = pieces; t.containsKey = key;
			t.breakSoundKey = keySound; t.breakSound = plain;
			return t;
		});
		Play.Seconds(1);
		Assert.True(box == null);
		Assert.Equal(reward ? 1 : 0, Count("Reward(Clone)"));
		Rigidbody[] parts = Find("Pieces(Clone)").GetComponentsInChildren<Rigidbody>();
		Assert.True(parts[0].transform.position.x < Yard().x - 1 && parts[1].transform.position.x > Yard().x + 1);
		Assert.Contains(EngineHost.Objects, g => g.name.StartsWith("AudioObj") && g.GetComponent<AudioSource>().clip == (key && !litterbox ? keySound : plain));
		Play.NoErrors();
	}

	[Theory]
	[InlineData(false, 5, 15)]
	[InlineData(true, 0, 0)]
	public void TreasureSpawnerMakesAPowerUpBoxOneTimeInFiveBeforeTheLevelIsDone(bool done, int min, int max) {
		Play.Level();
		LevelManager.roomManager.done = done;
		GameObject up = Prefab("UpgradeBox2"), power = Prefab("PowerUpBox");
		EngineHost.Build(() => {
			for(int i = 0; i < 50; i++) {
				TreasureSpawner s = new GameObject("Spawner", typeof(TreasureSpawner)).GetComponent<TreasureSpawner>();
				s.upgradeBox = up; s.powerUpBox = power;
			}
		});
		Play.Frames(1);
		Assert.InRange(Count("PowerUpBox(Clone)"), min, max);
		Assert.Equal(50, Count("PowerUpBox(Clone)") + Count("UpgradeBox2(Clone)"));
		Assert.Equal(0, Count("Spawner"));
	}

	[Fact]
	public void SpawnTreasureBoxPlacesABoxOnItsSurface() {
		Lone();
		EngineHost.Build(() => {
			GameObject shelf = Box("Shelf", V(2, 1, 0), 1, false);
			shelf.transform.rotation = Quaternion.Euler(0, 30, 0);
			SpawnTreasureBox s = new GameObject("BoxSpot", typeof(SpawnTreasureBox)).GetComponent<SpawnTreasureBox>();
			s.transform.position = V(2, 1.5f, 0);
			s.spawnSurface = shelf.GetComponent<Collider>(); s.treasureBox = Prefab("TBox");
		});
		Play.Frames(1);
		Transform box = Find("TBox(Clone)").transform;
		Assert.Equal(2.13f, box.position.y, 3);
		Assert.Equal(30, box.eulerAngles.y, 2);
	}

	[Theory]
	[InlineData(false, 3, 1)]
	[InlineData(true, 4, 0)]
	public void DispenserDropsABoxOnTheLastPawHit(bool vive, int hits, int boxes) {
		Play.Level();
		if(vive) LevelManager.currVRMode = LevelManager.VRModes.VIVE;
		GameObject paw = null, glow = null;
		UpgradeDispenser d = Scene(() => {
			UpgradeDispenser u = Box("Dispenser", Yard(), 0.5f, true, typeof(UpgradeDispenser)).GetComponent<UpgradeDispenser>();
			u.hitParticles = Prefab("Sparks"); u.treasureBox = Prefab("DispBox");
			u.interactParticles = glow = new GameObject("Glow");
			paw = Toucher("Paw", Yard() + V(3, 0, 0));
			return u;
		});
		Touch(paw, Yard()); Touch(paw, Yard());
		Assert.Equal(0, Count("DispBox(Clone)"));
		Touch(paw, Yard()); Touch(paw, Yard());
		Assert.Equal(hits, Count("Sparks(Clone)"));
		Assert.Equal(boxes, Count("DispBox(Clone)"));
		Assert.Equal(boxes, Stat("CatToysPlayedWith"));
		Assert.Equal(boxes == 0, glow.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void SpinnerBallSpinsAfterAHit() {
		Play.Level();
		GameObject paw = null;
		SpinnerBall ball = Scene(() => {
			GameObject hub = new GameObject("Spinner");
			hub.transform.position = Yard();
			SpinnerBall b = Box("Ball", Yard(), 0.3f, true, typeof(SpinnerBall)).GetComponent<SpinnerBall>();
			b.transform.parent = hub.transform;
			b.hitParticles = Prefab("Sparks"); b.treasureBox = Prefab("DispBox");
			paw = Toucher("Paw", Yard() + V(5, 0, 0));
			return b;
		});
		Play.Frames(5);
		Vector3 rest = ball.transform.position;
		Assert.Equal(0.908f, Vector3.Distance(rest, Yard()), 3);
		Play.Frames(5);
		Assert.Equal(rest, ball.transform.position);
		Touch(paw, rest);
		Assert.True(Vector3.Distance(rest, ball.transform.position) > 0.5f);
		Assert.Equal(0.908f, Vector3.Distance(ball.transform.position, Yard()), 3);
		Play.NoErrors();
	}

	[Fact]
	public void DispenserTriggerDropsOneBoxOnFirstPlayerContact() {
		Play.Level();
		GameObject cat = null;
		Scene(() => {
			UpgradeDispenserTrigger t = Box("Pad", Yard(), 0.5f, true, typeof(UpgradeDispenserTrigger)).GetComponent<UpgradeDispenserTrigger>();
			t.treasureBox = Prefab("PadBox");
			return cat = Toucher("Player", Yard() + V(3, 0, 0));
		});
		Touch(cat, Yard()); Touch(cat, Yard());
		Assert.Equal(1, Count("PadBox(Clone)"));
		Play.NoErrors();
	}

	[Fact]
	public void ToiletPaperPullsSheetsUpToItsMaximumThenTheBox() {
		Play.Level();
		GameObject sheet = Prefab("Sheet", typeof(Rigidbody), typeof(HingeJoint));
		for(int i = 0; i < 2; i++) new GameObject("End" + i).transform.SetParent(sheet.transform, false);
		sheet.transform.GetChild(1).localPosition = V(0, 0, -0.3f);
		GameObject paw = null;
		ToiletPaper tp = Scene(() => {
			GameObject holder = Box("TPHolder", Yard(), 0.4f, true, typeof(ToiletPaper));
			ToiletPaper t = holder.GetComponent<ToiletPaper>();
			t.thisRB = Body(holder, true);
			t.paperRollRB = Body(new GameObject("Roll"), true);
			t.paperSheet = sheet; t.treasureBox = Prefab("TPBox"); t.maxSheets = 3;
			paw = Toucher("Paw", Yard() + V(3, 0, 0));
			return t;
		});
		for(int i = 0; i < 5; i++) Touch(paw, Yard());
		HingeJoint[] sheets = tp.GetComponentsInChildren<HingeJoint>();
		Assert.Equal(3, sheets.Length);
		Assert.Equal(tp.thisRB, sheets[2].connectedBody);
		Assert.Equal(sheets[2].GetComponent<Rigidbody>(), sheets[1].connectedBody);
		Assert.Equal(1, Count("TPBox(Clone)"));
		Assert.Equal(1, Stat("CatToysPlayedWith"));
		Play.NoErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void StarwhalHeartCountsUnlessAWallIsBetween(bool wall) {
		Play.Level();
		GameObject paw = null;
		StarwhalHeart heart = Scene(() => {
			GameObject whal = Box("Starwhal", Yard(), 1, false, typeof(PhysObj));
			Body(whal, true);
			whal.layer = LayerMask.NameToLayer("PlayObj");
			whal.GetComponent<PhysObj>().points = 40;
			StarwhalHeart h = Box("Heart", Yard() + V(0, 1, 0), 0.3f, true, typeof(StarwhalHeart)).GetComponent<StarwhalHeart>();
			h.physObjScr = whal.GetComponent<PhysObj>(); h.destroyObj = whal;
			paw = Toucher("Paw", Yard() + V(0, 1, 3));
			if(wall) Box("Wall", Yard() + V(0, 1, 1.5f), 0.5f, false).layer = LayerMask.NameToLayer("Wall");
			return h;
		});
		Touch(paw, heart.transform.position);
		Assert.Equal(!wall, heart.physObjScr.hasBeenCounted);
		Play.Seconds(3);
		Assert.Equal(wall, heart.physObjScr != null);
		Play.NoErrors();
	}

	// Job 13: a sitting spot latches after its time; leaving resets the timer (the sun spot also its flag)
	[Theory]
	[InlineData(typeof(SitTrigger), "triggered", true)]
	[InlineData(typeof(Sunbathing), "catSunbathing", false)]
	public void SpotsLatchAfterTheirTimeAndResetOnLeaving(Type type, string flag, bool keptAfterLeaving) {
		Lone();
		GameObject cat = null;
		MonoBehaviour spot = Scene(() => {
			GameObject s = Box("Spot", V(0, 0, 0), 1, true, type);
			if(s.GetComponent<SitTrigger>() != null) s.GetComponent<SitTrigger>().sitDur = 3;
			cat = Toucher("Player", V(5, 0, 0));
			return (MonoBehaviour)s.GetComponent(type);
		});
		Func<bool> on = () => (bool)type.GetField(flag).GetValue(spot);
		cat.transform.position = Vector3.zero; Play.Seconds(2);
		cat.transform.position = V(5, 0, 0); Play.Frames(2);
		cat.transform.position = Vector3.zero; Play.Seconds(2);
		Assert.False(on());
		Play.Seconds(1.2f);
		Assert.True(on());
		cat.transform.position = V(5, 0, 0); Play.Frames(2);
		Assert.Equal(keptAfterLeaving, on());
		Play.NoErrors();
	}

	// Job 14
	[Theory]
	[InlineData(-1, 2, true)]
	[InlineData(1, 3, false)]
	[InlineData(-3, -1, false)]
	public void DatedObjectShowsInsideItsDatesOnly(int fromDays, int toDays, bool shown) {
		Lone();
		DateTime from = DateTime.Today.AddDays(fromDays), to = DateTime.Today.AddDays(toDays);
		GameObject deco = Scene(() => {
			EnableObjectOnDates e = new GameObject("Hat", typeof(EnableObjectOnDates)).GetComponent<EnableObjectOnDates>();
			e.startYear = from.Year; e.startMonth = from.Month; e.startDay = from.Day;
			e.endYear = to.Year; e.endMonth = to.Month; e.endDay = to.Day;
			return e.gameObject;
		});
		Play.Frames(1);
		Assert.Equal(shown, deco.activeSelf);
	}

	// Job 15
	[Fact]
	public void SpawnerDropsLightObjectsUpToItsLimitUnderObjects() {
		Lone();
		ObjList list = ScriptableObject.CreateInstance<ObjList>();
		list.objList = new[] { 1f, 6f }.Select(m => {
			GameObject g = Prefab(m < 4 ? "Cup" : "Anvil", typeof(BoxCollider), typeof(PhysObj));
			Body(g, true).mass = m;
			return g;
		}).ToArray();
		Scene(() => {
			SpawnRandomPhysObj s = Box("Sky", V(0, 10, 0), 4, true, typeof(SpawnRandomPhysObj)).GetComponent<SpawnRandomPhysObj>();
			s.thisCollider = s.GetComponent<Collider>(); s.objLists.Add(list); s.objLimit = 6; s.timerLimits = new Vector2(0, 0.1f);
			return s;
		});
		Play.Seconds(2);
		Transform[] spawned = GameObject.Find("Objects").transform.Cast<Transform>().ToArray();
		Assert.Equal(6, spawned.Length);
		Assert.All(spawned, t => {
			Assert.Equal("Cup(Clone)", t.name);
			Assert.False(t.GetComponent<Rigidbody>().isKinematic);
			Assert.Null(t.GetComponent<PhysObj>());
		});
	}

	// Job 16
	[Fact]
	public void PhotographerSavesTheClickedObjectsPicture() {
		Lone();
		string dir = Path.Combine(Path.GetTempPath(), "cat-tests", Guid.NewGuid().ToString("N")), cwd = Directory.GetCurrentDirectory();
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
		try {
			EngineHost.Build(() => {
				GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(PhotographObjs));
				cam.tag = "MainCamera";
				Box("Vase", V(0, 0, 5), 1, false);
			});
			Input.mousePosition = V(Screen.width / 2, Screen.height / 2, 0);
			Input.SetMouseButton(0, true); Play.Frames(1);
			Assert.Equal(0, Time.timeScale);
			Assert.True(File.Exists(Path.Combine(dir, "Assets/GUI/PhysObjSprites/Vase.png")));
		} finally { Directory.SetCurrentDirectory(cwd); }
	}

	// Job 17
	[Theory]
	[InlineData(LevelManager.VRModes.NONE, true)]
	[InlineData(LevelManager.VRModes.VIVE, false)]
	public void IntroResetsTimeAndLocksTheCursorOnDesktop(LevelManager.VRModes mode, bool locked) {
		Lone();
		LevelManager.currVRMode = mode;
		Time.timeScale = 0.2f; Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
		StartIntroCinematic intro = Scene(() => new GameObject("Intro", typeof(StartIntroCinematic)).GetComponent<StartIntroCinematic>());
		intro.furMaterials = new Material[3];
		Play.Frames(1);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(locked, Cursor.lockState == CursorLockMode.Locked);
		Assert.Equal(!locked, Cursor.visible);
		var ind = typeof(StartIntroCinematic).GetField("matInd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Assert.Equal(new[] { 1, 2, 0 }, Enumerable.Range(0, 3).Select(_ => { intro.ChangeMaterial(); return (int)ind.GetValue(intro); }));
	}

	// Job 18
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SteamScriptLogsTheNameOnlyWhenSteamRuns(bool steam) {
		Lone();
		SteamManager.Reset();
		if(steam) SteamManager.StartForTest("Whiskers");
		TextWriter was = Console.Out; StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			EngineHost.Build(() => new GameObject("Steam", typeof(SteamScript)));
			Play.Frames(1);
		} finally { Console.SetOut(was); SteamManager.Reset(); }
		Assert.Equal(steam, log.ToString().Contains("Whiskers"));
	}

	// Job 19
	[Fact]
	public void LaserPointerAimsAtItsTargetsInTurn() {
		Lone();
		LaserPointerLook laser = Scene(() => {
			LaserPointerLook l = new GameObject("Laser", typeof(LaserPointerLook)).GetComponent<LaserPointerLook>();
			l.targetList = new[] { V(3, 0, 4), V(-4, 0, 3) }.Select(p => { GameObject t = new GameObject("Dot"); t.transform.position = p; return t; }).ToList();
			return l;
		});
		Play.Frames(1);
		Assert.True(Vector3.Angle(laser.transform.forward, V(3, 0, 4)) < 0.5f);
		laser.NextTarget();
		Play.Frames(2);
		Assert.InRange(Vector3.Angle(laser.transform.forward, V(-4, 0, 3)), 5, 89);
		Play.Seconds(5);
		Assert.True(Vector3.Angle(laser.transform.forward, V(-4, 0, 3)) < 1);
		laser.NextTarget();
		Assert.Equal(laser.targetList[1], laser.currTarget);
		Play.NoErrors();
	}
}
