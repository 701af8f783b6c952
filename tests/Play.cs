using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene through the example's scene code (as the program does) with a fresh save folder,
// and runs its frames.
public static class Play {
	public static RoomManager Start(string scene, bool vr = false) {
		SteamManager.Reset();
		SteamVR_Controller.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "cat-tests", Guid.NewGuid().ToString("N"));
		GameManager.saveData = null;
		// Houses come from a fixed seed, so each test meets the same house every run
		LevelManager.setSeed = true;
		LevelManager.litterboxSeed = 11;
		Scenes.Start(scene, vr);
		foreach(GameObject go in EngineHost.Objects)
			if(go.GetComponent<RoomManager>() != null)
				return go.GetComponent<RoomManager>();
		return null;
	}

	public static void Frames(int n) {
		for(int i = 0; i < n; i++)
			EngineHost.Step(0.02f);
	}

	public static void Seconds(float s) { Frames((int)Math.Round(s * 50)); }

	// Runs until the level has initialized (the intro, where there is one, ends by itself).
	public static RoomManager Level(string scene = "ProceduralGeneration", bool vr = false) {
		Start(scene, vr);
		return Run();
	}

	// The game's house built from a fixed seed: the same rooms, spawn and game mode every time.
	public static RoomManager Level(int seed, bool vr = false) {
		Start("ProceduralGeneration", vr);
		LevelManager.setSeed = true;
		LevelManager.litterboxSeed = seed;
		return Run();
	}

	// Runs frames until the level has initialized.
	public static RoomManager Run() {
		for(int i = 0; i < 2000 && (LevelManager.roomManager == null || !LevelManager.roomManager.initialized); i++)
			EngineHost.Step(0.02f);
		Assert.True(LevelManager.roomManager.initialized);
		return LevelManager.roomManager;
	}

	public static void Key(KeyCode k) {
		Input.SetKey(k, true); Frames(1);
		Input.SetKey(k, false); Frames(1);
	}

	// Clicks a button the player sees (a hidden one fails the test)
	public static void Click(GameObject button) {
		Assert.True(button.activeInHierarchy, button.name + " is hidden");
		UIEventListener.Get(button).onClick(button);
	}

	// Horizontal axis from the object toward the middle of its room (its parent, else the cat's room)
	static Vector3 Out(Transform o) {
		Vector3 d = (o.parent != null ? o.parent : LevelManager.currRoomTransform).position - o.position;
		return Mathf.Abs(d.x) > Mathf.Abs(d.z) ? new Vector3(Mathf.Sign(d.x), 0, 0) : new Vector3(0, 0, Mathf.Sign(d.z));
	}

	// The cat stands behind the object (toward its room's middle), faces it and swats (key F).
	public static void Swat(Transform o) {
		Vector3 d = Out(o), p = o.position;
		GameObject player = LevelManager.roomManager.playerObj;
		player.transform.position = new Vector3(p.x, p.y + 0.5f, p.z) - d * 0.5f;
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		player.GetComponentInChildren<SimpleSmoothMouseLook>().targetCharacterDirection = new Vector2(0, Quaternion.LookRotation(d).eulerAngles.y);
		Frames(2);
		Input.SetKey(KeyCode.F, true); Frames(2);
		Input.SetKey(KeyCode.F, false); Seconds(1.2f);
	}

	// Pushes objects off their furniture and lets them fall.
	public static void Push(IEnumerable<PhysObj> objs) {
		foreach(PhysObj o in objs) {
			Rigidbody rb = o.GetComponent<Rigidbody>();
			rb.isKinematic = false;
			rb.velocity = Out(o.transform) * 3 + Vector3.up;
		}
		Seconds(1.2f);
	}

	// The end screen shows its label, tally and button.
	public static void EndScreenShown(RoomManager rm) {
		PlayerUI u = rm.playerUI;
		Assert.True(u.endGameLabel.gameObject.activeInHierarchy && u.endGameNextButton.activeInHierarchy);
		Assert.True(u.newTallyWidget.activeInHierarchy || u.tallyLabel.gameObject.activeInHierarchy);
	}

	// Every active component of this type in the scene (inactive ones too when asked).
	public static List<T> All<T>(bool inactive = false) where T : Component {
		List<T> l = new List<T>();
		foreach(GameObject go in EngineHost.Objects)
			if((inactive || go.activeInHierarchy) && go.GetComponent<T>() != null)
				l.Add(go.GetComponent<T>());
		return l;
	}

	public static void NoErrors() {
		Assert.Empty(EngineHost.Errors);
	}
}
