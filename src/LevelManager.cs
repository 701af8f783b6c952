/*
 * Holds the state of the current run in static fields that any script reads and writes directly.
 * ResetAllVars returns every run field to its starting value. It leaves roomManager, currCat, the
 * VR and GUI modes, the launch flags, litterboxSeed and the two shared lists untouched. The
 * movement modifiers use a single snapshot slot: SnapshotMods saves modMove, modJump and
 * modSPower, and RevertMods restores them once and then empties the slot.
 */
using System.Collections.Generic;
using UnityEngine;

// Static state of the current run, shared by every script.
public static class LevelManager {
	public enum VRModes { NONE, VIVE }
	public enum GUIStates { MAIN, OPTIONS, LITTERBOXOPTIONS }

	public static RoomManager roomManager;
	public static VRModes currVRMode = VRModes.NONE;
	public static GUIStates currGUIState = GUIStates.MAIN;
	public static Cat currCat;
	public static bool isLitterbox, demoBuild, mainMenuLaunched, loadGameAfterTutorial, loadedSavedLevel, setSeed;
	public static int litterboxSeed;
	public static List<string> catAnimStates = new List<string>();
	public static List<UIFont> languageList = new List<UIFont>();

	// Run state (reset by ResetAllVars)
	public static GameMode currGameMode;
	public static List<Building> currProg;
	public static List<string> currProgNames;
	public static List<int> levelScores;
	public static int progInd, completedBuildings, numLevelsInProg, currScore, currMaxScore, forceLevel;
	public static float startTimer, currCatTime, currTimeScale;
	public static Building currBuilding;
	public static List<string> currKeys2;
	public static List<SpecialEvent> currEvents;
	public static List<Collectible> currUpgrades;
	public static List<GameObject> upgradePoolCommon, powerUpPool;
	public static GameObject currPowerUpEffect, spawnObj;
	public static int modMove, modJump, modSPower, modIncr;
	static int[] modSnapshot;
	public static bool doSetup;
	public static int startSeed, actualSeed;
	public static UnityEngine.Random rnd;
	public static List<string> newPhysObjs, newPhysObjsBuilding;
	public static FramePhotoList currCatPhotos, currDogPhotos;

	// Rooms of the current building (filled by BuildingGenerator)
	public static List<Transform> roomTransforms;
	public static Transform currRoomTransform;
	public static List<List<int>> adjRooms;
	public static List<bool> roomsActive;
	public static List<Dictionary<int, List<Renderer>>> roomRendererDicts;
	public static Bounds currBuildingBounds;

	/// <summary>
	/// Runs before any member is first used, so the run lists are non-null even if no script resets
	/// the run first.
	/// </summary>
	static LevelManager() { ResetAllVars(); }

	public static void ResetAllVars() {
		currGameMode = null; currBuilding = null; currPowerUpEffect = null; spawnObj = null; rnd = null;
		currProg = new List<Building>();
		currProgNames = new List<string>();
		levelScores = new List<int>();
		// This chained assignment sets all five counters to zero.
		progInd = completedBuildings = currScore = currMaxScore = forceLevel = 0;
		numLevelsInProg = 5;
		startTimer = currCatTime = 0;
		currTimeScale = 1;
		currKeys2 = new List<string>();
		currEvents = new List<SpecialEvent>();
		currUpgrades = new List<Collectible>();
		upgradePoolCommon = new List<GameObject>();
		powerUpPool = new List<GameObject>();
		// ResetMods also discards any pending snapshot. It leaves modIncr alone, which is why
		// modIncr gets its starting value of 5 on the next line.
		ResetMods();
		modIncr = 5;
		doSetup = true;
		startSeed = actualSeed = 0;
		newPhysObjs = new List<string>();
		newPhysObjsBuilding = new List<string>();
		currCatPhotos = currDogPhotos = null;
		roomTransforms = new List<Transform>();
		currRoomTransform = null;
		adjRooms = new List<List<int>>();
		roomsActive = new List<bool>();
		roomRendererDicts = new List<Dictionary<int, List<Renderer>>>();
		currBuildingBounds = new Bounds();
	}

	public static void ResetMods() {
		modMove = modJump = modSPower = 0;
		// With the snapshot cleared, a later RevertMods does nothing, so it cannot undo this
		// reset.
		modSnapshot = null;
	}

	// A power-up calls this before it changes the modifiers; RevertMods restores these values.
	public static void SnapshotMods() {
		// A second call before RevertMods replaces the first snapshot. Example: modMove is 2 when
		// the snapshot is taken, a power-up raises it to 5, and RevertMods sets it back to 2.
		modSnapshot = new int[] { modMove, modJump, modSPower };
	}

	public static void RevertMods() {
		// With no snapshot, including after a revert has already run, the modifiers stay as they
		// are.
		if(modSnapshot == null) return;
		modMove = modSnapshot[0]; modJump = modSnapshot[1]; modSPower = modSnapshot[2];
		modSnapshot = null;
	}
}
