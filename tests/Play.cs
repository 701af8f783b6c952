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

	public static void Click(GameObject button) {
		UIEventListener.Get(button).onClick(button);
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
