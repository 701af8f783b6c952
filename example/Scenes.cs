/*
 * Start resets the engine host and the LevelManager and GameManager statics, then installs Build
 * as the host's scene loader and loads the named scene through it. Every Build refills the static
 * prefab dictionary and the cats list through MakePrefabs. It then builds the VR menu, or a
 * RoomManager with a floor and, for the tutorial, a fixed tutorial room. MakeRoomManager,
 * MakeBuilding, MakeTutorial and the VR menu all read prefabs by key, so MakePrefabs must run
 * before them in each build. The static tables below decide what gets made. Keys, buildings and
 * the cat list are registered as Resources under "Keys/", "Buildings/" and "CatList".
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Builds from code what the game's Unity scenes and prefabs hold: objects, components and inspector
// values, with blank placeholder art. The host and the tests start scenes through it.
public static partial class Scenes {
	// Build order: index 0 is the desktop main menu (LoadLevel(0)); the desktop menus are empty scenes here
	public static readonly string[] Names = { "MainMenuNewTest", "VRMainMenu", "Tutorial", "ProceduralGeneration", "MainMenuDemo" };
	// Scene loads start the VR player when set
	public static bool VR;

	// Knockable objects: name, type, points, count value, dollar value, size, mass (kg)
	static readonly (string name, string type, int pts, int num, int dol, float size, float mass)[] Toys = {
		("Mug", "Cup", 10, 1, 5, 0.2f, 0.2f), ("Plate", "Plate", 15, 1, 10, 0.25f, 0.3f),
		("Vase", "Vase", 25, 2, 40, 0.3f, 0.5f), ("Book", "Book", 5, 1, 2, 0.25f, 0.2f), ("Lamp", "Lamp", 20, 1, 25, 0.3f, 0.5f) };
	// Bonus-level keys: each opens the bonus building of its name
	static readonly string[] Keys = { "Aquarium", "YarnShop", "PetShop", "Aviary" };
	// Collectibles: name (localization key), type (0 upgrade, 1 power-up), move, jump, swat, time scale
	static readonly (string name, int type, int move, int jump, int swat, float scale)[] Collectibles = {
		("UpgradeMove", 0, 1, 0, 0, 1), ("UpgradeJump", 0, 0, 1, 0, 1), ("UpgradeSwat", 0, 0, 0, 1, 1),
		("PowerUpSpeed", 1, 3, 2, 0, 1), ("PowerUpSlowMo", 1, 2, 0, 0, 0.5f) };
	// Furniture: name, size, against a wall
	static readonly (string name, Vector3 size, bool wall)[] Furniture = {
		("Table", new Vector3(1.2f, 0.8f, 0.8f), false), ("Counter", new Vector3(1.6f, 0.9f, 0.6f), true),
		("Shelf", new Vector3(1.4f, 1.4f, 0.4f), true), ("Dresser", new Vector3(1.2f, 1f, 0.5f), true), ("Nightstand", new Vector3(0.5f, 0.6f, 0.5f), false) };
	// Rooms: name, furniture, objects, area share
	static readonly (string name, string[] furn, string[] objs, int area)[] RoomDefs = {
		("Kitchen", new[] { "Table", "Counter" }, new[] { "Mug", "Plate" }, 35),
		("LivingRoom", new[] { "Shelf", "Table" }, new[] { "Vase", "Lamp", "Book" }, 40),
		("Bedroom", new[] { "Dresser", "Nightstand" }, new[] { "Book", "Lamp", "Mug" }, 25) };

	/// <summary>
	/// The layer given to the desktop player's paw and ground check; Build turns off its collisions
	/// with layer 2.
	/// </summary>
	const int PlayerTriggerLayer = 8;
	// Special events: event object prefab, name key, duration, spawned in the current room at height y, flashy
	static readonly (string obj, string key, float dur, bool inRoom, float y, bool flashy)[] Events = {
		("DimLights", "EventDimLights", 20, false, 0, false), ("DiscoLights", "EventDiscoLights", 20, false, 0, true),
		("Gravity", "EventGravity", 20, false, 0, false), ("LaserPointer", "EventLaserPointer", 25, true, 2.5f, false),
		("RandHiVal", "EventRandHiVal", 20, false, 0, false), ("SpawnMouse", "EventSpawnMouse", 25, true, 0.1f, false) };

	/// <summary>
	/// Cleared and refilled on every Build, keyed by table names plus fixed names; a lookup of a
	/// key never added throws KeyNotFoundException.
	/// </summary>
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	/// <summary>
	/// Set at the end of MakePrefabs; MakeRoomManager and MakeVRMenu read catList[0] from it, so
	/// they only work after a MakePrefabs call.
	/// </summary>
	static CatList cats;

	// A fresh run in the named scene: engine and run state reset, then the scene built.
	public static void Start(string name, bool vr = false) {
		// The host is reset first, then the LevelManager and GameManager statics, so no state from
		// an earlier run reaches the new scene.
		EngineHost.Reset();
		LevelManager.ResetAllVars();
		LevelManager.roomManager = null;
		LevelManager.currCat = null;
		LevelManager.currVRMode = LevelManager.VRModes.NONE;
		LevelManager.mainMenuLaunched = LevelManager.isLitterbox = false;
		GameManager.achievementNotification = GameManager.currUICamera = null;
		// Set before LoadScene because MakeRoomManager reads VR while the scene is built, to
		// choose forceVRMode.
		VR = vr;
		// A copy of Names, so changes to the host's list leave the array untouched.
		EngineHost.SceneNames = new List<string>(Names);
		// Assigned before LoadScene so that the load itself goes through Build.
		EngineHost.SceneLoader = Build;
		EngineHost.LoadScene(name);
	}

	// The SceneLoader: builds one scene by name (Application.LoadLevel comes here too)
	public static void Build(string name) {
		// Both desktop menus (build indices 0 and 4) yield an empty scene: no prefabs, no objects.
		if(name.StartsWith("MainMenu"))
			return;
		// The finally sets PrefabMode back to false even when MakePrefabs throws, so everything
		// built after it is made with the flag off.
		EngineHost.PrefabMode = true;
		try { MakePrefabs(); } finally { EngineHost.PrefabMode = false; }
		// Layer matrix: the cat's ground check and paw meet no room trigger (Ignore Raycast)
		Physics.IgnoreLayerCollision(PlayerTriggerLayer, 2);
		// The VR menu gets no RoomManager or house floor; it builds its own floor.
		if(name == "VRMainMenu") {
			MakeVRMenu();
			return;
		}
		// Only "Tutorial" sets the tutorial flag; "ProceduralGeneration" and any other name get an
		// ordinary room manager.
		RoomManager rm = MakeRoomManager(name == "Tutorial");
		// Box puts the collider's centre at half its height, 0.05, so with the object at y = -0.1
		// the floor spans y -0.1 to 0 and its top is the ground plane.
		GameObject floor = Box("Floor", null, new Vector3(0, -0.1f, 0), new Vector3(40, 0.1f, 40), "Level");
		floor.tag = "Floor";
		floor.AddComponent<BuildingGenerator>();
		// Runs after the floor exists, so the tutorial's table and toys rest on it.
		if(rm.isTutorial) MakeTutorial(rm);
	}

	/// <summary>
	/// SetParent with worldPositionStays false keeps the default local transform under the parent;
	/// with a null parent the object stays at the scene root.
	/// </summary>
	static GameObject Obj(string name, Transform parent, params Type[] comps) {
		GameObject g = new GameObject(name, comps);
		if(parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	// A solid box of the given size standing on its origin (renderer and collider)
	static GameObject Box(string name, Transform parent, Vector3 pos, Vector3 size, string layer) {
		// The collider is raised by half its height so the box stands on its origin: a Table of
		// height 0.8 gets centre 0.4 and a top at 0.8. The mesh is an empty named placeholder, so
		// only the collider gives the box its size.
		GameObject g = Obj(name, parent, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
		g.transform.localPosition = pos;
		g.layer = LayerMask.NameToLayer(layer);
		g.GetComponent<MeshFilter>().mesh = MeshOf(name);
		BoxCollider c = g.GetComponent<BoxCollider>();
		c.size = size;
		c.center = new Vector3(0, size.y / 2, 0);
		return g;
	}

	/// <summary>
	/// Unlike Box, the trigger collider stays centred on the object's origin.
	/// </summary>
	static GameObject Trigger(string name, Transform parent, Vector3 size, params Type[] comps) {
		GameObject g = Obj(name, parent, comps);
		BoxCollider c = g.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = true;
		return g;
	}

	// Layer mask of the house geometry
	static int Walls() { return (1 << LayerMask.NameToLayer("Level")) | (1 << LayerMask.NameToLayer("Wall")); }

	static UILabel Label(string name, Transform parent) { return Obj(name, parent, typeof(UILabel)).GetComponent<UILabel>(); }
	/// <summary>
	/// Placeholder clips all report a length of 3.
	/// </summary>
	static AudioClip Clip(string name) { return new AudioClip { name = name, length = 3 }; }
	static Texture2D Tex(string name) { return new Texture2D { name = name }; }
	static Mesh MeshOf(string name) { return new Mesh { name = name }; }

	/// <summary>
	/// The order of steps matters. The collectibles must exist before the reward spawner reads
	/// "UpgradeMove" and "PowerUpSpeed". "TreasureBox" must exist before MakeEventObjects.
	/// "CatModel" must exist before MakeCats.
	/// </summary>
	static void MakePrefabs() {
		prefabs.Clear();
		foreach(var t in Toys) {
			// Toys are uniform cubes of the table's size on the PlayObj layer, which is the layer
			// the desktop paw's grabLayers uses.
			GameObject g = Box(t.name, null, Vector3.zero, Vector3.one * t.size, "PlayObj");
			Rigidbody rb = g.AddComponent<Rigidbody>();
			rb.isKinematic = true; rb.mass = t.mass;
			PhysObj p = g.AddComponent<PhysObj>();
			// The points, count value, dollar value and type come straight from the Toys row.
			p.objType = t.type; p.points = t.pts; p.numVal = t.num; p.dollarVal = t.dol;
			prefabs[t.name] = g;
		}
		// Furniture is static house geometry on the Level layer with no Rigidbody, so Walls()
		// masks include it.
		foreach(var f in Furniture) prefabs[f.name] = Box(f.name, null, Vector3.zero, f.size, "Level");

		GameObject tb = Box("TransitionBox", null, Vector3.zero, Vector3.one, "Level");
		Obj("ObjOutline", tb.transform, typeof(MeshFilter), typeof(MeshRenderer));
		// The trigger is a 0.9 cube centred at y 0.9, so it spans 0.45 to 1.35 and reaches above
		// the 1 m box it sits on.
		Trigger("BoxTrigger", tb.transform, Vector3.one * 0.9f, typeof(TransitionBox)).transform.localPosition = new Vector3(0, 0.9f, 0);
		prefabs["TransitionBox"] = tb;

		foreach(var c in Collectibles) {
			// The dictionary assignment sits inside the expression, so the prefab is stored and
			// its Collectible is fetched in one step.
			Collectible co = (prefabs[c.name] = Trigger(c.name, null, Vector3.one * 0.4f, typeof(MeshRenderer), typeof(Collectible))).GetComponent<Collectible>();
			co.collName = c.name; co.collType = c.type; co.addMove = c.move; co.addJump = c.jump; co.addSPower = c.swat; co.powerUpTimeScale = c.scale;
		}
		foreach(string k in Keys) {
			Collectible key = (prefabs[k] = Trigger(k, null, Vector3.one * 0.3f, typeof(MeshRenderer), typeof(Collectible))).GetComponent<Collectible>();
			// Keys use collType 2; the table rows only use 0 (upgrade) and 1 (power-up).
			key.collName = k; key.collType = 2;
		}
		// Reward boxes: a body that falls and breaks on the floor into pieces, leaving a treasure spawner's pickup
		GameObject pieces = Obj("BoxPieces", null);
		// Two 0.25-wide halves at x ±0.15 cover -0.275 to -0.025 and 0.025 to 0.275, leaving a
		// 0.05 gap; each weighs 5 kg.
		foreach(float x in new[] { -0.15f, 0.15f }) Box("BoxPiece", pieces.transform, new Vector3(x, 0, 0), new Vector3(0.25f, 0.5f, 0.5f), "Default").AddComponent<Rigidbody>().mass = 5;
		// The reward is not stored in the dictionary; both reward boxes point their spawnObj at
		// this one object.
		TreasureSpawner reward = Obj("Reward", null, typeof(TreasureSpawner)).GetComponent<TreasureSpawner>();
		reward.upgradeBox = prefabs["UpgradeMove"]; reward.powerUpBox = prefabs["PowerUpSpeed"];
		// TreasureBox and UpgradeBox get identical settings and share the same pieces and reward
		// object.
		foreach(string n in new[] { "TreasureBox", "UpgradeBox" }) {
			GameObject b = Box(n, null, Vector3.zero, Vector3.one * 0.5f, "Default");
			b.AddComponent<Rigidbody>().mass = 0.5f;
			TreasureBox box = b.AddComponent<TreasureBox>();
			box.breakPieces = pieces; box.spawnObj = reward.gameObject;
			box.breakSound = Clip("BoxBreak"); box.breakSoundKey = Clip("BoxBreakKey"); box.audios.hitAudio1 = Clip("BoxHit");
			prefabs[n] = b;
		}
		// Empty placeholders, with no components.
		foreach(string n in new[] { "SleepParticles", "LoadingScreen" }) prefabs[n] = Obj(n, null);
		prefabs["FallParticles"] = Obj("FallParticles", null, typeof(MeshRenderer), typeof(ParticleManager));
		prefabs["AudioObj"] = Obj("AudioObj", null, typeof(AudioSource), typeof(ParticleManager));
		prefabs["EventUI"] = Obj("EventUI", null, typeof(UILabel), typeof(EventPopup));
		MakeEventObjects();
		prefabs["AchNotif"] = Obj("AchNotif", null, typeof(UILabel));
		// The fonts of the two languages (debug keys 1 and 2)
		LevelManager.languageList = new List<UIFont> { Obj("EnglishFont", null, typeof(UIFont)).GetComponent<UIFont>(), Obj("JapaneseFont", null, typeof(UIFont)).GetComponent<UIFont>() };

		// The capsule's height is set to 0.05.
		GameObject cat = Obj("Cat", null, typeof(CapsuleCollider), typeof(CatAnimationManager));
		cat.GetComponent<CapsuleCollider>().height = 0.05f;
		prefabs["CatObj"] = cat;
		GameObject model = Obj("CatModel", null, typeof(Animator));
		Obj("Mesh", model.transform, typeof(SkinnedMeshRenderer));
		prefabs["CatModel"] = model;

		GameObject spin = Obj("SpinCamera", null, typeof(Camera), typeof(AnimateCameraSpin));
		prefabs["SpinCamera"] = spin;
		GameObject spinUI = Obj("SpinUI", null);
		Obj("UICamera", spinUI.transform, typeof(Camera));
		// The label's font is a UIFont on a sibling object inside SpinUI.
		Obj("MotivationLabel", spinUI.transform, typeof(UILabel)).GetComponent<UILabel>().bitmapFont = Obj("Font", spinUI.transform, typeof(UIFont)).GetComponent<UIFont>();
		prefabs["SpinUI"] = spinUI;

		// Both player prefabs carry the PlayerUI that AddPlayerUI builds by reflection.
		prefabs["Player"] = MakePlayer();
		prefabs["VRPlayer"] = MakeVRPlayer();
		cats = MakeCats();
	}

	// The event objects, a laser target (a paw catches it) and a mouse that runs about the room
	static void MakeEventObjects() {
		// These keys match the obj column of Events, so MakeRoomManager's prefabs[e.obj] lookups
		// succeed.
		prefabs["DimLights"] = Obj("DimLights", null, typeof(DimLightsEvent));
		prefabs["DiscoLights"] = Obj("DiscoLights", null, typeof(DiscoLightsEvent));
		prefabs["DiscoLights"].GetComponent<DiscoLightsEvent>().lightCookie = Tex("DiscoCookie");
		prefabs["Gravity"] = Obj("Gravity", null, typeof(GravityEvent));
		prefabs["RandHiVal"] = Obj("RandHiVal", null, typeof(RandHiValEvent));
		LaserPointerEvent lp = Obj("LaserPointer", null, typeof(LaserPointerEvent)).GetComponent<LaserPointerEvent>();
		// Three targets per event; the event's rays hit only the Level and Wall layers.
		lp.numTargets = 3; lp.rayLayers = Walls(); lp.treasureBox = prefabs["TreasureBox"]; lp.doneSound = Clip("LaserDone");
		// The target prefab is kept only on the event and is never added to the dictionary.
		lp.targetPrefab = Trigger("LaserTarget", null, new Vector3(0.3f, 0.1f, 0.3f), typeof(MeshRenderer), typeof(SwitchLaserTarget));
		prefabs["LaserPointer"] = lp.gameObject;
		// The mouse is a kinematic trigger; its AI moves at speed 2 and collides against the house
		// geometry.
		GameObject mouse = Trigger("Mouse", null, new Vector3(0.3f, 0.15f, 0.15f), typeof(MeshRenderer), typeof(Rigidbody), typeof(AI2DController), typeof(MouseScript));
		AI2DController ai = mouse.GetComponent<AI2DController>();
		ai.thisRB = mouse.GetComponent<Rigidbody>(); ai.thisRB.isKinematic = true; ai.speed = 2; ai.hitLayers = Walls();
		mouse.GetComponent<MouseScript>().treasureBox = prefabs["TreasureBox"];
		mouse.GetComponent<MouseScript>().catchSound = Clip("MouseCaught");
		SpawnObjEvent so = Obj("SpawnMouse", null, typeof(SpawnObjEvent)).GetComponent<SpawnObjEvent>();
		// The spawn shows an indicator whose text is "!".
		so.objectPrefab = mouse; so.spawnIndicator = true; so.indicatorText = "!";
		prefabs["SpawnMouse"] = so.gameObject;
	}

	// Each PlayerUI field gets a child named after it holding a component of its type (or itself for
	// GameObject fields), plus the children RoomManager finds by name or index
	static readonly (string at, string name, Type type)[] UIExtras = {
		("optionsPanelDesktop", null, typeof(OptionsPanel)), ("optionsPanelDesktop", "OptionsBackButton", null),
		("optionsButton", "OptionsLabel", typeof(UILabel)), ("saveLevelButton", "Label", typeof(UILabel)),
		("saveLevelButton", null, typeof(UIButton)), ("saveLevelButton", null, typeof(UIKeyNavigation)),
		("saveLevelPreview", null, typeof(SavedLevelButton)), ("shopListItem", "Icon", typeof(UISprite)),
		("shopListItem", "Count", typeof(UILabel)), ("HUDPanel", "MainHUD", null), ("timerObj", "TimerUI", null),
		("scorePanel", "ScoreBG", null) };

	/// <summary>
	/// Type.GetFields() returns the public fields. Each one gets a child named after it, with a
	/// component of its type, and the field is set to that component. Fields typed UITweener get a
	/// TweenScale instead.
	/// </summary>
	static void AddPlayerUI(GameObject player) {
		PlayerUI pui = player.AddComponent<PlayerUI>();
		Transform ui = Obj("UI", player.transform).transform;
		UIFont font = Obj("Font", ui, typeof(UIFont)).GetComponent<UIFont>();
		foreach(FieldInfo f in typeof(PlayerUI).GetFields()) {
			Type t = f.FieldType == typeof(UITweener) ? typeof(TweenScale) : f.FieldType;
			GameObject g = t == typeof(GameObject) ? Obj(f.Name, ui) : Obj(f.Name, ui, t);
			// GameObject fields get the child object itself; every other type gets the component
			// of that type.
			f.SetValue(pui, t == typeof(GameObject) ? (object)g : g.GetComponent(t));
		}
		foreach(var e in UIExtras) {
			// e.at must name a child made by the field loop above; otherwise Find returns null and
			// .gameObject throws. With a null name the component goes onto that child itself.
			GameObject p = ui.Find(e.at).gameObject, g = e.name == null ? p : Obj(e.name, p.transform);
			if(e.type != null) g.AddComponent(e.type);
		}
		// The old tally label and the tutorial list each sit in a widget of their own that the code shows and hides
		foreach(string w in new[] { "tallyLabel", "tutGrid" }) ui.Find(w).SetParent(Obj(w + "Widget", ui).transform, false);
		// The options' value labels and buttons; the saved-level preview's labels
		OptionsPanel op = pui.optionsPanelDesktop.GetComponent<OptionsPanel>();
		Transform o = op.transform;
		op.musicLabel = Label("MusicLabel", o); op.effectsLabel = Label("EffectsLabel", o); op.fullscreenLabel = Label("FullscreenLabel", o);
		op.crouchLabel = Label("CrouchLabel", o); op.flashyLabel = Label("FlashyLabel", o);
		op.musicUpButton = Obj("MusicUp", o); op.musicDownButton = Obj("MusicDown", o); op.effectsUpButton = Obj("EffectsUp", o); op.effectsDownButton = Obj("EffectsDown", o);
		op.fullscreenButton = Obj("FullscreenButton", o); op.crouchButton = Obj("CrouchButton", o); op.flashyButton = Obj("FlashyButton", o);
		SavedLevelButton saved = pui.saveLevelPreview.GetComponent<SavedLevelButton>();
		saved.levelLabel = Label("LevelLabel", saved.transform); saved.seedLabel = Label("SeedLabel", saved.transform);
		// Passing true includes inactive children, so every label made above gets the shared font.
		foreach(UILabel l in player.GetComponentsInChildren<UILabel>(true)) l.bitmapFont = font;
	}

	/// <summary>
	/// The capsule is 1 m tall with radius 0.3, so the body spans y -0.5 to 0.5, and the head sits
	/// at 0.3.
	/// </summary>
	static GameObject MakePlayer() {
		GameObject p = Obj("FPSController", null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(AudioSource), typeof(RigidbodyFPS), typeof(AudioSourceControl));
		p.tag = "Player";
		CapsuleCollider col = p.GetComponent<CapsuleCollider>();
		col.height = 1; col.radius = 0.3f;
		Transform head = Obj("Head", p.transform).transform;
		head.localPosition = new Vector3(0, 0.3f, 0);
		GameObject cam = Obj("Main Camera", head, typeof(Camera), typeof(SimpleSmoothMouseLook), typeof(MeowthButton));
		cam.tag = "MainCamera";
		cam.GetComponent<SimpleSmoothMouseLook>().characterBody = p;
		cam.GetComponent<MeowthButton>().meowSource = p.GetComponent<AudioSource>();
		// The grab mask is only the PlayObj layer, the layer of the toys and the menu items.
		cam.GetComponent<MeowthButton>().grabLayers = 1 << LayerMask.NameToLayer("PlayObj");
		Transform paws = Obj("Paws", cam.transform).transform;
		// The paw reaches from the cat's feet to above its eyes: it swats what stands on the furniture under
		// the cat or on a table or dresser beside it
		GameObject paw = Trigger("Paw", paws, new Vector3(0.4f, 1.1f, 0.4f), typeof(MeshRenderer), typeof(SwatPaw));
		// EnterRoom reads the player's head at child 0/0/0/2
		Obj("Mouth", paws);
		// This must be the third child of Paws, after Paw and Mouth, for the 0/0/0/2 path to land
		// on it. The player's Head must also stay child 0, which is why the UI is added last.
		Obj("Head", paws);
		paw.tag = "Paw";
		paw.layer = PlayerTriggerLayer;
		// With the camera at the head's height of 0.3, the 1.1 m paw spans body y -0.5 to 0.6 and
		// reaches 0.2 to 0.6 forward.
		paw.transform.localPosition = new Vector3(0, -0.25f, 0.4f);
		// Swat impulse for toys and reward boxes of 0.2 to 0.5 kg: a base-power swat knocks each off its furniture,
		// and a full-power one sends a 0.2 kg toy at 15 m/s, slow enough to stop at a 0.2 m wall
		paw.GetComponent<SwatPaw>().minForce = 2; paw.GetComponent<SwatPaw>().maxForce = 3;
		// At y -0.5, the capsule's bottom, the 0.2 m check spans -0.6 to -0.4.
		GameObject ground = Trigger("GroundCheck", p.transform, new Vector3(0.4f, 0.2f, 0.4f), typeof(SetGrounded));
		ground.transform.localPosition = new Vector3(0, -0.5f, 0);
		ground.layer = PlayerTriggerLayer;
		RigidbodyFPS fps = p.GetComponent<RigidbodyFPS>();
		ground.GetComponent<SetGrounded>().playerScript = fps;
		fps.startSpeed = 5; fps.FPSCamera = cam.GetComponent<Camera>(); fps.thisCollider = col; fps.thisRB = p.GetComponent<Rigidbody>();
		fps.baseCollider = ground; fps.soundSource = p.GetComponent<AudioSource>(); fps.jumpSound = Clip("Jump");
		// Both the ground checks and the linecasts to toys test only house geometry.
		fps.checkLayers = fps.phyObjLinecastLayers = Walls();
		p.GetComponent<AudioSourceControl>().sfxPlayers.Add(p.GetComponent<AudioSource>());
		AddPlayerUI(p);
		return p;
	}

	// Root > rig > origin > (head: eye camera, ears, head), (left and right controllers: model, paw)
	static GameObject MakeVRPlayer() {
		GameObject p = Obj("VRPlayer", null);
		Transform origin = Obj("Origin", Obj("[CameraRig]", p.transform).transform).transform;
		Transform head = Obj("Camera (head)", origin).transform;
		Obj("Camera (eye)", head, typeof(Camera)).tag = "MainCamera";
		Obj("Camera (ears)", head);
		Obj("Head", head);
		VRPaws[] paws = new VRPaws[2];
		for(int i = 0; i < 2; i++) {
			GameObject c = Obj(i == 0 ? "Controller (left)" : "Controller (right)", origin, typeof(SteamVR_TrackedObject), typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
			// Enum arithmetic: the left controller gets Device1 and the right one the next value.
			c.GetComponent<SteamVR_TrackedObject>().index = SteamVR_TrackedObject.EIndex.Device1 + i;
			c.GetComponent<Rigidbody>().isKinematic = true;
			c.tag = "Paw";
			Obj("Model", c.transform);
			MeshRenderer rend = Obj("Paw", c.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			VRPaws vp = paws[i] = c.AddComponent<VRPaws>();
			vp.trackedObj = c.GetComponent<SteamVR_TrackedObject>(); vp.thisRB = c.GetComponent<Rigidbody>();
			vp.thisCollider = c.GetComponent<BoxCollider>(); vp.aSource = c.GetComponent<AudioSource>(); vp.thisRend = rend;
			vp.pawText = Obj("PawText", c.transform, typeof(Text)).GetComponent<Text>();
			// Each loop pass adds its own Fade under the head, so the head ends up with two of
			// them, one per paw.
			vp.fadeObject = Obj("Fade", head, typeof(MeshRenderer));
		}
		// Each paw links to the other only after both exist.
		paws[0].otherPaw = paws[1]; paws[1].otherPaw = paws[0];
		// AddVRParts runs before AddPlayerUI, so the rig stays child 0 of the root.
		AddVRParts(p, paws);
		AddPlayerUI(p);
		return p;
	}

	/// <summary>
	/// Reads prefabs and cats, so it only works after MakePrefabs in the same Build.
	/// </summary>
	static RoomManager MakeRoomManager(bool tutorial) {
		GameObject go = new GameObject("RoomManager");
		RoomManager rm = go.AddComponent<RoomManager>();
		rm.isTutorial = tutorial;
		rm.forceVRMode = VR ? LevelManager.VRModes.VIVE : LevelManager.VRModes.NONE;
		rm.playerPrefab = prefabs["Player"]; rm.playerVRPrefab = prefabs["VRPlayer"];
		rm.catObj = prefabs["CatObj"]; rm.spinCamera = prefabs["SpinCamera"]; rm.spinUI = prefabs["SpinUI"];
		rm.treasureBox = prefabs["TreasureBox"]; rm.upgradeBox = prefabs["UpgradeBox"]; rm.transitionBox = prefabs["TransitionBox"];
		rm.sleepParticles = prefabs["SleepParticles"]; rm.eventUI = prefabs["EventUI"]; rm.loadingScreen = prefabs["LoadingScreen"];
		rm.fallParticles = prefabs["FallParticles"]; rm.audioObj = prefabs["AudioObj"]; rm.achNotif = prefabs["AchNotif"];
		rm.particlePoolMax = 10; rm.audioPoolMax = 5;
		// What blocks a paw from a toy (StarwhalHeart): the house geometry
		rm.physLayerMask = Walls();
		rm.catAnimController = new RuntimeAnimatorController { name = "CatAnimator" };
		rm.menuRenderTexture = new RenderTexture { name = "MenuRT" };
		rm.debugAnimStates = new List<string> { "Idle", "Sit", "Groom" };

		// Tabby, the first entry MakeCats builds.
		rm.defaultCat = cats.catList[0];

		rm.upgradeList = ScriptableObject.CreateInstance<UpgradeList>();
		// Type 0 rows go to upgradesCommon and the others to powerUps: three upgrades and two
		// power-ups.
		foreach(var c in Collectibles) (c.type == 0 ? rm.upgradeList.upgradesCommon : rm.upgradeList.powerUps).Add(prefabs[c.name]);
		rm.specialEvents = new List<SpecialEvent>();
		foreach(var e in Events) {
			SpecialEvent ev = ScriptableObject.CreateInstance<SpecialEvent>();
			ev.name = e.obj;
			ev.init(e.key, e.key, e.dur, prefabs[e.obj], e.inRoom, 0, e.y, 0, e.flashy);
			rm.specialEvents.Add(ev);
		}
		// Index 3 of Events is the LaserPointer row.
		rm.forceEvent = rm.specialEvents[3];
		rm.introMotives = ScriptableObject.CreateInstance<MotiveTextList>();
		// Makes three pairs, "Motive0"/"Directive0" through "Motive2"/"Directive2".
		for(int i = 0; i < 3; i++) { rm.introMotives.motives.Add("Motive" + i); rm.introMotives.directives.Add("Directive" + i); }
		rm.photosCats = Photos("Cat"); rm.photosDogs = Photos("Dog");

		rm.bonusKeys2 = new List<string>(Keys);
		// Each key gets a House-type building renamed after it and flagged as bonus, with indices
		// 5 to 8 (Aquarium 5 through Aviary 8). Its sizes and timer are still computed from
		// House's enum value.
		for(int k = 0; k < Keys.Length; k++) {
			Resources.Register("Keys/" + Keys[k], prefabs[Keys[k]]);
			Building bonus = MakeBuilding(BuildingType.House);
			bonus.name = bonus.buildingName = Keys[k]; bonus.buildingIndex = 5 + k; bonus.bonusLevel = true;
			Resources.Register("Buildings/" + Keys[k], bonus);
		}
		rm.buildingList2 = new List<BuildingType>();
		// Every BuildingType value is listed in enum order and registered as "Buildings/<name>".
		foreach(BuildingType bt in Enum.GetValues(typeof(BuildingType))) {
			rm.buildingList2.Add(bt);
			Resources.Register("Buildings/" + bt, MakeBuilding(bt));
		}

		// Audio: sources on children, every AudioClip field a placeholder clip
		rm.audioSourceMusic = Obj("Music", go.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		rm.audioSourceSFX = Obj("SFX", go.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		rm.audioSourceSFX2 = Obj("SFX2", go.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		rm.audioControl = go.AddComponent<AudioSourceControl>();
		rm.audioControl.musicPlayers.Add(rm.audioSourceMusic);
		rm.audioControl.sfxPlayers.AddRange(new[] { rm.audioSourceSFX, rm.audioSourceSFX2 });
		rm.roomLight = Obj("RoomLight", go.transform, typeof(Light)).GetComponent<Light>();
		// GetFields() returns public fields. Every AudioClip field gets a placeholder clip named
		// after the field.
		foreach(FieldInfo f in typeof(RoomManager).GetFields()) {
			if(f.FieldType == typeof(AudioClip)) f.SetValue(rm, Clip(f.Name));
			// HUD item prefabs (ticker sprite, notches, indicator, bonus label)
			if(typeof(UIWidget).IsAssignableFrom(f.FieldType)) {
				// Each widget is made in prefab mode; the flag is cleared again right after, with
				// no try/finally around it.
				EngineHost.PrefabMode = true;
				GameObject w = Obj(f.Name, null, f.FieldType);
				if(f.Name == "tickerSprite") {
					PhysObjSprite ps = w.AddComponent<PhysObjSprite>();
					ps.pointsLabel = Label("Points", w.transform); ps.multiLabel = Label("Count", w.transform);
				}
				if(f.Name == "upgradeIndicator") { w.AddComponent<UIIndicator>(); w.AddComponent<UILocalize>(); }
				EngineHost.PrefabMode = false;
				// GetComponent with the field's type returns the widget added in the Obj call
				// above.
				f.SetValue(rm, w.GetComponent(f.FieldType));
			}
		}
		return rm;
	}

	// The cats: the default one and a locked one (registered as the CatList resource)
	static CatList MakeCats() {
		Cat cat = ScriptableObject.CreateInstance<Cat>();
		cat.name = cat.catName = "Tabby";
		cat.catPrefab = prefabs["CatModel"];
		cat.furMat = new Material { name = "Fur" }; cat.furTex = Tex("TabbyFur"); cat.pawTex = Tex("TabbyPaw");
		cat.meowAudios.Add(Clip("Meow1")); cat.meowAudios.Add(Clip("Meow2"));
		CatList cats = ScriptableObject.CreateInstance<CatList>();
		Cat locked = UnityEngine.Object.Instantiate(cat);
		locked.catName = "Magoo"; locked.locked = true;
		cats.catList = new[] { cat, locked };
		Resources.Register("CatList", cats);
		return cats;
	}

	/// <summary>
	/// Three of each orientation, named kind + orientation + index, e.g. "CatLandscape0".
	/// </summary>
	static FramePhotoList Photos(string kind) {
		FramePhotoList l = ScriptableObject.CreateInstance<FramePhotoList>();
		for(int i = 0; i < 3; i++) {
			l.landscapePhotos.Add(Tex(kind + "Landscape" + i));
			l.portraitPhotos.Add(Tex(kind + "Portrait" + i));
			l.squarePhotos.Add(Tex(kind + "Square" + i));
		}
		return l;
	}

	// One building per BuildingType, each a little bigger, with every room of RoomDefs
	static Building MakeBuilding(BuildingType bt) {
		Building b = ScriptableObject.CreateInstance<Building>();
		int i = (int)bt;
		b.name = b.buildingName = bt.ToString();
		b.buildingIndex = i;
		b.width = 12 + 2 * i; b.height = 10 + 2 * i;
		b.gameTimer = 180 + 30 * i;
		b.minRooms = b.maxRooms = RoomDefs.Length;
		b.floorTex = Tex(b.name + "Floor"); b.ceilingTex = Tex(b.name + "Ceiling"); b.wallTexs.Add(Tex(b.name + "Wall"));
		b.tBoxMesh = MeshOf("Box"); b.tBoxOutline = MeshOf("BoxOutline"); b.tBoxOpenMesh = MeshOf("BoxOpen"); b.tBoxOpenOutline = MeshOf("BoxOpenOutline");
		b.backgroundMusic = Clip(b.name + "Music");
		for(int r = 0; r < RoomDefs.Length; r++) {
			var d = RoomDefs[r];
			Room room = new Room { roomName = d.name };
			foreach(string f in d.furn) {
				// Finds the Furniture row for its wall flag; every name in RoomDefs is in the
				// Furniture table and in prefabs.
				var fd = Array.Find(Furniture, x => x.name == f);
				room.furniture.Add(new Room.Furniture(prefabs[f], 3, fd.wall, 100, 2));
			}
			foreach(string o in d.objs) room.physObjs.Add(prefabs[o]);
			b.rooms.Add(room);
			// The area shares 35, 40 and 25 add up to 100.
			b.roomAreas.Add(d.area);
			// Importance follows table order: Kitchen 1, LivingRoom 2, Bedroom 3.
			b.roomImportance.Add(r + 1);
		}
		return b;
	}

	// The tutorial room: settings, a spawn point, a table with objects and the transition box
	static void MakeTutorial(RoomManager rm) {
		Tutorial tut = new GameObject("TutorialObject", typeof(Tutorial)).GetComponent<Tutorial>();
		tut.backgroundMusic = Clip("TutorialMusic");
		tut.boxMesh = MeshOf("Box"); tut.boxOutline = MeshOf("BoxOutline"); tut.boxOpenMesh = MeshOf("BoxOpen"); tut.boxOpenOutline = MeshOf("BoxOpenOutline");
		GameObject spawn = new GameObject("PlayerSpawn", typeof(MeshRenderer));
		spawn.transform.position = new Vector3(0, 0.5f, -3);
		// The spawn at (0, 0.5, -3) sits 5 m in front of the table at z 2.
		rm.forceSpawnObj = spawn;
		// Uses the Table row's size: 1.2 wide, with its top at 0.8.
		Box("Table", null, new Vector3(0, 0, 2), Furniture[0].size, "Level");
		Transform objs = new GameObject("PhysObjs").transform;
		string[] names = { "Mug", "Mug", "Plate", "Book" };
		for(int i = 0; i < names.Length; i++) {
			// x runs -0.45, -0.15, 0.15, 0.45, inside the table's ±0.6, and y 0.81 sits just above
			// its 0.8 top.
			GameObject o = UnityEngine.Object.Instantiate(prefabs[names[i]], new Vector3(-0.45f + 0.3f * i, 0.81f, 2), Quaternion.identity);
			o.transform.parent = objs;
		}
		GameObject tb = UnityEngine.Object.Instantiate(prefabs["TransitionBox"], new Vector3(3, 0, 3), Quaternion.identity);
		// Renamed, since Instantiate gives the copy a "(Clone)" name.
		tb.name = "Transition Box";
	}
}
