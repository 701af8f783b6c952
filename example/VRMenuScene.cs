/*
 * AddVRParts is called from MakeVRPlayer while the prefabs are built. It adds the VR player's
 * mouth, teleport arc and target, paw physics, triggers and controller links, and a HUD on the
 * head. The arc, the paws and the HUD all share one TrajectoryController. MakeVRMenu runs from
 * Build after MakePrefabs, so it can read the VRPlayer prefab and the cats list. It turns VR on,
 * places a copy of the player and links the menu items, level wheel and cat selection to that
 * copy's paws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The VR parts: the VR player's paw triggers, mouth, teleport arc and HUD, and the VRMainMenu scene
// (menu objects on pedestals, level-select wheel, cat selection).
public static partial class Scenes {
	// Adds to the VR player: paw poses and triggers, the mouth, the teleport arc and the HUD
	static void AddVRParts(GameObject p, VRPaws[] paws) {
		// The rig, origin and head are each the first child created in MakeVRPlayer, so this path
		// reaches the head.
		Transform head = p.transform.GetChild(0).GetChild(0).GetChild(0);
		head.localPosition = new Vector3(0, 1.3f, 0);
		// The mouth is a kinematic trigger 0.15 below and 0.1 in front of the head.
		GameObject mouth = Trigger("Mouth", head, Vector3.one * 0.15f, typeof(Rigidbody), typeof(VRMeowth));
		mouth.transform.localPosition = new Vector3(0, -0.15f, 0.1f);
		mouth.GetComponent<Rigidbody>().isKinematic = true;
		mouth.GetComponent<VRMeowth>().thisRB = mouth.GetComponent<Rigidbody>();

		GameObject arc = Obj("TeleportArc", p.transform, typeof(LineRenderer), typeof(TrajectoryController));
		TrajectoryController tc = arc.GetComponent<TrajectoryController>();
		GameObject target = Trigger("TeleportTarget", p.transform, new Vector3(0.4f, 0.05f, 0.4f), typeof(MeshRenderer), typeof(TeleportTarget));
		target.layer = LayerMask.NameToLayer("Ignore Raycast");
		TeleportTarget tt = target.GetComponent<TeleportTarget>();
		tt.thisRend = target.GetComponent<MeshRenderer>(); tt.trajCtrl = tc; tt.maxHeight = 0.5f;
		tt.validMat = new Material { name = "Valid" }; tt.invalidMat = new Material { name = "Invalid" };
		// One controller serves both hands, with strength 6, at most 2 bounces and a decrement of
		// 0.5, and its rays hit only house geometry.
		tc.throwThing = target; tc.hitLayers = Walls(); tc.trajectoryStrength = 6; tc.trajectoryMaxCollisions = 2; tc.trajectoryDecrement = 0.5f;

		for(int i = 0; i < 2; i++) {
			VRPaws vp = paws[i];
			GameObject c = vp.gameObject;
			// Left at x -0.3, right at 0.3, both 1.1 up and 0.3 forward.
			c.transform.localPosition = new Vector3(i == 0 ? -0.3f : 0.3f, 1.1f, 0.3f);
			// This overrides the kinematic setting from MakeVRPlayer: the paws now move under
			// physics but without gravity.
			vp.thisRB.isKinematic = false; vp.thisRB.useGravity = false;
			// The solid collider is a 0.1 cube; the trigger added below is twice as wide, 0.2.
			vp.thisCollider.size = Vector3.one * 0.1f;
			vp.trajectoryScript = tc;
			GameObject t = Trigger("PawTrigger", c.transform, Vector3.one * 0.2f, typeof(VRPawTrigger));
			t.GetComponent<VRPawTrigger>().pawScript = vp;
			t.GetComponent<VRPawTrigger>().thisTrigger = t.GetComponent<BoxCollider>();
			SteamVR_TrackedController ctl = c.AddComponent<SteamVR_TrackedController>();
			// Paw 0 is the left controller, so it feeds the left-hand fields.
			if(i == 0) { tc.trackedControllerLeft = ctl; tc.startTransformLeft = c.transform; }
			else { tc.trackedControllerRight = ctl; tc.startTransformRight = c.transform; }
			vp.catThumb = Obj("CatThumb", c.transform, typeof(Image)).GetComponent<Image>();
			vp.catName = Obj("CatName", c.transform, typeof(Text)).GetComponent<Text>();
		}

		// The HUD is parented to the head, so it moves with the view.
		VRDemoTimer hud = Obj("VRHUD", head, typeof(AudioSource), typeof(VRDemoTimer)).GetComponent<VRDemoTimer>();
		Transform h = hud.transform;
		hud.clockImg = Obj("Clock", h, typeof(Image)).GetComponent<Image>();
		hud.clockText = Obj("ClockText", h, typeof(Text)).GetComponent<Text>();
		hud.scoreImg = Obj("Score", h, typeof(Image)).GetComponent<Image>();
		hud.scoreText = Obj("ScoreText", h, typeof(Text)).GetComponent<Text>();
		hud.tallyText1 = Obj("Tally1", h, typeof(Text)).GetComponent<Text>();
		hud.tallyText2 = Obj("Tally2", h, typeof(Text)).GetComponent<Text>();
		hud.finalTallyText = Obj("FinalTally", h, typeof(Text)).GetComponent<Text>();
		hud.continueArrow = Obj("ContinueArrow", h);
		hud.continueText = Obj("ContinueText", h, typeof(Text)).GetComponent<Text>();
		hud.clockColor = Color.white; hud.clock30SColor = Color.red;
		hud.thisAudioSource = hud.GetComponent<AudioSource>(); hud.timeRunningOutSound = Clip("TimeRunningOut");
		hud.leftVRPaw = paws[0]; hud.rightVRPaw = paws[1];
		hud.leftPawText = paws[0].pawText; hud.rightPawText = paws[1].pawText;
		hud.trajCtrl = tc;
	}

	// The menu: a floor, three menu objects on pedestals before the player, the level wheel to the
	// left with a selector at its top, and the cat list. Knocking Play loads the game in VR.
	static void MakeVRMenu() {
		// VR is static and stays set, so scenes later built from this menu get a RoomManager with
		// forceVRMode VIVE.
		VR = true;
		LevelManager.currVRMode = LevelManager.VRModes.VIVE;
		GameObject floor = Box("Floor", null, new Vector3(0, -0.1f, 0), new Vector3(10, 0.1f, 10), "Level");
		floor.tag = "Floor";

		// The game's cats and one more to pick from
		VRCatSelectController cs = new GameObject("CatSelect", typeof(VRCatSelectController)).GetComponent<VRCatSelectController>();
		// The extra cat is copied from Tabby, then given its own name, paw texture and meows.
		Cat extra = Object.Instantiate(cats.catList[0]);
		extra.name = extra.catName = "Siamese"; extra.pawTex = Tex("SiamesePaw");
		extra.meowAudios = new List<AudioClip> { Clip("SiameseMeow1"), Clip("SiameseMeow2") };
		cs.catList = ScriptableObject.CreateInstance<CatList>();
		// A new list of Tabby, Magoo and Siamese; the registered CatList keeps only two cats.
		cs.catList.catList = new List<Cat>(cats.catList) { extra }.ToArray();
		// One thumbnail per cat, in the same order as the list.
		foreach(Cat c in cs.catList.catList) cs.catThumbSprites.Add(new Sprite { name = c.catName + "Thumb" });

		GameObject player = Object.Instantiate(prefabs["VRPlayer"]);
		player.name = "VRPlayer";
		// The left controller was created first, so it comes first here and paws[0] is the left
		// paw.
		VRPaws[] paws = player.GetComponentsInChildren<VRPaws>();
		foreach(VRPaws vp in paws) { vp.allowCatSelect = true; vp.catSelectControl = cs; }

		VRMainMenu menu = new GameObject("VRMainMenu", typeof(VRMainMenu)).GetComponent<VRMainMenu>();
		menu.leftPaw = paws[0];
		string[] items = { "Play", "Litterbox", "Quit" };
		for(int i = 0; i < 3; i++) {
			// x is -0.3, 0.3 and 0.9. Each pedestal's top is at 1, where the 0.2 item stands.
			float x = -0.3f + 0.6f * i;
			Box("Pedestal" + i, null, new Vector3(x, 0, 0.9f), new Vector3(0.4f, 1, 0.4f), "Level");
			GameObject o = Box(items[i], null, new Vector3(x, 1, 0.9f), Vector3.one * 0.2f, "PlayObj");
			o.AddComponent<Rigidbody>().isKinematic = true;
			VRPhysObj po = o.AddComponent<VRPhysObj>();
			// menuItem is cast from the loop index, so the enum's first three values pair with
			// Play, Litterbox and Quit in that order.
			po.menuItem = (VRMenuItem)i; po.VRMenu = menu; po.thisRB = o.GetComponent<Rigidbody>(); po.floorTransform = floor.transform;
		}

		// Wheel turning about x, the buildings (named by index) round its rim; the selector sits at the top
		Vector3 at = new Vector3(-1.2f, 1.2f, 0.6f);
		GameObject wheel = Trigger("LevelWheel", null, new Vector3(0.1f, 0.9f, 0.9f), typeof(Rigidbody), typeof(VRLevelSelectWheel));
		wheel.transform.position = at;
		Rigidbody wrb = wheel.GetComponent<Rigidbody>();
		wrb.useGravity = false; wrb.angularDrag = 1;
		wheel.GetComponent<VRLevelSelectWheel>().thisRB = wrb;
		VRLevelSelect sel = Trigger("LevelSelector", null, Vector3.one * 0.1f, typeof(VRLevelSelect)).GetComponent<VRLevelSelect>();
		// 0.4 above the wheel's centre, the same as the radius the items circle at.
		sel.transform.position = at + new Vector3(0, 0.4f, 0);
		sel.imgActiveColor = sel.outlineHoverColor = new Color(1, 0.9f, 0.2f); sel.imgInactiveColor = new Color(0.5f, 0.5f, 0.5f); sel.outlineColor = Color.white;
		for(int i = 0; i < 5; i++) {
			GameObject it = Trigger(i.ToString(), wheel.transform, Vector3.one * 0.12f, typeof(Image));
			it.tag = "LevelSelectObj";
			it.GetComponent<Image>().color = sel.imgInactiveColor;
			// Five items 72° apart on a 0.4 circle in the y-z plane. i = 0 lands at (0, 0.4, 0),
			// right under the selector.
			float a = i * 2 * Mathf.PI / 5;
			it.transform.localPosition = new Vector3(0, 0.4f * Mathf.Cos(a), 0.4f * Mathf.Sin(a));
		}
	}
}
