/*
 * Holds one building's level settings as a Unity asset. The fields are filled in the Inspector, or
 * by init after the asset is made with ScriptableObject.CreateInstance, which takes no constructor
 * arguments. init copies each list argument into a new list, so later Add or Remove calls on the
 * caller's lists do not change the asset. The objects inside those lists are still shared.
 */
using System.Collections.Generic;
using UnityEngine;

// A building asset: its size, rooms (with their share of the floor area), looks, timer and game mode.
[System.Serializable]
public class Building : ScriptableObject {
	public int buildingIndex;
	public string buildingName;
	public bool bonusLevel;
	// Game mode forced for this building (1-6); 0 picks one at random
	public int forceMode;
	public List<GameObject> wallObjs = new List<GameObject>();
	/// <summary>
	/// New assets start with doorLength 1.5, while windowLength and windowSpaceNeeded start at
	/// zero.
	/// </summary>
	public float doorLength = 1.5f, windowLength, windowSpaceNeeded;
	public bool placeDoors;
	public Texture2D floorTex, ceilingTex;
	public List<Texture2D> wallTexs = new List<Texture2D>();
	public GameObject backgroundObj;
	public Material skybox;
	public Mesh tBoxMesh, tBoxOutline, tBoxOpenMesh, tBoxOpenOutline;
	public int width, height;
	public float gameTimer;
	public int minRooms, maxRooms;
	// rooms, roomAreas (percent of the floor) and roomImportance (10 = dropped first) are parallel lists
	public List<Room> rooms = new List<Room>();
	public List<int> roomAreas = new List<int>();
	public List<int> roomImportance = new List<int>();
	public AudioClip backgroundMusic;
	/// <summary>
	/// HideInInspector only hides hasKey from the Inspector; as a public field, Unity still
	/// serializes it with the asset.
	/// </summary>
	[HideInInspector]
	public bool hasKey;

	public void init(int buildingIndex, string buildingName, bool bonusLevel, int forceMode, List<GameObject> wallObjs, float doorLength, float windowLength, float windowSpaceNeeded, bool placeDoors, Texture2D floorTex, Texture2D ceilingTex, List<Texture2D> wallTexs, GameObject backgroundObj, Material skybox, Mesh tBoxMesh, Mesh tBoxOutline, Mesh tBoxOpenMesh, Mesh tBoxOpenOutline, int width, int height, float gameTimer, int minRooms, int maxRooms, List<Room> rooms, List<int> roomAreas, List<int> roomImportance, AudioClip backgroundMusic) {
		this.buildingIndex = buildingIndex;
		this.buildingName = buildingName;
		this.bonusLevel = bonusLevel;
		this.forceMode = forceMode;
		// A fresh list, so the caller can reuse or clear its own list afterwards. The GameObjects
		// themselves are not copied.
		this.wallObjs = new List<GameObject>(wallObjs);
		this.doorLength = doorLength;
		this.windowLength = windowLength;
		this.windowSpaceNeeded = windowSpaceNeeded;
		this.placeDoors = placeDoors;
		this.floorTex = floorTex;
		this.ceilingTex = ceilingTex;
		this.wallTexs = new List<Texture2D>(wallTexs);
		this.backgroundObj = backgroundObj;
		this.skybox = skybox;
		this.tBoxMesh = tBoxMesh;
		this.tBoxOutline = tBoxOutline;
		this.tBoxOpenMesh = tBoxOpenMesh;
		this.tBoxOpenOutline = tBoxOpenOutline;
		this.width = width;
		this.height = height;
		this.gameTimer = gameTimer;
		this.minRooms = minRooms;
		this.maxRooms = maxRooms;
		// rooms, roomAreas and roomImportance are copied separately, so passing lists of different
		// lengths leaves them out of step.
		this.rooms = new List<Room>(rooms);
		this.roomAreas = new List<int>(roomAreas);
		this.roomImportance = new List<int>(roomImportance);
		this.backgroundMusic = backgroundMusic;
	}
}
