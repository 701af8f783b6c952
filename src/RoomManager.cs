/*
 * Runs one played level from scene load to the end-of-level tally. On the first load of a run it
 * seeds the generator and sets up the progression, then starts building generation, places the
 * transition box, spawns the player and wires up the HUD, pause, options and end screens. Startup
 * goes Awake, Start, then either the generator's coroutine or a direct PreInitialize, then
 * InitializeGame, which sets initialized and so turns on the gameplay part of Update. During play,
 * CountObj handles each toppled object: it advances the game mode's tallies, feeds the ticker,
 * particles and achievements, and checks the goal. GoalReached unlocks the transition box, and
 * PreEndGame (on time-out, or right after the goal in VIVE mode) leads to EndGame, which scores
 * the level and advances LevelManager's progression. Most run-wide state lives in LevelManager and
 * GameManager statics, and currGameState decides what Update does each frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VR;
using Steamworks;
using InControl;

// ## RoomManager.cs ##
// Manages all the various scripts and objects in the current level while playing
[System.Serializable]
public class RoomManager : MonoBehaviour {
	#region FIELDS
	// Initialized from MainMenu
	public GameObject initializerObj;

	// Flag for tutorial mode
	public bool isTutorial;
	/// <summary>
	/// Set by AddBonusLevel; once true, the end screen and the transition-box indicator name the
	/// unlocked bonus building instead of the usual success text.
	/// </summary>
	private bool bonusLevelUnlocked;

	// Prefabs
	[Header("= Prefab References =")]
	public GameObject playerPrefab;
	public GameObject playerVRPrefab;
	/// <summary>
	/// Template whose capsule collider settings and transform SpawnCatAnimation copies onto the
	/// selected cat's prefab; the spawned template itself is destroyed right after.
	/// </summary>
	public GameObject catObj;
	/// <summary>
	/// Holds the prefab until PreInitialize replaces it with the spawned instance, which
	/// InitializeGame destroys; Update's debug block also reads it.
	/// </summary>
	public GameObject spinCamera;
	/// <summary>
	/// Like spinCamera, this starts as the prefab and PreInitialize overwrites it with the spawned
	/// intro UI instance.
	/// </summary>
	public GameObject spinUI;
	public GameObject treasureBox;
	public GameObject upgradeBox;
	/// <summary>
	/// Placed by PreInitialize through the building generator; the spawned copy is kept in tBox.
	/// </summary>
	public GameObject transitionBox;
	/// <summary>
	/// Assigned to every cat made by SpawnCatAnimation; the states played on it come from
	/// LevelManager.catAnimStates or a forced name such as "sleep".
	/// </summary>
	public RuntimeAnimatorController catAnimController;
	private GameObject spawnedCat;
	/// <summary>
	/// Used by Awake when LevelManager has no cat selected.
	/// </summary>
	public Cat defaultCat;
	public GameObject sleepParticles;
	public GameObject eventUI;
	public GameObject loadingScreen;

	// Data assets
	[Header("= Data Assets =")]
	public UpgradeList upgradeList;
	/// <summary>
	/// Resource names under Buildings/ in progression order; Start indexes it by progInd (or
	/// forceLevel in a litterbox run) and creates one placeholder entry in currProg per name.
	/// </summary>
	public List<BuildingType> buildingList2;
	/// <summary>
	/// Key names shuffled in place to fill LevelManager.currKeys2 for each pass through the
	/// progression; Start copies them into debugKeys2 before any shuffle.
	/// </summary>
	public List<string> bonusKeys2;
	/// <summary>
	/// Source assets only: GenerateEventList copies them with init, and the copies are what get
	/// started and stopped.
	/// </summary>
	public List<SpecialEvent> specialEvents;
	/// <summary>
	/// Only the counts of its motives and directives are used here, to pick the localization keys
	/// Motive&lt;n&gt; and Directive&lt;n&gt; for the intro label.
	/// </summary>
	public MotiveTextList introMotives;
	public FramePhotoList photosCats;
	public FramePhotoList photosDogs;

	// Player
	public GameObject playerObj;
	/// <summary>
	/// Set only for the non-VR player; PreEndGame makes it kinematic and gravity-free when the
	/// level is completed.
	/// </summary>
	private Rigidbody playerRB;
	[HideInInspector]
	public Camera playerCamera;
	[HideInInspector]
	public Vector3 playerPos;

	// Misc
	private GameObject doors;
	/// <summary>
	/// The spawned transition box; GoalReached and AddBonusLevel swap its meshes, and indicators
	/// are attached to its transform.
	/// </summary>
	private GameObject tBox;
	/// <summary>
	/// Floating label above the box, created when the goal is reached or when mode 0 hits its
	/// target; it stays null until then, which UpdateTransitionBoxIndicator checks.
	/// </summary>
	private GameObject tBoxInd;
	/// <summary>
	/// Empty until a text is chosen; GoalReached fills in the default only while it is still empty,
	/// so a bonus-level or mode 0 text set earlier takes precedence.
	/// </summary>
	private string tBoxText = string.Empty;
	/// <summary>
	/// Closed and open box meshes and outlines, taken from the current building, the tutorial
	/// object or a bonus building, and applied by GoalReached and AddBonusLevel.
	/// </summary>
	private Mesh tBoxMesh;
	private Mesh tBoxOutline;
	private Mesh tBoxOpenMesh;
	private Mesh tBoxOpenOutline;
	private List<GameObject> debugKeys; 
	/// <summary>
	/// Unshuffled key names for the debug hotkeys 5 to 8, which read its first four entries.
	/// </summary>
	private List<string> debugKeys2;
	/// <summary>
	/// Filled only for the VIVE player: three points 15 units from the head, straight ahead and
	/// turned 45 degrees either way about the head's up axis.
	/// </summary>
	[HideInInspector]
	public List<Vector3> playerViewPoints = new List<Vector3>();
	[HideInInspector]
	public Transform playerHead;

	// Room Objects
	[Header("= Objects =")]
	public Light roomLight;

	// Score, timer, powerup
	private int score = 0;
	/// <summary>
	/// Combo counter for mode 1: reset to multiplierIncrement, raised by one per hit, and turned
	/// into a whole multiplier by dividing by multiplierIncrement and flooring.
	/// </summary>
	private float scoreMultiplier = 0f;
	/// <summary>
	/// Hits per combo step. With 9, the multiplier reads 9/9 = 1 at rest and reaches 2 after nine
	/// hits in one combo (18/9).
	/// </summary>
	private int multiplierIncrement = 9;
	/// <summary>
	/// Seconds left on the level clock; Update counts it down only outside modes 0 and 5 and only
	/// until GoalReached sets done.
	/// </summary>
	[HideInInspector]
	public float gameTimer = 0;
	/// <summary>
	/// Remaining seconds, rounded, granted by AddTimeBonus and added to the level score at the end.
	/// </summary>
	private int bonusScore = 0;
	
	// Special events
	private float durTimer = 0;
	/// <summary>
	/// Countdown to offering the next special event: 60 to 89 seconds at level start and 120 to 179
	/// after each event stops, since Random.Range with int bounds excludes the maximum.
	/// </summary>
	private float eventStartTimer;
	/// <summary>
	/// Reset to 0.5 seconds by each mode 1 hit; the combo ends when UpdateComboTimer runs it down
	/// to zero.
	/// </summary>
	private float comboTimer = 0;
	/// <summary>
	/// True while an UpdateComboTimer coroutine runs, so later hits only refresh comboTimer instead
	/// of starting another coroutine.
	/// </summary>
	private bool inCombo = false;
	/// <summary>
	/// True from StartEvent until StopEvent; the running event is taken to be index 0 of
	/// LevelManager.currEvents.
	/// </summary>
	[HideInInspector]
	public bool inEvent = false;
	/// <summary>
	/// Seconds left in the running event, shown rounded on the event panel.
	/// </summary>
	private float eventTimer = 0;
	/// <summary>
	/// While set, Update counts powerUpTimer down and, at zero, reverts LevelManager's mods, resets
	/// the time scale to 1 and removes the effect object; EndGame does the same cleanup early.
	/// </summary>
	[HideInInspector]
	public bool hasPowerUp = false;
	[HideInInspector]
	public float powerUpTimer = 0;
	/// <summary>
	/// Points from the current mode 1 combo, not yet multiplied; banked into currScore when the
	/// combo ends.
	/// </summary>
	private int tempScore = 0;
	/// <summary>
	/// Makes the 30-second warning sound and the music pitch-up happen only once per level.
	/// </summary>
	private bool timerAlarmed = false;
	
	// Game state and other misc vars
	[HideInInspector]
	public bool initialized = false;
	/// <summary>
	/// Set near the end of PreInitialize, before it chooses between the intro and InitializeGame.
	/// </summary>
	public bool preInitialized = false;
	/// <summary>
	/// Selects Update's per-frame branch; the flow is MAIN, then INTERMISSION after the goal,
	/// PREEND and END at the close, with PAUSED entered and left through lastGameState.
	/// </summary>
	public GameStates currGameState = GameStates.MAIN;
	/// <summary>
	/// State to return to on unpause; PauseGame refuses to run while already paused, so this is
	/// never overwritten with PAUSED.
	/// </summary>
	public GameStates lastGameState;
	public LayerMask physLayerMask;
	
	// Particles
	private GameObject particlesObj;
	/// <summary>
	/// Number of fall-particle objects made in Start; when all are active, SpawnFallParticle shows
	/// nothing rather than growing the pool.
	/// </summary>
	public int particlePoolMax;
	[HideInInspector]
	public List<GameObject> particlePool = new List<GameObject>();
	public GameObject fallParticles;
	
	// Statistics
	[HideInInspector]
	public Vector2 objHeightBounds = new Vector2(0,0);
	/// <summary>
	/// Boundaries of the lower and upper thirds of objHeightBounds, computed in PreInitialize.
	/// </summary>
	[HideInInspector]
	public Vector2 objHeightTiers = new Vector2(0,0);
	[HideInInspector]
	public List<float> objHeightTiers2 = new List<float>();
	public GameObject socialCamera;
	private Transform physObjTransform;
	/// <summary>
	/// Hit counts per object type and per clone-stripped object name, filled only while in MAIN;
	/// EndGame builds the favorite object and the top-three types from them.
	/// </summary>
	private Dictionary<string,int> objTypeDict = new Dictionary<string,int>();
	private Dictionary<string,int> objHitDict = new Dictionary<string,int>();
	private int objPointSum;
	private List<GameObject> objects = new List<GameObject>();
	[HideInInspector]
	public int objectsHit = 0;
	private float completePercent = 0f;
	
	// Other script and GameObject references
	private GameObject collParent;
	private BuildingGenerator bGen;
	/// <summary>
	/// Mode 4 shopping-list labels keyed by clone-stripped object name, created in SetScoreUI and
	/// updated by CountObj.
	/// </summary>
	private Dictionary<string,UILabel> shopLabelList = new Dictionary<string, UILabel>();
	private GameObject currLoadingScreen;
	/// <summary>
	/// Building index and seed for the save button; set in InitializeGame only when saving is
	/// offered.
	/// </summary>
	private SavedLevels.LevelData currLevelData;
	/// <summary>
	/// Indices of the intro motive and directive; debug key 3 steps both, wrapping to 0 past the
	/// last.
	/// </summary>
	private int currMotive;
	private int currDirective;
	/// <summary>
	/// Random draw in Start's first-time setup; a key is placed when it is below 0.4. Later scene
	/// loads skip that setup, so it keeps its default 0 and passes the test whenever keys remain.
	/// </summary>
	private float keyChance;
	
	// UI stuff
	[Header("= GUI =")]
	public UISprite tickerSprite;
	public UISprite upgradeSprite;
	public UISprite statNotch;
	public UISprite statNotchEmpty;
	/// <summary>
	/// Template label cloned by CreateIndicator.
	/// </summary>
	public UILabel upgradeIndicator;
	/// <summary>
	/// Template whose text AddTimeBonus sets before cloning it onto the HUD.
	/// </summary>
	public UILabel bonusTimeLabel;
	private GameObject bonusTimeObj;
	[HideInInspector]
	public PlayerUI playerUI;
	private float secObjTimer = 6f;
	/// <summary>
	/// Parallel ticker lists: the object name, its on-screen sprite and its seconds left. Index i
	/// in each describes the same entry, so they are always added to and removed from together.
	/// </summary>
	private List<string> tickerList = new List<string>();
	private List<GameObject> tickerObjList = new List<GameObject>();
	private List<float> tickerTimerList = new List<float>();
	private List<GameObject> scoreIconList = new List<GameObject>();
	[HideInInspector]
	public string timerDisplay;
	/// <summary>
	/// Seconds the upgrade panel stays up: 5 for key messages (type 99) and 3 otherwise;
	/// HideUpgradeLabel counts it down.
	/// </summary>
	private float upgradeTimer;
	private GameObject optionsPanel;
	private GameObject endGameStartSelect;
	/// <summary>
	/// Localization key for the next building's name in the end-screen bonus text; AddBonusLevel
	/// replaces the default with Lv plus the bonus building's name.
	/// </summary>
	private string endBuildText = "next house";
	/// <summary>
	/// Event announcement UI; while it is non-null, Update does not spawn another. StartEvent
	/// clears it.
	/// </summary>
	private GameObject currEventUI;
	public GameObject achNotif;
	[HideInInspector]
	public bool levelSaved;
	/// <summary>
	/// Kept so UpdateEventLabel can re-localize the event title.
	/// </summary>
	private SpecialEvent currentEvent;
	private Building bonusLevelBld;

	/// <summary>
	/// Render target for the HUD camera whenever a VR mode is on.
	/// </summary>
	public RenderTexture menuRenderTexture;

	// Controls
	private bool invertBool = false;
	private int sensitivity = 0;
	private int FOV = 0;
	private InputDevice currDevice;
	private bool analogPressed;

	// AFK timer
	[HideInInspector]
	public float AFKTimer;

	// Audio
	[Header("= Audio =")]
	public AudioSource audioSourceMusic;
	public AudioSource audioSourceSFX;
	public AudioSource audioSourceSFX2;
	public AudioClip winSound;
	public AudioClip levelUpSound;
	public AudioClip collectSound;
	public AudioClip timeWarningSound;
	public AudioClip eventStartSound;
	public AudioSourceControl audioControl;
	/// <summary>
	/// Size of the pooled audio objects; RequestAudioObject returns null when all of them are busy.
	/// </summary>
	public int audioPoolMax;
	public GameObject audioObj;
	private List<GameObject> audioPool = new List<GameObject>();
	private GameObject audioParent;
	
	// Debug
	[Header("= Debug =")]
	public bool showDebug;
	public bool hideHUD;
	public bool setLitterbox;
	public bool dontGenerate;
	public GameObject forceSpawnObj;
	public GameObject forceColl;
	public bool forceSeed;
	public int forceSeedNum;
	public bool demoBuild;
	[HideInInspector]
	public string debugReadout = string.Empty;
	public SpecialEvent forceEvent;
	public List<string> debugAnimStates = new List<string>();
	/// <summary>
	/// Seconds the intro spin camera stays stopped after debug key 3; once it reaches zero, the
	/// spin speed returns to 2.
	/// </summary>
	private float spinStopTimer;
	public LevelManager.VRModes forceVRMode;

	// Finally, vars used in the Steam end-game stats
	[HideInInspector]
	public bool done;
	/// <summary>
	/// Set by PreEndGame; from then on CountObj ignores hits, the overlay callback no longer
	/// pauses, and the bonus-time slide aborts.
	/// </summary>
	[HideInInspector]
	public bool gameOver;
	/// <summary>
	/// Guards PauseGame against running twice.
	/// </summary>
	[HideInInspector]
	public bool paused;
	/// <summary>
	/// True when PreEndGame was called with type 1 (completed) and false for type 0 (time up).
	/// </summary>
	[HideInInspector]
	public bool endGameResult;
#endregion


#region METHODS
/// <summary>
/// Runs before Start and sets process-wide values: cursor lock per VR mode, debug fallbacks when
/// the scene was opened without the main menu, a default cat, the demo flag and gravity. It also
/// creates the three empty parents that Start's pools and SpawnCollectible attach objects to, so it
/// has to run first.
/// </summary>
public virtual void Awake() {
	// Make cursor visible/invisible and lock it to editor window depending on platform
	if(LevelManager.currVRMode == LevelManager.VRModes.NONE) {
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	} else if(LevelManager.currVRMode == LevelManager.VRModes.VIVE) {
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
	}

	// If main menu wasn't launched, set static vars to debug values
	if(!LevelManager.mainMenuLaunched) {
		LevelManager.catAnimStates = debugAnimStates;
		// When the scene is played directly, the inspector's animation states and VR mode replace
		// values the menu would otherwise have set.
		LevelManager.currVRMode = forceVRMode;
	}

	// Assign default cat if none is selected
	if(LevelManager.currCat == null) {
		LevelManager.currCat = defaultCat;
	}

	// Make build demo-restricted
	LevelManager.demoBuild = demoBuild;

	// Do initial setup
	particlesObj = new GameObject("Particles");
	audioParent = new GameObject("Audios");
	collParent = new GameObject("Collectibles");
	// Reset on every load so each level starts with the same gravity.
	Physics.gravity = new Vector3(0f,-9.81f,0f);
	
	// Start in preview mode if a tutorial
	if(isTutorial) {
		// Tutorial scenes use objects already in the scene (InitializeGame looks up
		// TutorialObject, PhysObjs and Transition Box), so Start goes straight to PreInitialize.
		dontGenerate = true;
	}
}

// Do more initial setup
public virtual void Start() {
	// Registers this manager in LevelManager, then finds the generator on the object named Floor;
	// both have to be in place before generation starts below.
	LevelManager.roomManager = this;
	bGen = (BuildingGenerator)GameObject.Find("Floor").GetComponent(typeof(BuildingGenerator));
	
	// Set particle pool for fall particles
	int i;
	GameObject pooledParticle;
	// Pool of inactive fall-particle objects under the Particles parent; SpawnFallParticle reuses
	// the first inactive one.
	for(i=0; i<particlePoolMax; i++) {
		pooledParticle = Instantiate(fallParticles);
		pooledParticle.transform.parent = particlesObj.transform;
		pooledParticle.SetActive(false);
		particlePool.Add(pooledParticle);
	}

	// Set particle pool for audio objects
	int j;
	GameObject pooledAudio;
	// Same pooling for audio objects; InitializeGame also hands each one's AudioSource to
	// audioControl, so volume changes reach them.
	for(j=0; j<audioPoolMax; j++) {
		pooledAudio = Instantiate(audioObj);
		pooledAudio.transform.parent = audioParent.transform;
		pooledAudio.SetActive(false);
		audioPool.Add(pooledAudio);
	}
	
	// Generate key keys
	debugKeys2 = new List<string>();
	// Copy taken before bonusKeys2 is shuffled below, so the debug key hotkeys use the inspector
	// order.
	foreach(string s in bonusKeys2) {
		debugKeys2.Add(s);
	}

	// Set up procedural generation
	if(!dontGenerate) {
		// First level of a run only: doSetup is cleared at the end of this block and set again by
		// RestartClicked and the demo end screen, so seeds, progression, keys, events and photos
		// are made once per run.
		if(LevelManager.doSetup) {
			DateTime date = DateTime.Now;

			LevelManager.rnd = new UnityEngine.Random();
			// VIVE runs take a time-based seed; other runs use litterboxSeed when setSeed is on.
			// The long tick count is cast to int, which keeps only its low 32 bits.
			if(LevelManager.currVRMode == LevelManager.VRModes.VIVE) {
				LevelManager.startSeed = (int)date.Ticks;
			} else {
				LevelManager.startSeed = (int)(LevelManager.setSeed ? LevelManager.litterboxSeed : date.Ticks);
			}
			
			// Seeding Unity's global generator makes every later Random call in this run (room
			// counts, shuffles, event timing) follow from startSeed in call order.
			UnityEngine.Random.seed = LevelManager.startSeed;

			// Key chance establishment
			keyChance = UnityEngine.Random.value;

			// Save initial progression structure
			for(int bl=0;bl<buildingList2.Count;bl++) {
				// Empty Building placeholders, one per entry in buildingList2. Each is replaced by
				// CreateBuilding when its level is reached; a fresh placeholder reads bonusLevel
				// false, so the check below builds it.
				LevelManager.currProg.Add((ScriptableObject.CreateInstance("Building")) as Building);
			}
			// One label and a zero score per level; UpdateEndGameScores later replaces # in each
			// label with the 1-based level number.
			for(int n=0; n < LevelManager.numLevelsInProg; n++) {
				LevelManager.currProgNames.Add(Localization.Get("TallyLevel"));
				LevelManager.levelScores.Add(0);
			}

			// Now generate key keys for each content genres
			if(!LevelManager.demoBuild)
				LevelManager.currKeys2 = new List<string>(ShuffleList(bonusKeys2));

			// Generate special events
			GenerateEventList();

			// Generate photo list
			GeneratePhotoList();

			// Playtime toward the 30-minute achievement restarts with each run.
			LevelManager.currCatTime = 0;
			LevelManager.doSetup = false;
		}

		// Initialize the building and wait for generation to finish
		if(!LevelManager.currProg[LevelManager.progInd].bonusLevel) {
			// This indexes buildingList2 with progInd (a litterbox run builds the level chosen in
			// forceLevel). Once bonus levels are inserted into currProg, progInd can be larger than
			// buildingList2 allows.
			string blName = "Buildings/" + buildingList2[LevelManager.isLitterbox ? LevelManager.forceLevel : LevelManager.progInd];
			// CreateBuilding returns a new instance with the room count and size randomized, so
			// the loaded asset itself is left unchanged.
			LevelManager.currProg[LevelManager.progInd] = CreateBuilding(Resources.Load(blName) as Building);
		}

		// Keys are placed only outside VIVE, demo and bonus levels, and in a normal run never on
		// the last building. Example: numLevelsInProg 5 with completedBuildings 4 is the final
		// building, so it gets no key.
		if(LevelManager.currVRMode != LevelManager.VRModes.VIVE && !LevelManager.demoBuild && !LevelManager.currProg[LevelManager.progInd].bonusLevel) {
			if(LevelManager.isLitterbox || (!LevelManager.isLitterbox && LevelManager.completedBuildings != LevelManager.numLevelsInProg-1)) {
				if(LevelManager.currKeys2.Count > 0 && keyChance < 0.4f)
					LevelManager.currProg[LevelManager.progInd].hasKey = true;
			}
		}

		// The loading screen stays up until PreInitialize destroys it.
		currLoadingScreen = Instantiate(loadingScreen);

		// Outside litterbox, forceLevel is overwritten with the building about to be made, so it
		// always holds the current level.
		if(!LevelManager.isLitterbox)
			LevelManager.forceLevel = LevelManager.currProg[LevelManager.progInd].buildingIndex;

		// Generation spreads over several frames as a coroutine; nothing after this in Start runs
		// for generated levels.
		StartCoroutine(bGen.Generate());
		
		return; // we'll wait for the full Generate method to complete before finishing up the pre-initialization
	} 
	
	// If we got this far, procedural generation isn't being used
	PreInitialize();
}



// Pre-generate the special event list (excluding events from LitterBox mode)
public virtual void GenerateEventList() {
	// Rebuilds the run's event queue from fresh copies made with init, so starting and stopping
	// events never touches the source assets. Update calls this again whenever the queue runs
	// empty, so events repeat in a new order.
	LevelManager.currEvents = new List<SpecialEvent>();
	foreach(SpecialEvent se in specialEvents) {
		// In litterbox runs, events marked excludeFromLB are left out; in all other runs every
		// event is kept.
		if(!LevelManager.isLitterbox || (LevelManager.isLitterbox && !se.excludeFromLB)) {
			LevelManager.currEvents.Add(ScriptableObject.CreateInstance("SpecialEvent") as SpecialEvent);
			LevelManager.currEvents[LevelManager.currEvents.Count-1].init(se.eventName, se.eventText, se.eventDur, se.spawnObj, se.spawnInRoom, se.spawnX, se.spawnY, se.spawnZ, se.flashy);
		}
	}
	
	// ShuffleList shuffles in place and returns the same list, so this assignment keeps the same
	// list object.
	LevelManager.currEvents = ShuffleList(LevelManager.currEvents);
}



// Generate the photos that appear in frames throughout the level (Generates a new set of photos
// for all frames for each level)
public virtual void GeneratePhotoList() {
	// Cats
	LevelManager.currCatPhotos = Instantiate(photosCats);
	// Each orientation list is shuffled separately on the copy held in currCatPhotos, while the
	// photosCats asset keeps its order.
	LevelManager.currCatPhotos.landscapePhotos = ShuffleList(LevelManager.currCatPhotos.landscapePhotos);
	LevelManager.currCatPhotos.portraitPhotos = ShuffleList(LevelManager.currCatPhotos.portraitPhotos);
	LevelManager.currCatPhotos.squarePhotos = ShuffleList(LevelManager.currCatPhotos.squarePhotos);
	
	// Dogs
	LevelManager.currDogPhotos = Instantiate(photosDogs);
	// Dog photos are shuffled the same way, independently of the cat shuffle.
	LevelManager.currDogPhotos.landscapePhotos = ShuffleList(LevelManager.currDogPhotos.landscapePhotos);
	LevelManager.currDogPhotos.portraitPhotos = ShuffleList(LevelManager.currDogPhotos.portraitPhotos);
	LevelManager.currDogPhotos.squarePhotos = ShuffleList(LevelManager.currDogPhotos.squarePhotos);
}



// Read a Building scriptable object and duplicate the values, applying any changes
// due to parameters chosen
public virtual Building CreateBuilding(Building bld) {
	// Builds a fresh Building from the asset: picks a room count from minRooms to maxRooms
	// inclusive (the +1 is needed because int Random.Range excludes its maximum), shrinks width
	// and height, drops rooms by importance and rescales room areas to total 100.
	Building bl = (ScriptableObject.CreateInstance("Building")) as Building;

	int actualRooms = UnityEngine.Random.Range(bld.minRooms,bld.maxRooms+1);
	// Number of rooms to drop. Example: 6 rooms listed with 4 chosen gives diff 2.
	int diff = bld.rooms.Count - actualRooms;
	bl.init(bld.buildingIndex, bld.buildingName, bld.bonusLevel, bld.forceMode, bld.wallObjs, bld.doorLength, bld.windowLength, bld.windowSpaceNeeded, bld.placeDoors, bld.floorTex, bld.ceilingTex, bld.wallTexs, bld.backgroundObj, bld.skybox, bld.tBoxMesh, bld.tBoxOutline, bld.tBoxOpenMesh, bld.tBoxOpenOutline, bld.width, bld.height, bld.gameTimer, bld.minRooms, bld.maxRooms, bld.rooms, bld.roomAreas, bld.roomImportance, bld.backgroundMusic);
	
	// Each room short of maxRooms takes 15% of the original size off. Example: maxRooms 6,
	// actualRooms 4 and height 100 give 100 - 2*15 = 70; the size stays positive only while fewer
	// than 7 rooms are dropped.
	bl.height = (int)(bl.height - (bld.maxRooms-actualRooms)*(0.15f*bl.height));
	bl.width = (int)(bl.width - (bld.maxRooms-actualRooms)*(0.15f*bl.width));

	// Now remove rooms equal to the above difference variable, starting with the lowest
	// priority rooms (rooms with the highest importance value are removed first)
	int i = 10;
	// Walks importance values down from 10, removing each room with the current value until diff
	// rooms are gone; the three parallel lists are trimmed at the same index to stay aligned.
	// Example: importances [1,2,3,5,5] with diff 2 step from 10 down to 5 and remove both 5s.
	// Importances above 10 are never considered.
	while(diff > 0) {
		int index = bl.roomImportance.IndexOf(i);
		if(index != -1) {
			bl.rooms.RemoveAt(index);
			bl.roomAreas.RemoveAt(index);
			bl.roomImportance.RemoveAt(index);
			diff--;
		} else {
			i--;
		}
	}

	if(bl.rooms.Count != actualRooms) {
		Debug.Log ("Error! Room counts don't match up!");
	}

	int check = 0;
	// Sum of the kept rooms' area shares, in percent.
	for(int j=0; j<bl.rooms.Count;j++) {
		check += bl.roomAreas[j];
	}
	
	// If the sum of the room areas doesn't equal exactly 100, re-allot the room areas to make it so
	if(check != 100) {
		// Each area is divided by check/100 and rounded. Example: 30, 20 and 10 (sum 60) become
		// 50, 33 and 17.
		for(int k=0; k<bl.rooms.Count;k++) {
			bl.roomAreas[k] = (int)Mathf.Round((1f*bl.roomAreas[k])/((1f*check)/100f));
		}
	}
	
	return bl;
}



/// <summary>
/// Fisher-Yates shuffle done in place with Unity's global Random, so the result follows the seed
/// set in Start; the argument itself is modified and returned. Random.Range(i, Count) picks from i
/// to Count-1, and an empty list comes back unchanged.
/// </summary>
public virtual List<Building> ShuffleList(List<Building> list) {
	for (int i = 0; i < list.Count; i++) {
		Building temp = list[i];
		int randomIndex = UnityEngine.Random.Range(i, list.Count);
		list[i] = list[randomIndex];
		list[randomIndex] = temp;
	}
	
	return list;
}



/// <summary>
/// Same in-place shuffle for photo textures.
/// </summary>
public virtual List<Texture2D> ShuffleList(List<Texture2D> list) {
	for (int i = 0; i < list.Count; i++) {
		Texture2D temp = list[i];
		int randomIndex = UnityEngine.Random.Range(i, list.Count);
		list[i] = list[randomIndex];
		list[randomIndex] = temp;
	}
 
	return list;
}



/// <summary>
/// Same in-place shuffle for key names; callers wrap the result in new List&lt;string&gt; to get a
/// separate copy.
/// </summary>
public virtual List<string> ShuffleList(List<string> list) {
	for (int i = 0; i < list.Count; i++) {
		string temp = list[i];
		int randomIndex = UnityEngine.Random.Range(i, list.Count);
		list[i] = list[randomIndex];
		list[randomIndex] = temp;
	}
	
	return list;
}



/// <summary>
/// Same in-place shuffle for the event copies.
/// </summary>
public virtual List<SpecialEvent> ShuffleList(List<SpecialEvent> list) {
	for (int i = 0; i < list.Count; i++) {
		SpecialEvent temp = list[i];
		int randomIndex = UnityEngine.Random.Range(i, list.Count);
		list[i] = list[randomIndex];
		list[randomIndex] = temp;
	}
	
	return list;
}



/// <summary>
/// Same in-place shuffle for game objects.
/// </summary>
public virtual List<GameObject> ShuffleList(List<GameObject> list) {
	for (int i = 0; i < list.Count; i++) {
		GameObject temp = list[i];
		int randomIndex = UnityEngine.Random.Range(i, list.Count);
		list[i] = list[randomIndex];
		list[randomIndex] = temp;
	}
 
	return list;
}

/// <summary>
/// Registers the Steam overlay callback only when Steam has started; the handle is stored in
/// gameOverlayActivated so this object keeps the registration referenced.
/// </summary>
public virtual void OnEnable() {
    if (SteamManager.Initialized) {
		  gameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
    }
}


// Pre-Initialize - called from procedural generation
public virtual void PreInitialize() {
	// Finishes the setup that needs the built level: removes the loading screen, sets height tiers
	// and music, places the transition box, and then either starts the spinning-cat intro and
	// returns, or goes on to InitializeGame.
	if(currLoadingScreen != null)
		Destroy(currLoadingScreen);
	// Some initial misc calcs
	float diff = objHeightBounds.y - objHeightBounds.x;
	// Splits the object height range into thirds. Example: bounds (2, 11) give diff 9 and tiers
	// (5, 8).
	objHeightTiers.x = objHeightBounds.x + diff/3;
	objHeightTiers.y = objHeightBounds.y - diff/3;
	
	if(isTutorial) {
		audioSourceMusic.clip = ((Tutorial)GameObject.Find ("TutorialObject").GetComponent(typeof(Tutorial))).backgroundMusic;
	} else 
	if(!dontGenerate) {
		// currBuilding is read here, so generation has to set it before this runs.
		audioSourceMusic.clip = LevelManager.currBuilding.backgroundMusic;
	}
	
	if(!dontGenerate) {
		DateTime date = DateTime.Now;
		
		tBoxMesh = LevelManager.currProg[LevelManager.progInd].tBoxMesh;
		tBoxOutline = LevelManager.currProg[LevelManager.progInd].tBoxOutline;
		tBoxOpenMesh = LevelManager.currProg[LevelManager.progInd].tBoxOpenMesh;
		tBoxOpenOutline = LevelManager.currProg[LevelManager.progInd].tBoxOpenOutline;
		
		// Place transition box
		tBox = bGen.PlaceFurniturePiece(new Room.Furniture(transitionBox,10,false,100,1), bGen.spawnTB, null, 1000);

		if(tBox == null) {
			// Writes a small text file under persistentDataPath, named with the current time, that
			// holds the time, a message and LevelManager.actualSeed; the seed is also logged to
			// the console.
			string fileName = Application.persistentDataPath + "/" + date.Year + "-" + date.Month + "-" + date.Day + "_" + date.Hour + "." + date.Minute + "." + date.Second + "_NoTransitionBox_Seed.txt";
			StreamWriter writer = File.CreateText(fileName);
			writer.WriteLine(date.Year + "-" + date.Month + "-" + date.Day + " at " + date.Hour + ":" + date.Minute + ":" + date.Second);
			writer.WriteLine("Transition box didn't spawn.");
			writer.WriteLine(LevelManager.actualSeed.ToString());
			writer.Close();
			Debug.Log("Transition Box didn't spawn! Seed: " + LevelManager.actualSeed);
		}

		((TransitionBox)tBox.transform.Find("BoxTrigger").gameObject.GetComponent(typeof(TransitionBox))).SetMeshes(tBoxMesh,tBoxOutline);
		
		// In litterbox runs the box is opened right away instead of waiting for GoalReached.
		if(LevelManager.isLitterbox)
			((TransitionBox)tBox.transform.Find("BoxTrigger").gameObject.GetComponent(typeof(TransitionBox))).UnlockBox(tBoxOpenMesh,tBoxOpenOutline);
	}

	// Some final initial preparations
	Time.timeScale = LevelManager.currTimeScale;
	
	// Force start object, if there is one
	if(forceSpawnObj != null) {
		// A debug forced spawn object replaces the one chosen by the generator.
		LevelManager.spawnObj = forceSpawnObj;
	}

	// Pre-initialize is completed, read by the GenerateProceduralRoom method
	preInitialized = true;

	// If not in VR mode, show the spinning cat intro before starting
	if(PlayerPrefs.GetInt("VRMode", 0) == 0) {
		// The intro plays for the tutorial, or for the first building of a run started from the
		// main menu, and only when the PlayerPrefs VRMode value is 0.
		if(isTutorial || (LevelManager.completedBuildings == 0 && LevelManager.mainMenuLaunched == true)) {
			Renderer spawnRenderer = (Renderer)LevelManager.spawnObj.GetComponent(typeof(Renderer));
			// Lowers the cat from the spawn object's centre by half its render height, so the cat
			// stands at the spawn object's base.
			spawnedCat = SpawnCatAnimation(new Vector3(LevelManager.spawnObj.transform.position.x,LevelManager.spawnObj.transform.position.y-spawnRenderer.bounds.extents.y,LevelManager.spawnObj.transform.position.z),
			                               LevelManager.spawnObj.transform.rotation,string.Empty);
			
			Collider spawnedCatCollider = (Collider)spawnedCat.GetComponent(typeof(Collider));
			
			// The spin camera is placed at 83% of the cat collider's height above the cat, facing
			// the spawn direction; the field now holds this instance instead of the prefab.
			spinCamera = Instantiate(spinCamera,
			                                     new Vector3(spawnedCat.transform.position.x, 
			            spawnedCat.transform.position.y + spawnedCatCollider.bounds.size.y*0.83f,
			            spawnedCat.transform.position.z),
			                                     LevelManager.spawnObj.transform.rotation);
			
			if(!isTutorial) {
				spinUI = Instantiate(spinUI,new Vector3(spawnedCat.transform.position.x,-5,spawnedCat.transform.position.z),Quaternion.identity);
				
				// Random motive and directive indices select the localization keys shown on the
				// intro label.
				currMotive = UnityEngine.Random.Range(0,introMotives.motives.Count);
				currDirective = UnityEngine.Random.Range(0,introMotives.directives.Count);
				
				((UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel))).text = Localization.Get("Motive" + currMotive) + "\n" + Localization.Get("Directive" + currDirective);
			} else {
				spinUI = Instantiate(spinUI,new Vector3(spawnedCat.transform.position.x,-5,spawnedCat.transform.position.z),Quaternion.identity);
				((UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel))).text = Localization.Get("TutStart");
			}
			
			// Returning here leaves initialized false, so Update's gameplay section stays off
			// until InitializeGame runs.
			GameManager.currUICamera = spinUI.transform.GetChild(0).gameObject;
			return;
		}
	}
	
	InitializeGame();
}



// Completes the initialization setup once a level has been procedurally generated and a player object
// has been spawned
public virtual void InitializeGame() {
	// Second half of startup: spawns the player, wires the HUD, pause, options and end screens,
	// sets up the game mode and finally sets initialized. Most later methods read playerUI and
	// playerObj, which are assigned here.
	Tutorial tut = null;

	// Some variable assigns
	if(isTutorial) {
		tut = (Tutorial)GameObject.Find("TutorialObject").GetComponent(typeof(Tutorial));
		Transform physObjParent = GameObject.Find ("PhysObjs").transform;

		// The tutorial builds its own mode 5 goal: targetNum is the number of objects under
		// PhysObjs, and targetObjDict counts them by name without (Clone). Example: Cup(Clone),
		// Cup and Vase give targetNum 3 and {Cup: 2, Vase: 1}.
		LevelManager.currGameMode = ScriptableObject.CreateInstance("GameMode") as GameMode;
		LevelManager.currGameMode.mode = 5;
		LevelManager.currGameMode.targetNum = physObjParent.childCount;
		LevelManager.currGameMode.targetObjDict = new Dictionary<string,int>();
		for(int i=0;i<physObjParent.childCount;i++) {
			string objName = physObjParent.GetChild(i).gameObject.name;
			if(objName.Contains("(Clone)"))
				objName = objName.Substring(0,objName.IndexOf("(Clone)"));
			
			if(!LevelManager.currGameMode.targetObjDict.ContainsKey(objName))
				LevelManager.currGameMode.targetObjDict.Add(objName,1);
			else
				LevelManager.currGameMode.targetObjDict[objName] = LevelManager.currGameMode.targetObjDict[objName] + 1;
		}

		tBoxMesh = tut.boxMesh;
		tBoxOutline = tut.boxOutline;
		tBoxOpenMesh = tut.boxOpenMesh;
		tBoxOpenOutline = tut.boxOpenOutline;
		
		// Tutorial scenes look their box up by name instead of placing one.
		tBox = GameObject.Find("Transition Box");
		
		((TransitionBox)tBox.transform.Find("BoxTrigger").gameObject.GetComponent(typeof(TransitionBox))).SetMeshes(tBoxMesh,tBoxOutline);
		
	}
		
	if(!dontGenerate) {
		doors = GameObject.Find ("Doors");
	}
	
	// Destroy the intro cat and the spin camera animating it
	if(!dontGenerate || isTutorial) {
		// Mirrors PreInitialize's intro condition (without its VRMode check) to remove the intro
		// cat, camera and UI.
		if(isTutorial || (LevelManager.completedBuildings == 0 && LevelManager.mainMenuLaunched == true)) {
			Destroy(spawnedCat);
			
			Destroy (spinCamera);
			Destroy (spinUI);
		}
	}
	
	currGameState = GameStates.MAIN;
	
	// Player control
	if(LevelManager.currVRMode == LevelManager.VRModes.VIVE) {
		// The VR player spawns 0.4 above the spawn point; both player types keep only the spawn
		// object's yaw, so they start upright.
		playerObj = Instantiate(playerVRPrefab,LevelManager.spawnObj.transform.position+Vector3.up*0.4f,Quaternion.Euler(0,LevelManager.spawnObj.transform.rotation.eulerAngles.y,0));
		playerObj.name = "VRPlayer";
		
		// Camera and head are found by fixed child indices, so this depends on the VR prefab's
		// hierarchy order.
		playerCamera = (Camera)playerObj.transform.GetChild (0).GetChild (0).GetChild (0).GetChild (0).gameObject.GetComponent(typeof(Camera));
		playerHead = playerObj.transform.GetChild (0).GetChild (0).GetChild (0).GetChild (2);
		playerViewPoints.Add (playerHead.position + playerHead.forward*15);
		playerViewPoints.Add (playerHead.position + Quaternion.AngleAxis(45,playerHead.up)*playerHead.forward*15);
		playerViewPoints.Add (playerHead.position + Quaternion.AngleAxis(-45,playerHead.up)*playerHead.forward*15);
	} else {
		playerObj = Instantiate(playerPrefab,LevelManager.spawnObj.transform.position,Quaternion.Euler(0,LevelManager.spawnObj.transform.rotation.eulerAngles.y,0));
		playerRB = (Rigidbody)playerObj.GetComponent(typeof(Rigidbody));
		playerObj.name = "FPSController(Clone)";
		
		playerCamera = (Camera)playerObj.transform.GetChild (0).Find("Main Camera").gameObject.GetComponent(typeof(Camera));
	}
	
	playerUI = (PlayerUI)playerObj.GetComponent(typeof(PlayerUI));
		
	// Setup UI
	// VR
	bool toggleUIs = !(LevelManager.currVRMode == LevelManager.VRModes.NONE);
	if (playerUI.VRCamera)
		playerUI.VRCamera.SetActive (toggleUIs);
	playerUI.HUDCamera.targetTexture = toggleUIs ? menuRenderTexture : null;
	playerUI.HUDCamera.clearFlags = toggleUIs ? CameraClearFlags.SolidColor: CameraClearFlags.Depth;
	
	// The social camera follows the same toggle, and the headset view is not mirrored to the
	// desktop window.
	if (socialCamera) {
		socialCamera.SetActive(toggleUIs);
		VRSettings.showDeviceView = false;
	}
	
	// Set menu-space UI
	GameManager.currUICamera = playerUI.menuCamera.gameObject;

	// Only the first manager to get here sets the shared notification prefab.
	if(GameManager.achievementNotification == null)
		GameManager.achievementNotification = achNotif;
	
	// Set sprites to cat paw texture
	if(LevelManager.currVRMode == LevelManager.VRModes.VIVE) {
		((MeshRenderer)playerObj.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).
		 gameObject.GetComponent(typeof(MeshRenderer))).material.mainTexture = LevelManager.currCat.pawTex;
		((MeshRenderer)playerObj.transform.GetChild(0).GetChild(0).GetChild(2).GetChild(1).
		 gameObject.GetComponent(typeof(MeshRenderer))).material.mainTexture = LevelManager.currCat.pawTex;
	} else {
		((MeshRenderer)playerObj.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).
		 gameObject.GetComponent(typeof(MeshRenderer))).material.mainTexture = LevelManager.currCat.pawTex;
	}
	
	// Setup tutorial UI, if needed
	if(isTutorial) {
		tut.moveUpSprite = playerUI.tutMoveUp;
		tut.moveDownSprite = playerUI.tutMoveDown;
		tut.moveLeftSprite = playerUI.tutMoveLeft;
		tut.moveRightSprite = playerUI.tutMoveRight;
		tut.lookUpSprite = playerUI.tutLookUp;
		tut.lookDownSprite = playerUI.tutLookDown;
		tut.lookLeftSprite = playerUI.tutLookLeft;
		tut.lookRightSprite = playerUI.tutLookRight;
		tut.jumpSprite = playerUI.tutJump;
		tut.swatLeftSprite = playerUI.tutSwatLeft;
		tut.swatRightSprite = playerUI.tutSwatRight;
		
		tut.CacheTweens();
		tut.UpdateInputSprites(0);
	}
	
	// Setup audio
	optionsPanel = playerUI.optionsPanelDesktop;
	playerUI.optionsPanelConsole.SetActive(false);

	// Sfx players - setup pool too
	for(int i=0; i<audioPool.Count; i++) { 
		// Every pooled audio source joins audioControl, so the volume settings reach them.
		audioControl.sfxPlayers.Add(audioPool[i].GetComponent(typeof(AudioSource)) as AudioSource);
	}
	
	// Options panel
	OptionsPanel opScr= (OptionsPanel)optionsPanel.GetComponent(typeof(OptionsPanel));
	opScr.audioControllers.Add(audioControl);
	// The non-VR player's own audio controller is added as well, so the options panel controls it
	// too.
	if(LevelManager.currVRMode != LevelManager.VRModes.VIVE) 
		opScr.audioControllers.Add((AudioSourceControl)playerObj.GetComponent(typeof(AudioSourceControl)));
	// Published for other scripts; Update's fullscreen toggle refreshes it. The saved volumes
	// below are 0–10 steps scaled to 0–1, so 7 becomes 0.7, and 10 is the default.
	ControlManager.optionsScript = opScr;
	
	// Update volumes with saved values
	audioControl.UpdateVolumes(PlayerPrefs.GetInt("MusicVolume",10) * 1f/10, PlayerPrefs.GetInt("EffectsVolume",10) * 1f/10);
	
	// Setup camera clamping
	if(LevelManager.currVRMode != LevelManager.VRModes.VIVE) 
		opScr.cameraLook = (SimpleSmoothMouseLook)((Camera)GameObject.Find ("Main Camera").GetComponent(typeof(Camera))).GetComponent(typeof(SimpleSmoothMouseLook));

	// Hide various UI elements
	playerUI.timerLabel.text = timerDisplay;
	playerUI.progressBar.value = 0;
	playerUI.preEndGame.SetActive(false);
	playerUI.roomComplete.SetActive(false);
	playerUI.upgradePanel.SetActive(false);
	playerUI.tickerGrid.maxPerLine = 10;
	
	// Assign UIWidgetButton listener functions
	UIEventListener.Get(playerUI.resumeButton).onClick = go => ResumeClicked();
	UIEventListener.Get(playerUI.quitButton).onClick = go => QuitClicked();
	
	// A litterbox run's end button returns to the menu with the litterbox options screen
	// preselected; other runs replay, which loads the next building because EndGame has already
	// advanced progInd.
	if(!LevelManager.isLitterbox) { 
		UIEventListener.Get(playerUI.endGameNextButton).onClick = go => ReplayClicked();
	} else {
		LevelManager.currGUIState = LevelManager.GUIStates.LITTERBOXOPTIONS;
		UIEventListener.Get(playerUI.endGameNextButton).onClick = go => MainMenuClicked();
	}

	playerUI.endGameNextButtonLabel.text = "Next";

	if(LevelManager.currVRMode != LevelManager.VRModes.VIVE) 
		UIEventListener.Get(GameObject.Find("OptionsBackButton")).onClick = go => OptionsBackClicked();

	// Demo builds turn the options button into a restart button and remove the bug and feedback
	// buttons.
	if(!LevelManager.demoBuild) { 
		UIEventListener.Get(playerUI.optionsButton).onClick = go => OptionsClicked();
		UIEventListener.Get(playerUI.bugButton).onClick = go => BugButtonClicked();
		UIEventListener.Get(playerUI.feedbackButton).onClick = go => FeedbackButtonClicked();
	} else {
		UIEventListener.Get(playerUI.optionsButton).onClick = go => RestartClicked();
		((UILabel)GameObject.Find ("OptionsLabel").GetComponent(typeof(UILabel))).text = "Restart";
		Destroy(playerUI.bugButton);
		Destroy(playerUI.feedbackButton);
	}

	// Saving is offered only for generated levels, and not for a litterbox run that was itself
	// loaded from a save.
	if(isTutorial || dontGenerate) {
		playerUI.saveLevelButton.SetActive(false);
		playerUI.saveLevelPreview.SetActive(false);
	} else {
		((SavedLevelButton)playerUI.saveLevelPreview.GetComponent(typeof(SavedLevelButton))).SetButtonValues(LevelManager.currBuilding.buildingIndex,LevelManager.actualSeed);
		
		if(LevelManager.isLitterbox && LevelManager.loadedSavedLevel) {
			playerUI.saveLevelButton.SetActive(false);
		} else { 
			UIEventListener.Get(playerUI.saveLevelButton).onClick = go => SaveCurrentLevel();
			((UILabel)playerUI.saveLevelButton.transform.GetChild(0).gameObject.GetComponent(typeof(UILabel))).text = Localization.Get("EndSaveLevel");

			// Captures the building index and seed now; SaveCurrentLevel stores exactly these
			// values.
			currLevelData = new SavedLevels.LevelData(LevelManager.currBuilding.buildingIndex,LevelManager.actualSeed);
		}
	}

	// Make sure pawse stats are updated
	UpdatePawseStats();
	
	// Set up upgrade list
	foreach(Collectible coll in LevelManager.currUpgrades) {
		// Rebuilds the pause screen's upgrade icons from the upgrades already collected in this
		// run.
		GameObject tickerSpriteObj = NGUITools.AddChild(playerUI.upgradeGrid.gameObject, upgradeSprite.gameObject);
		UISprite ts = (UISprite)tickerSpriteObj.GetComponent(typeof(UISprite));
		
		ts.spriteName = coll.collName;
		
		playerUI.upgradeGrid.Reposition();
	}

	// Starts with the HUD and notification panel shown, the timer object untouched, and the pause
	// and end panels hidden.
	ShowHUD(false);
	HidePause();
	HideEndGame();
	playerUI.eventPanel.SetActive(false);
	
	if(LevelManager.isLitterbox) {
		playerUI.highValObjSpr.gameObject.SetActive(false);
		playerUI.secObjBG.gameObject.SetActive(false);
		playerUI.scoreLabel.text = "0";
		playerUI.timerLabel.text = Localization.Get("LBMode");
	}
	
	if(isTutorial) {
		playerUI.timerLabel.text = Localization.Get("TutTitle");
		playerUI.tutorialPanel.SetActive(true);	
	} else playerUI.tutorialPanel.SetActive(false);
	
	// Initialize event timer
	if(!isTutorial)
		eventStartTimer = UnityEngine.Random.Range(60,90);

	playerUI.scorePanel.SetActive(false);
	playerUI.preGame.SetActive(false);
	
	// Demo builds cap the clock at 300 seconds; the tutorial and ungenerated scenes keep whatever
	// gameTimer already holds.
	if(!isTutorial && !dontGenerate) {
		if(!LevelManager.demoBuild)
			gameTimer = LevelManager.currGameMode.gameTimer;
		else
			gameTimer = Mathf.Min (LevelManager.currGameMode.gameTimer,300);
		timerDisplay = Localization.Get("Time") + ": " + GetTimeString(gameTimer);
	}
	// The combo multiplier starts at its resting value, which reads as 1x.
	scoreMultiplier = multiplierIncrement;
	Time.timeScale = LevelManager.currTimeScale;
	// Restores the physics step that PreEndGame quarters during the time-up slow motion.
	Time.fixedDeltaTime = 0.02f;

	// Sets up the goal UI for the mode; ungenerated non-tutorial scenes skip it.
	if(!dontGenerate || isTutorial)
		StartGameMode(LevelManager.currGameMode);

	// Assign preview objetives
	if(!LevelManager.isLitterbox && !isTutorial) {
		// Shows the high-value and secondary targets on the HUD and the pre-game card; mode 3
		// shows the value as currency, and mode 4 hides the high-value widgets.
		playerUI.highValObjSpr.spriteName = LevelManager.currGameMode.highValObj;

		int hiValPts = 0;
		GameObject hiValObj = GameObject.Find(LevelManager.currGameMode.highValObj);
		if(hiValObj == null)
			hiValObj = GameObject.Find(LevelManager.currGameMode.highValObj + "(Clone)");

		if(LevelManager.currGameMode.mode == 1)
			hiValPts = LevelManager.currGameMode.valMultiplier;
		else
			hiValPts = LevelManager.currGameMode.valMultiplier;
		
		// The "n0" format adds group separators and no decimals, so 12345 shows as 12,345 in an
		// English culture.
		playerUI.highValObjPts.text = "= " + (LevelManager.currGameMode.mode != 3 ? hiValPts.ToString("n0") : Localization.Get("ScoreCurrency").Replace("#",hiValPts.ToString("n0")));
		playerUI.secObjSpr.spriteName = LevelManager.currGameMode.secTarget;
		// Remaining secondary targets: secTargetNum 5 with 2 already counted shows x3.
		playerUI.secObjLabel.text = "x" + (LevelManager.currGameMode.secTargetNum-LevelManager.currGameMode.currSecNum).ToString("n0");

		playerUI.preGameHiValSpr.spriteName = LevelManager.currGameMode.highValObj;
		playerUI.preGameHiValPts.text = "= " + (LevelManager.currGameMode.mode != 3 ? hiValPts.ToString("n0") : Localization.Get("ScoreCurrency").Replace("#",hiValPts.ToString("n0")));
		playerUI.preGameBonusSpr.spriteName = LevelManager.currGameMode.secTarget;
		playerUI.preGameBonusLabel.text = "x" + LevelManager.currGameMode.secTargetNum;

		if(LevelManager.currGameMode.mode == 4) {
			playerUI.valObjWidget.SetActive(false);
			playerUI.preGameValObj.SetActive(false);
		}
	}

	if(isTutorial) {
		playerUI.secObjBG.gameObject.SetActive(false);
		playerUI.preGameValObj.SetActive(false);
		playerUI.preGameBonusObj.SetActive(false);
	}

	// Debug option that hides the main HUD and the timer UI, looked up by name.
	if(hideHUD) {
		GameObject.Find("MainHUD").SetActive(false);
		GameObject.Find("TimerUI").SetActive(false);
	}

	// From here on, Update runs its gameplay section and CountObj accepts hits.
	initialized = true;
	
	// Frees assets that are no longer referenced after loading and generation.
	Resources.UnloadUnusedAssets();
}



// Update - Runs every frame update
public virtual void Update() {
	// input device
	currDevice = InputManager.ActiveDevice;

	// Toggle fullscreen (vary from Unity build behavior)
	if(Input.GetKeyDown(KeyCode.F11) || ((Input.GetKey (KeyCode.LeftAlt)||Input.GetKey (KeyCode.RightAlt))&&Input.GetKeyDown (KeyCode.Return))) {
		// F11 or Alt+Enter flips the saved Fullscreen preference, which defaults to the current
		// screen state when none is saved, and the window follows it.
		if(PlayerPrefs.GetInt("Fullscreen", Screen.fullScreen ? 1 : 0) == 1) {
			Screen.fullScreen = false;
			PlayerPrefs.SetInt("Fullscreen",0);
		} else {
			Screen.fullScreen = true;
			PlayerPrefs.SetInt("Fullscreen",1);
		}

		// Refreshes the options panel so it shows the new fullscreen state.
		if(ControlManager.optionsScript != null) {
			ControlManager.optionsScript.GetOptionPrefs();
			ControlManager.optionsScript.UpdateLabels();
		}
	}

	// -- DEBUG CONSOLE -- //
	if(Application.isEditor || Debug.isDebugBuild) {
		// Reset avatar position
		if(Input.GetKeyDown(KeyCode.L)) {
			// The debug hotkeys below work only in the editor or in development builds; several of
			// them use playerObj or playerUI, which exist only after InitializeGame.
			playerObj.transform.position = LevelManager.spawnObj.transform.position;
		}
		
		// Speed up time while held
		if(Input.GetKeyDown(KeyCode.G)) {
			// Holding G runs time at ten times the current scale; releasing it restores the scale.
			Time.timeScale = 10*LevelManager.currTimeScale;
		} else if(Input.GetKeyUp(KeyCode.G)) {
			Time.timeScale = LevelManager.currTimeScale;
		}
		
		// Toggle objective success
		if(Input.GetKeyDown(KeyCode.I)) {
			GoalReached();
		}
		
		// Set number of collected objects to just below the target
		if(Input.GetKeyDown(KeyCode.P)) {
			// Debug: sets the tally three short of the target, so the next hits finish it.
			LevelManager.currGameMode.currNum = LevelManager.currGameMode.targetNum-3;
		}
		
		// Add another minute
		if(Input.GetKeyDown(KeyCode.T)) {
			gameTimer = gameTimer+60;
		}
		
		// Set timer to low
		if(Input.GetKeyDown(KeyCode.Y)) {
			gameTimer = 35;
		}
		
		// Spawn a collectible point
		if(Input.GetKeyDown(KeyCode.K)) {
			// Debug: spawns an upgrade 2 units in front of the player, or the inspector's
			// forceColl instead; key J does the same for a power-up.
			if(forceColl == null)
				SpawnCollectible(playerObj.transform.position+2*playerObj.transform.forward.normalized,null,0,true);
			else
				SpawnCollectible(playerObj.transform.position+2*playerObj.transform.forward.normalized,forceColl,0,true);
		}
		
		// Spawn a power up
		if(Input.GetKeyDown(KeyCode.J)) {
			SpawnCollectible(playerObj.transform.position+2*playerObj.transform.forward.normalized,null,1,true);
		}
		
		// Animate spin camera
		if(spinCamera != null) {
			// After a debug pause of the intro camera, its spin resumes at speed 2 once
			// spinStopTimer runs out.
			if(spinStopTimer <= 0) {
				spinStopTimer = 0;
				((AnimateCameraSpin)spinCamera.GetComponent(typeof(AnimateCameraSpin))).speed = 2;
			} else spinStopTimer -= Time.deltaTime;
		}
		
		if(!initialized && spinUI != null) {
			if(Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3)) {
				// Cycles the motive and directive together, wrapping each to 0 after its last
				// entry.
				currMotive = currMotive == introMotives.motives.Count-1 ? 0 : currMotive+1;
				currDirective = currDirective == introMotives.directives.Count-1 ? 0 : currDirective+1;
				((UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel))).text = Localization.Get("Motive" + currMotive) + "\n" + Localization.Get("Directive" + currDirective);
				spinStopTimer = 3;
				((AnimateCameraSpin)spinCamera.GetComponent(typeof(AnimateCameraSpin))).speed = 0;
			}
		}
		
		// Set start even
		if(Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4)) {
			// Debug: restarts the first queued event, stopping the running one first, which also
			// removes it from the queue.
			if(inEvent) {
				StopEvent();
			}
			
			if(LevelManager.currEvents.Count > 0)
				StartEvent(LevelManager.currEvents[0]);
		}
		
		
		// Langugae toggling
		if(Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1)) {
			// Language hotkeys switch Localization and swap the font replacement on whichever
			// label is showing (the intro label before initialization, the timer label after);
			// entries 0 and 1 of languageList go with the two languages.
			Localization.language = "English";
			if(!initialized) {
				((UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel))).bitmapFont.replacement = LevelManager.languageList[0];
				if(isTutorial) {
					((UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel))).text = Localization.Get("TutStart");
				} else {
					((UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel))).text = Localization.Get("Motive" + currMotive) + "\n" + Localization.Get("Directive" + currDirective);
				}
			} else {
				playerUI.timerLabel.bitmapFont.replacement = LevelManager.languageList[0];
			}
		}
		if(Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2)) {
			Localization.language = "Japanese";
			if(!initialized) {
				((UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel))).bitmapFont.replacement = LevelManager.languageList[1];
				if(isTutorial) {
					((UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel))).text = Localization.Get("TutStart");
				} else {
					((UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel))).text = Localization.Get("Motive" + currMotive) + "\n" + Localization.Get("Directive" + currDirective);
				}
			} else {
				playerUI.timerLabel.bitmapFont.replacement = LevelManager.languageList[1];
			}
		}
		
		// Spawn one of the first 4 keys across the bonus levels
		if(Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5)) {
			// Debug: drops one of the first four unshuffled keys 2 units in front of the player
			// and 1.5 units up.
			GameObject keyObj = Resources.Load("Keys/" + debugKeys2[0]) as GameObject;
			Instantiate (keyObj, playerObj.transform.position+2*playerObj.transform.forward.normalized+Vector3.up*1.5f, Quaternion.Euler(-90,0,0));
		}
		if(Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6)) {
			GameObject keyObj = Resources.Load("Keys/" + debugKeys2[1]) as GameObject;
			Instantiate (keyObj, playerObj.transform.position+2*playerObj.transform.forward.normalized+Vector3.up*1.5f, Quaternion.Euler(-90,0,0));
		}
		if(Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7)) {
			GameObject keyObj = Resources.Load("Keys/" + debugKeys2[2]) as GameObject;
			Instantiate (keyObj, playerObj.transform.position+2*playerObj.transform.forward.normalized+Vector3.up*1.5f, Quaternion.Euler(-90,0,0));
		}
		if(Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8)) {
			GameObject keyObj = Resources.Load("Keys/" + debugKeys2[3]) as GameObject;
			Instantiate (keyObj, playerObj.transform.position+2*playerObj.transform.forward.normalized+Vector3.up*1.5f, Quaternion.Euler(-90,0,0));
		}
		// Force a special event to start
		if(Input.GetKeyDown(KeyCode.U)) {
			// Debug: puts a copy of forceEvent at the head of the queue and starts it, so
			// StopEvent later removes that copy.
			LevelManager.currEvents.Insert(0,ScriptableObject.CreateInstance("SpecialEvent") as SpecialEvent);
			LevelManager.currEvents[0].init(forceEvent.eventName,forceEvent.eventText,forceEvent.eventDur,forceEvent.spawnObj,forceEvent.spawnInRoom,forceEvent.spawnX,forceEvent.spawnY,forceEvent.spawnZ,forceEvent.flashy);
			StartEvent(LevelManager.currEvents[0]);
		} 
		// Unlock "Magoo"
		if(Input.GetKeyDown(KeyCode.N)) {
			GameManager.UnlockCat("Magoo");
		} 
		// Reset tutorial completion progress
		if(Input.GetKeyDown(KeyCode.B)) {
			// Debug: marks the tutorial as not completed and saves at once.
			GameManager.saveData.statInts["TutorialComplete"] = 0;
			GameManager.SaveData();
		}
		// Toggle showing the HUD
		if(Input.GetKeyDown(KeyCode.O)) {
			// Debug: toggles the HUD, timer included, and records the choice in hideHUD, which
			// UnpauseGame honours.
			if(!hideHUD) {
				HideHUD(true, false);
			} else {
				ShowHUD(true);
			}
			hideHUD = !hideHUD;
		}
		// Unlock random cat
		if(Input.GetKeyDown(KeyCode.V)) {
			GameManager.UnlockRandomCat();
		} 
		// Debug: frees the cursor in VIVE mode.
		if(Input.GetKeyDown(KeyCode.Escape) && LevelManager.currVRMode == LevelManager.VRModes.VIVE) {
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}
	
	
	// Main update elements
	if(initialized) {
		// Update hud/game controls while in the main mode and while transitioning
		if(currGameState == GameStates.MAIN || currGameState == GameStates.INTERMISSION) {
			// Un-hide cursor if input is detected while using mouse
			if((Input.GetMouseButtonDown(0)||Input.GetMouseButtonDown(1)) && LevelManager.currGameMode != null) {
				// A mouse click while the last input came from keyboard or mouse re-locks and
				// hides the cursor in flat play.
				if(ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource") {
					if(LevelManager.currVRMode == LevelManager.VRModes.NONE) {
						Cursor.visible = false;
						Cursor.lockState = CursorLockMode.Locked;
					}
				}
			}

			// Gameplay section for MAIN and INTERMISSION: runs the clock, the ticker, the power-up
			// timer and the playtime and idle achievements; the switch further down adds the
			// per-state work.
			if(LevelManager.currGameMode != null) {
				// Update game timer and check if we ran out
				if(LevelManager.currGameMode.mode != 0 && LevelManager.currGameMode.mode != 5 && !done) {
					// Modes 0 and 5 have no clock; the countdown stops once GoalReached sets done,
					// and it never goes below 0.
					gameTimer = Mathf.Max(gameTimer-Time.deltaTime,0);
					
					// Time up: the music drops to 0.8 pitch, any event stops and PreEndGame(0)
					// runs. That sets the state to PREEND, which ends this section, so it is not
					// started again on the next frame.
					if(gameTimer <= 0) {
						gameTimer = 0;
						audioSourceMusic.pitch = 0.8f;
						audioSourceMusic.Play();
						if(inEvent) {
							StopEvent();
						}
						StartCoroutine(PreEndGame(0));
					}

					timerDisplay = Localization.Get("Time") + ": " + GetTimeString(gameTimer);
					playerUI.timerLabel.text = timerDisplay;
					
					// Warn player when time is running out
					if(gameTimer <= 30) {
						// The sound and the 1.2x music pitch fire once per level; the label colour
						// keeps pulsing every frame while 30 seconds or less remain.
						if(!timerAlarmed) {
							audioSourceSFX2.clip = timeWarningSound;
							audioSourceSFX2.Play();
							audioSourceMusic.pitch = 1.2f;
							audioSourceMusic.Play();
							timerAlarmed = true;
						}
						
						// PingPong on Time.time*2 swings 0 to 1 and back once per second, fading
						// between near-white and red.
						playerUI.timerLabel.color = Color.Lerp(new Color(0.96f,0.96f,0.96f,1),new Color(0.93f,0.45f,0.46f,1),Mathf.PingPong(Time.time*2, 1.0f));
					}
				}
				
				// Update ticker display
				for(int i=0;i < tickerTimerList.Count; i++) {
					// Counts every ticker entry down; AddToTicker does not reset this timer for
					// repeat hits.
					if(tickerTimerList[i] > 0)
						tickerTimerList[i] -= Time.deltaTime;
				}
				
				for(int i=0;i < tickerTimerList.Count; i++) {
					// Expired entries are removed from all three lists at the same index, and the
					// grid's first child is destroyed in place of tickerObjList[i].
					if(tickerTimerList[i] <= 0) {
						tickerTimerList.RemoveAt(i);
						tickerList.RemoveAt(i);
						tickerObjList.RemoveAt(i);
						
						// Erm have to do this to avoid a NGUI bug with reorganizing the label list
						if(playerUI.tickerGrid.transform.childCount > 0) {
							NGUITools.Destroy(playerUI.tickerGrid.transform.GetChild(0).gameObject);
						}
						playerUI.tickerGrid.Reposition();
					}
				}
				
				// Set durTimer so we can see the total game time
				durTimer += Time.deltaTime;
				// durTimer (this level) and currCatTime (this run) grow by scaled time, so slow
				// motion adds less and a pause at timeScale 0 adds nothing.
				LevelManager.currCatTime += Time.deltaTime;

				// Power up timer handling
				if(hasPowerUp) {
					// When the power-up runs out, the mods revert, the time scale returns to 1 and
					// the effect object is stopped and destroyed; EndGame repeats this for a
					// power-up still active at the end.
					if(powerUpTimer > 0) {
						powerUpTimer -= Time.deltaTime;

					} else {
						hasPowerUp = false;
						powerUpTimer = 0;
						LevelManager.RevertMods();
						LevelManager.currTimeScale = 1;
						
						if(LevelManager.currPowerUpEffect != null) {
							if(LevelManager.currPowerUpEffect.GetComponent(typeof(PowerUpEffect)) != null) {
								((PowerUpEffect)LevelManager.currPowerUpEffect.GetComponent(typeof(PowerUpEffect))).StopEffect();
							}
							Destroy (LevelManager.currPowerUpEffect);
						}
						
						Time.timeScale = 1;
						
						UpdatePawseStats();
					}
				}

				// Stop flashy events if they're running and the player has that setting on
				if(inEvent && LevelManager.currEvents[0].flashy && PlayerPrefs.GetInt("FlashyEffects",0) == 1) {
					// With the FlashyEffects preference at 1, a flashy event is stopped on the
					// first frame it runs.
					StopEvent();
				}

				// 1800 seconds is 30 minutes
				if(LevelManager.currCatTime >= 1800) {
					// Run this until the achievement has been achieved (this call will return on its own if it's already been unlocked)
					if(GameManager.saveData.statInts["A_PLAYTIME_30"] == 0) {
						GameManager.saveData.statInts["A_PLAYTIME_30"] = 1;
						GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[9]);
						GameManager.UnlockRandomCat();
					}
					// The Steam side is checked every frame while the 30-minute condition holds,
					// so an unlock that could not be made earlier is attempted again.
					if (SteamManager.Initialized && SteamStatsManager.statsValid) {
						if(!SteamStatsManager.AchievementList[9].achievementAchieved) {
							SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[9]);
						}
					}
				}

				// Keyboard/mouse - handle idle timer
				if(LevelManager.currVRMode != LevelManager.VRModes.VIVE) {
					// Any held movement or look input, or any action pressed this frame, resets
					// the idle timer, and 60 idle seconds earn the AFK achievement; VIVE players
					// have no idle tracking.
					if(ControlManager.currActions.MoveHoriz.IsPressed || ControlManager.currActions.MoveVert.IsPressed ||
					   ControlManager.currActions.LookHoriz.IsPressed || ControlManager.currActions.LookVert.IsPressed ||
					   ControlManager.currActions.Jump.WasPressed || ControlManager.currActions.Crouch.WasPressed ||
					   ControlManager.currActions.Meow.WasPressed || ControlManager.currActions.SwatForward.WasPressed ||
					   ControlManager.currActions.SwatLeft.WasPressed || ControlManager.currActions.SwatRight.WasPressed ||
					   ControlManager.currActions.SwatForwardL.WasPressed || ControlManager.currActions.SwatForwardR.WasPressed) {
						AFKTimer = 0;
					} else {
						AFKTimer += Time.deltaTime;
					}

					if(AFKTimer >= 60) {
						if(GameManager.saveData.statInts["A_AFK_60"] == 0) {
							GameManager.saveData.statInts["A_AFK_60"] = 1;
							GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[32]);
						}
						if (SteamManager.Initialized && SteamStatsManager.statsValid) {
							if(!SteamStatsManager.AchievementList[32].achievementAchieved) {
								SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[32]);
							}
						}
					} 
				} 
			}
		}
		
		// Update specific stuff depending on game state
		switch(currGameState) {
		
		// When we are in main mode, update game timer and check conditions
		case GameStates.MAIN:
			
			// If special event is running, update timer
			if(inEvent) {
				// Event countdown; once it passes zero, StopEvent ends the event and schedules the
				// next one.
				if(eventTimer > 0) {
					eventTimer -= Time.deltaTime;
					playerUI.eventTimerLabel.text = eventTimer.ToString("n0");
				} else {
					StopEvent();
				}
			}
			
			// Else, need to start a new one soon
			if(!isTutorial && !dontGenerate && LevelManager.currVRMode != LevelManager.VRModes.VIVE && !inEvent && !done && !LevelManager.currBuilding.bonusLevel) {
				// An empty queue is refilled, so events keep cycling for as long as the level
				// lasts.
				if(LevelManager.currEvents.Count == 0) {
					GenerateEventList();
				}
				if (eventStartTimer > 0) {
					eventStartTimer -= Time.deltaTime;
				} else {
					// Outside litterbox, an event is offered only if the clock can fit it plus 60
					// seconds. Example: eventDur 30 needs gameTimer above 90. Otherwise nothing
					// happens and the check repeats each frame.
					if(LevelManager.isLitterbox || (!LevelManager.isLitterbox && gameTimer > LevelManager.currEvents[0].eventDur+60)) {
						// This only spawns the announcement; StartEvent clears currEventUI when
						// the event actually begins.
						if(currEventUI == null) {
							currEventUI = NGUITools.AddChild(playerUI.menuCamera.gameObject,eventUI);
							
							audioSourceSFX2.clip = eventStartSound;
							audioSourceSFX2.Play();
						}
					}
				}
			}
			
			// Pause on menu button or escape (not in VR)
			if(LevelManager.currVRMode != LevelManager.VRModes.VIVE) {
				// The InControl menu button or Escape pauses; neither does in VIVE mode.
				if(currDevice.MenuWasPressed || Input.GetKeyDown(KeyCode.Escape)) {
					PauseGame();
				}
			}
		
			break;
		
		// Quick update while inbetween levels
		case GameStates.INTERMISSION:
			
			// See above
			if(LevelManager.currVRMode != LevelManager.VRModes.VIVE) {
				if(currDevice.MenuWasPressed || Input.GetKeyDown(KeyCode.Escape)) {
					PauseGame();
				}
			}
			
			break;
			
		// Update menu controls while paused
		case GameStates.PAUSED:
			// Hide/un-hide cursor
			if(!Cursor.visible && LevelManager.currVRMode == LevelManager.VRModes.NONE) {
				// While paused, the cursor follows the last input: shown and free for keyboard or
				// mouse, hidden and locked for a controller.
				if(ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource") {
					Cursor.lockState = CursorLockMode.None;
					Cursor.visible = true;
				}
			} else if(ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource" && Cursor.visible == true && LevelManager.currVRMode == LevelManager.VRModes.NONE) {
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			}

			// Scroll upgrade list
			if(ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource") {
				// The right stick scrolls the upgrade list by a quarter of its deflection per
				// frame; the mouse wheel scrolls by its raw axis value.
				playerUI.upgradeScrollBar.value -= currDevice.RightStickY.Value/4;
			} else {
				playerUI.upgradeScrollBar.value -= Input.GetAxis("Mouse ScrollWheel");
			}
			
			// Unpause when esc is pressed during pawse
			if(LevelManager.currVRMode != LevelManager.VRModes.VIVE) {
				if(currDevice.MenuWasPressed || Input.GetKeyDown(KeyCode.Escape)) {
					UnpauseGame();
				}
			}
			
			break;
		
		// Keep one active UIButton for controller users at the end game screen
		case GameStates.END:
			if(LevelManager.currVRMode == LevelManager.VRModes.NONE) {
				// On the end screen the cursor is hidden and locked only while a controller is in
				// use.
				Cursor.lockState = ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource" ? CursorLockMode.Locked : CursorLockMode.None;
				Cursor.visible = ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource" ? false : true;
			}

			if(ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource") {
				// Stick scrolling here runs at half the pause screen's rate, and wheel scrolling
				// is halved as well.
				playerUI.endGameScrollBar.value -= currDevice.RightStickY.Value/8;
			} else {
				playerUI.endGameScrollBar.value -= Input.GetAxis("Mouse ScrollWheel")/2;
			} 
			
			break;
		}
		
	}
}

// Runs after update, used to update player pos for enemies to see
public virtual void LateUpdate() {
	// LateUpdate runs after every Update, so readers of playerPos get this frame's position; for
	// VIVE the object at child path (0,0) is used instead of the rig root.
	if(playerObj != null)
		playerPos = LevelManager.currVRMode != LevelManager.VRModes.VIVE ? playerObj.transform.position : playerObj.transform.GetChild (0).GetChild (0).position;
}



// Pause game function
public virtual void PauseGame() {
	// Ignored before initialization and while already paused, so lastGameState never becomes
	// PAUSED. Setting timeScale to 0 freezes physics, the deltaTime-based timers here and
	// WaitForSeconds waits.
	if(!initialized || paused) return;

	if(ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource") {
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
	}
	
	paused = true;
	Time.timeScale = 0;
	lastGameState = currGameState;
	currGameState = GameStates.PAUSED;
	// Hides the HUD and the notification panel but leaves the timer visible.
	HideHUD(false, true);
	ShowPause();
}



// Resume game function
public virtual void UnpauseGame() {
	// Restores currTimeScale rather than 1, so a running power-up's time scale survives the pause.
	// It runs whether or not the game is paused, returning to lastGameState either way.
	Time.timeScale = LevelManager.currTimeScale;
	if(LevelManager.currVRMode == LevelManager.VRModes.NONE) {
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}
	paused = false;
	currGameState = lastGameState;
	// A HUD hidden with the debug toggle stays hidden.
	if(!hideHUD)
		ShowHUD(false);
	HidePause();
}



// Count object before sending to GameManager's static method; object names with (Clone) removed to fit in dictionaries
public virtual void CountObj(string objName, string objType, int points, int numVal, int dollarVal, Vector3 objPos,Quaternion objRot) {
	// Entry point for every toppled object. Hits before InitializeGame or after PreEndGame are
	// ignored; in states other than MAIN only the unlock and ticker parts below run, so tallies,
	// stats and the goal check count only during normal play.
	if(gameOver || !initialized)
		return;
	
	int mult = 0;
	// Strips the (Clone) suffix so names match the mode's target names and dictionary keys;
	// Vase(Clone) becomes Vase.
	if(objName.Contains("(Clone)")) {
		objName = objName.Substring(0,objName.IndexOf("(Clone)"));
	}
	// mult 1 marks the mode's high-value object (not in VIVE mode); it also serves as the particle
	// type passed to SpawnFallParticle.
	if(objName == LevelManager.currGameMode.highValObj && LevelManager.currVRMode != LevelManager.VRModes.VIVE) {
		mult = 1;
	}

	if(currGameState == GameStates.MAIN) {
		int missVar;
		
		// Update score tally if a time limit game
		if(LevelManager.currGameMode.mode == 0) {
			// Mode 0 is a plain count toward targetNum; reaching the target exactly changes the
			// label and puts a Next house indicator over the box, without ending the level.
			objectsHit++;
			LevelManager.currGameMode.currNum = LevelManager.currGameMode.currNum + 1;

			
			if(LevelManager.currGameMode.currNum == LevelManager.currGameMode.targetNum) {
				playerUI.scoreLabel.text = "Done! (" + objectsHit.ToString ("n0") + ")";
				tBoxText = "Next house!";
				tBoxInd = CreateIndicator(tBox.transform, tBoxText, false, new Vector3(0,3,0));
			} else
				playerUI.scoreLabel.text = objectsHit.ToString ("n0");
			// Fraction done for the progress bar: 30 of 120 gives 0.25.
			LevelManager.currGameMode.currPercent = (1f*LevelManager.currGameMode.currNum)/(1f*LevelManager.currGameMode.targetNum);
			playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
			
			playerUI.scoreLabelTween.ResetToBeginning();
			playerUI.scoreLabelTween.PlayForward();
			
			SpawnFallParticle(0,objPos,objRot);

			// Check for the 2000 stat
			if(LevelManager.currGameMode.currNum == 2000) {
				// The litterbox 2000 achievement triggers on exactly the 2000th object in mode 0;
				// EndGame also grants it from the run score.
				if(GameManager.saveData.statInts["A_LITTERBOX_2000"] == 0) {
					GameManager.saveData.statInts["A_LITTERBOX_2000"] = 1;
					GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[5]); // A_LITTERBOX_2000;
					GameManager.UnlockRandomCat();
				}
				if (SteamManager.Initialized && SteamStatsManager.statsValid) {
					if(!SteamStatsManager.AchievementList[5].achievementAchieved)
						SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[5]);
				}
			}

		// Update score tally with temp score
		} else if(LevelManager.currGameMode.mode == 1) {
			// Mode 1 adds points to tempScore, and they are multiplied only when the combo ends in
			// UpdateComboTimer; the high-value object is worth valMultiplier times its points.
			objectsHit++;
			switch(mult) {
			case 1:
				tempScore += LevelManager.currGameMode.valMultiplier*points;

				playerUI.valObjTween.ResetToBeginning();
				playerUI.valObjTween.PlayForward();
				
				break;
			case 2:
				tempScore += 0;
				break;
			default:
				tempScore += points;
				break;
			}
			scoreMultiplier += 1;
			
			// The combo label appears from x2 on. Example: with increment 9, the ninth hit of a
			// combo makes 18, and 18/9 gives x2.
			if(Mathf.FloorToInt(scoreMultiplier/multiplierIncrement) >= 2)
				playerUI.comboLabel.text = "COMBO! x" + Mathf.FloorToInt(scoreMultiplier/multiplierIncrement);
			
			// Each hit extends the combo window back to half a second; only the first hit of a
			// combo starts the coroutine.
			comboTimer = 0.5f;
			if(!inCombo)
				StartCoroutine(UpdateComboTimer(objPos));
			
			SpawnFallParticle(mult,objPos,objRot);
			
		} else if(LevelManager.currGameMode.mode == 2 || LevelManager.currGameMode.mode == 6) {
			objectsHit++;
			// In modes 2 and 6 only mission variant 2 adds to the tally: valMultiplier for the
			// high-value object and numVal otherwise, capped at targetNum. Other variants still
			// count objectsHit and refresh the UI.
			missVar = LevelManager.currGameMode.missionVariant;
			switch(missVar) {
			case 2:
				if(objName == LevelManager.currGameMode.highValObj && LevelManager.currVRMode != LevelManager.VRModes.VIVE) {
					LevelManager.currGameMode.currNum = Mathf.Min(LevelManager.currGameMode.targetNum, LevelManager.currGameMode.currNum + LevelManager.currGameMode.valMultiplier);

					playerUI.valObjTween.ResetToBeginning();
					playerUI.valObjTween.PlayForward();
				} else
					LevelManager.currGameMode.currNum = Mathf.Min(LevelManager.currGameMode.targetNum, LevelManager.currGameMode.currNum + numVal);
				break;
			}
				
			// Once the goal is won, the bar stays full.
			LevelManager.currGameMode.currPercent = (LevelManager.currGameMode.gameWon == false) ? (1f*LevelManager.currGameMode.currNum)/(1f*LevelManager.currGameMode.targetNum) : 1;
			playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
			playerUI.scoreLabel.text = LevelManager.currGameMode.currNum + "/" + LevelManager.currGameMode.targetNum;
			
			playerUI.scoreLabelTween.ResetToBeginning();
			playerUI.scoreLabelTween.PlayForward();
			
			SpawnFallParticle(mult,objPos, objRot);
		// Money counter
		} else if(LevelManager.currGameMode.mode == 3) {
			objectsHit++;
			
			// Mode 3 adds valMultiplier for the high-value object and the dollar value for
			// anything else, capped at targetNum.
			if(objName == LevelManager.currGameMode.highValObj) {
				LevelManager.currGameMode.currNum = Mathf.Min(LevelManager.currGameMode.targetNum, LevelManager.currGameMode.currNum + LevelManager.currGameMode.valMultiplier);

				playerUI.valObjTween.ResetToBeginning();
				playerUI.valObjTween.PlayForward();

			} else {
				LevelManager.currGameMode.currNum = Mathf.Min(LevelManager.currGameMode.targetNum, LevelManager.currGameMode.currNum + dollarVal);
			}
			
			LevelManager.currGameMode.currPercent = (LevelManager.currGameMode.gameWon == false) ? (1f*LevelManager.currGameMode.currNum)/(1f*LevelManager.currGameMode.targetNum) : 1;
			playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
			// The score shows as two currency lines, current over target, with # in the localized
			// format replaced by each amount.
			playerUI.scoreLabel.text = Localization.Get("ScoreCurrency").Replace("#",LevelManager.currGameMode.currNum.ToString("n0")) + "\n" + "/" + Localization.Get ("ScoreCurrency").Replace("#",LevelManager.currGameMode.targetNum.ToString ("n0"));
			
			playerUI.scoreLabelTween.ResetToBeginning();
			playerUI.scoreLabelTween.PlayForward();

			SpawnFallParticle(mult,objPos, objRot);
		} else if(LevelManager.currGameMode.mode == 4) {
			objectsHit++;
			// Mode 4: every hit adds valMultiplier to the overall bar, while the shopping list
			// counts only listed names, each capped at its target. currObjDict must already hold
			// every key of targetObjDict, because it is read by index.
			LevelManager.currGameMode.currNum = Mathf.Min(LevelManager.currGameMode.targetNum, LevelManager.currGameMode.currNum + LevelManager.currGameMode.valMultiplier);
			
			if(LevelManager.currGameMode.targetObjDict.ContainsKey(objName)) {
				if(LevelManager.currGameMode.currObjDict[objName] < LevelManager.currGameMode.targetObjDict[objName]) {
					LevelManager.currGameMode.currObjDict[objName] = Mathf.Min(LevelManager.currGameMode.targetObjDict[objName],LevelManager.currGameMode.currObjDict[objName]+1);
					// A finished entry turns its label into a green OK!; otherwise the label shows
					// how many remain.
					if(LevelManager.currGameMode.currObjDict[objName] == LevelManager.currGameMode.targetObjDict[objName]) {
						shopLabelList[objName].text = "OK!";
						shopLabelList[objName].color = new Color(0.259f,0.898f,0.420f,1.0f);
					} else
						shopLabelList[objName].text = "x" + (LevelManager.currGameMode.targetObjDict[objName]-LevelManager.currGameMode.currObjDict[objName]).ToString("n0");
				}
			}
			
			LevelManager.currGameMode.currPercent = (LevelManager.currGameMode.gameWon == false) ? (LevelManager.currGameMode.currNum * 1f)/(LevelManager.currGameMode.targetNum * 1f) : 1;
			playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
			
			playerUI.scoreLabelTween.ResetToBeginning();
			playerUI.scoreLabelTween.PlayForward();
			
			SpawnFallParticle(0,objPos, objRot);
		// Tutorial
		} else if(LevelManager.currGameMode.mode == 5) {
			objectsHit++;
			// Mode 5 adds numVal and lowers the remaining count for this name; the name has to be
			// a key of targetObjDict, which InitializeGame built from the tutorial's objects.
			LevelManager.currGameMode.currNum = LevelManager.currGameMode.currNum + numVal;
			
			LevelManager.currGameMode.currPercent = (LevelManager.currGameMode.gameWon == false) ? (1f*LevelManager.currGameMode.currNum)/(1f*LevelManager.currGameMode.targetNum) : 1;
			playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
			playerUI.scoreLabel.text = LevelManager.currGameMode.currNum + "/" + LevelManager.currGameMode.targetNum;
			
			playerUI.scoreLabelTween.ResetToBeginning();
			playerUI.scoreLabelTween.PlayForward();

			LevelManager.currGameMode.targetObjDict[objName] = LevelManager.currGameMode.targetObjDict[objName]-1;

			// Finds the tutorial grid entry named after the object (SetScoreUI named them by key)
			// and shows what remains, or a green OK! with a greyed sprite once it reaches zero.
			foreach(Transform tGrid in playerUI.tutGrid.transform) {
				if(tGrid.gameObject.name == objName) {
					if(LevelManager.currGameMode.targetObjDict[objName] > 0) {
						((PhysObjSprite)tGrid.gameObject.GetComponent(typeof(PhysObjSprite))).SetMulti(LevelManager.currGameMode.targetObjDict[objName]);
					} else {
						((UILabel)tGrid.GetChild(1).GetComponent(typeof(UILabel))).text = "OK!";
						((UILabel)tGrid.GetChild(1).GetComponent(typeof(UILabel))).color = new Color(0.259f,0.898f,0.420f,1.0f);
						((UILabel)tGrid.GetChild(1).GetComponent(typeof(UILabel))).fontSize = 20;
						((UISprite)tGrid.gameObject.GetComponent(typeof(UISprite))).color = new Color(0.344f,0.344f,0.352f,1.0f);
					}
				}
			}

			SpawnFallParticle(mult,objPos, objRot);
		}
		
		// Check time attack achievements
		GameManager.saveData.statInts["TotalObjectsHit"] = GameManager.saveData.statInts["TotalObjectsHit"] + 1;

		// 1000 objects
		if(GameManager.saveData.statInts["TotalObjectsHit"] >= 1000 && GameManager.saveData.statInts["A_TOPPLE_1000"] == 0) {
			// Each tier's saved flag makes its notice and cat unlock happen only once; of these
			// three tiers, only 20000 also unlocks on Steam here.
			GameManager.saveData.statInts["A_TOPPLE_1000"] = 1;
			GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[1]); // A_TOPPLE_1000;
			GameManager.UnlockRandomCat();
		}

		// 5000 objects
		if(GameManager.saveData.statInts["TotalObjectsHit"] >= 5000 && GameManager.saveData.statInts["A_TOPPLE_5000"] == 0) {
			GameManager.saveData.statInts["A_TOPPLE_5000"] = 1;
			GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[2]); // A_TOPPLE_5000;
			GameManager.UnlockRandomCat();
		}

		// 20000 objects
		if(GameManager.saveData.statInts["TotalObjectsHit"] >= 20000) {
			if(GameManager.saveData.statInts["A_TOPPLE_20000"] == 0) {
				GameManager.saveData.statInts["A_TOPPLE_20000"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[3]); // A_TOPPLE_20000;
			}
			if (SteamManager.Initialized && SteamStatsManager.statsValid) {
				if(!SteamStatsManager.AchievementList[3].achievementAchieved)
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[3]);
			}
		}
		
		if (SteamManager.Initialized && SteamStatsManager.statsValid) {
			// Indicate progress on some tiered achievements
			if(!SteamStatsManager.AchievementList[1].achievementAchieved) {
				// Steam progress pop-ups are shown at exact counts only: 500 of 1000, 2500 of
				// 5000, and 10000 and 15000 of 20000.
				if(GameManager.saveData.statInts["TotalObjectsHit"] == 500)
					SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[1].achievementID.ToString(),(uint)GameManager.saveData.statInts["TotalObjectsHit"],1000); // A_TOPPLE_1000
			}
			
			if(!SteamStatsManager.AchievementList[2].achievementAchieved) {
				if(GameManager.saveData.statInts["TotalObjectsHit"] == 2500)
					SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[2].achievementID.ToString(),(uint)GameManager.saveData.statInts["TotalObjectsHit"],5000); // A_TOPPLE_5000
			}
			
			if(!SteamStatsManager.AchievementList[3].achievementAchieved) {
				if(GameManager.saveData.statInts["TotalObjectsHit"] == 10000 || GameManager.saveData.statInts["TotalObjectsHit"] == 15000)
					SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[3].achievementID.ToString(),(uint)GameManager.saveData.statInts["TotalObjectsHit"],20000); // A_TOPPLE_20000
			}
		}
		
		// Check for second target
		if(LevelManager.currVRMode != LevelManager.VRModes.VIVE && objName == LevelManager.currGameMode.secTarget && LevelManager.currGameMode.currSecNum < LevelManager.currGameMode.secTargetNum) {
			// The secondary target counts up to secTargetNum outside VIVE mode; the hit that
			// completes it plays a sound and drops a treasure box 2 units above the object.
			LevelManager.currGameMode.currSecNum = LevelManager.currGameMode.currSecNum + 1;

			playerUI.secObjTween.ResetToBeginning();
			playerUI.secObjTween.PlayForward();
			if(LevelManager.currGameMode.currSecNum == LevelManager.currGameMode.secTargetNum) {
				playerUI.secObjLabel.text = "Done!";
				playerUI.secObjLabel.color = new Color(0.259f,0.898f,0.420f,1.0f);
				audioSourceSFX.PlayOneShot(levelUpSound);

				Instantiate(treasureBox,objPos+new Vector3(0,2,0),Quaternion.Euler(-90,0,0));
			}
			else playerUI.secObjLabel.text = "x" + (LevelManager.currGameMode.secTargetNum-LevelManager.currGameMode.currSecNum).ToString("n0");
		}
		
		// Counted only in MAIN; EndGame reads both dictionaries for the summary.
		if(!objHitDict.ContainsKey(objName))
			objHitDict.Add(objName,1);
		else
			objHitDict[objName] += 1;
		
		if(!objTypeDict.ContainsKey(objType))
			objTypeDict.Add(objType,1);
		else
			objTypeDict[objType] += 1;
	}
	
	// Handle pref unlock depending on game mode
	bool isNewPObj = GameManager.UnlockPhysObject(objName,objType);
	
	// Objects seen for the first time are recorded for the run and for this building; EndGame uses
	// the building list for the new-sticker overlay and then clears it.
	if(isNewPObj) {
		if(!LevelManager.newPhysObjs.Contains(objName))
			LevelManager.newPhysObjs.Add(objName);
		// Add for building
		if(!LevelManager.newPhysObjsBuilding.Contains(objName))
			LevelManager.newPhysObjsBuilding.Add(objName);
	}
	
	// Score tally
	int pts = points;
	int numV = numVal;
	int dolV = dollarVal;
	// The ticker gets the high-value object's worth: valMultiplier times points, with
	// valMultiplier also used as its count and dollar value.
	if(objName == LevelManager.currGameMode.highValObj) {
		pts = LevelManager.currGameMode.valMultiplier*points;
		numV = LevelManager.currGameMode.valMultiplier;
		dolV = LevelManager.currGameMode.valMultiplier;
	} else pts = points;
	AddToTicker(objName,pts,numV,dolV,isNewPObj);
	
	
	
	// Check goal
	if(currGameState == GameStates.MAIN && CheckGoal() && LevelManager.currGameMode.gameWon == false) {
		// gameWon makes the goal fire only once. In mode 1 the score changes only when a combo
		// ends, so UpdateComboTimer repeats this check.
		LevelManager.currGameMode.gameWon = true;
		audioSourceSFX.PlayOneShot(winSound);
		if(!isTutorial && LevelManager.currVRMode != LevelManager.VRModes.VIVE)
			Instantiate(upgradeBox,objPos+new Vector3(0,2,0),Quaternion.Euler(-90,0,0));
		GoalReached();
	}
}


// Change particle effect color and emit at impact point
public virtual void SpawnFallParticle(int partType, Vector3 pos, Quaternion rot) {
	// Activates the first inactive pooled particle at the hit point with the given type; when all
	// are busy, nothing is shown. A particle returns to the pool only by becoming inactive again.
	for(int i=0; i<particlePool.Count; i++) {
		if(!particlePool[i].activeInHierarchy) {
			((ParticleManager)particlePool[i].GetComponent(typeof(ParticleManager))).particleType = partType;
			particlePool[i].transform.position = pos;
			particlePool[i].transform.rotation = rot;
			particlePool[i].SetActive(true);
			
			break;
		}
	}
}

/// <summary>
/// Plays a clip from the first idle pooled audio object at pos and returns its source, or null when
/// all pooled objects are active; an object counts as idle only once it is inactive again.
/// </summary>
public virtual AudioSource RequestAudioObject(Vector3 pos, AudioClip sound) {
	AudioSource scr = null;
	for(int i=0; i<audioPool.Count; i++) {
		if(!audioPool[i].activeInHierarchy) {
			scr  = audioPool[i].GetComponent(typeof(AudioSource)) as AudioSource;
			audioPool[i].transform.position = pos;
			scr.clip = sound;
			audioPool[i].SetActive(true);
			scr.Play();
			
			break;
		}
	}
	return scr;
}


/// <summary>
/// Runs once per combo: waits while hits keep refreshing comboTimer, then banks tempScore times the
/// floored multiplier into currScore, resets the multiplier and checks the goal. Example: 10 hits
/// of 10 points give tempScore 100 and multiplier 19; 19/9 floors to 2, so 200 is added.
/// </summary>
public virtual IEnumerator UpdateComboTimer(Vector3 objPos) {
	
	inCombo = true;
	
	while(comboTimer > 0) {
		
		comboTimer -= Time.deltaTime;
		
		yield return null;
	}
	
	comboTimer = 0;
	inCombo = false;
	
	// The combo label clears 1.5 scaled seconds later.
	StartCoroutine(ClearComboLabel(1.5f));
	
	// Update score tally with temp score
	if(tempScore > 0) {
		LevelManager.currGameMode.currScore = LevelManager.currGameMode.currScore + Mathf.FloorToInt(scoreMultiplier/multiplierIncrement)*tempScore;
		tempScore = 0;
		scoreMultiplier = multiplierIncrement;

		LevelManager.currGameMode.currPercent = (LevelManager.currGameMode.gameWon == false) ? (1f*LevelManager.currGameMode.currScore)/(1f*LevelManager.currGameMode.targetScore) : 1;
		playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
		playerUI.scoreLabel.text = LevelManager.currGameMode.currScore.ToString("n0") + "/" + LevelManager.currGameMode.targetScore.ToString("n0");

		playerUI.scoreLabelTween.ResetToBeginning();
		playerUI.scoreLabelTween.PlayForward();
	}

	if(CheckGoal() && LevelManager.currGameMode.gameWon == false) {
		LevelManager.currGameMode.gameWon = true;
		audioSourceSFX.PlayOneShot(winSound);
		if(!isTutorial)
			Instantiate(upgradeBox,objPos+new Vector3(0,2,0),Quaternion.Euler(-90,0,0));
		GoalReached();
	}
}



/// <summary>
/// Shows one ticker entry per object name: a new name adds a sprite with a 2-second lifetime and
/// its value, and a repeat within that time calls HitAnother on the existing sprite instead.
/// </summary>
public virtual void AddToTicker(string objName, int points, int numVal, int dolVal, bool isNew) {
	// Set the appropriate sprite and check popup processing
	if(!objName.Contains("(Clone)"))
		tickerSprite.spriteName = objName;
	else
		tickerSprite.spriteName = objName.Substring(0,objName.IndexOf("(Clone)"));
	
	// If making new notification item
	if(tickerList.Count == 0 || (tickerList.Count > 0 && !tickerList.Contains(objName))) {
		tickerList.Add(objName);
		tickerTimerList.Add(2);
		tickerObjList.Add(NGUITools.AddChild(playerUI.tickerGrid.gameObject, tickerSprite.gameObject));
		playerUI.tickerGrid.Reposition();
		
		PhysObjSprite objSprite = (PhysObjSprite)tickerObjList[tickerObjList.Count-1].GetComponent(typeof(PhysObjSprite));
		objSprite.isNew = isNew;

		// The value shown is the points in mode 1 during MAIN, dollars in mode 3, and otherwise
		// the count, with -1 passed for a count of 0 or 1.
		if(LevelManager.currGameMode.mode == 1 && currGameState == GameStates.MAIN)
			objSprite.SetPoints(points);
		else if(LevelManager.currGameMode.mode == 3)
			objSprite.SetPoints(dolVal);
		else
			objSprite.SetPoints(numVal <= 1 ? -1 : numVal);

		objSprite.UpdateLabels();
		
	// Else, it's already on the list, so increment the count and reset timer
	} else if(tickerList.Count > 0 && tickerList.Contains(objName)) {
		int index = tickerList.IndexOf(objName);
		((PhysObjSprite)tickerObjList[index].GetComponent(typeof(PhysObjSprite))).HitAnother();
	}
}



// Spawn a collectible
public virtual GameObject SpawnCollectible(Vector3 spawnPos, GameObject collObj, int collType, bool disInd) {
	// First check if there are collectibles left in the queue
	GameObject coll = null;

	// Without a given prefab, the next upgrade (type 0) or power-up (type 1) is taken from the
	// front of its LevelManager pool. Any other type with no prefab returns null.
	if(collObj == null) {
		switch(collType) {
		// Objective point/upgrade
		case(0):
			if(LevelManager.upgradePoolCommon.Count > 0) {
				collObj = LevelManager.upgradePoolCommon[0];
				LevelManager.upgradePoolCommon.RemoveAt(0);
			}
			break;
			
		// Power up
		case(1):
			if(LevelManager.powerUpPool.Count > 0) {
				collObj = LevelManager.powerUpPool[0];
				LevelManager.powerUpPool.RemoveAt(0);
			}
			break;
		}
	}
	
	// An empty pool is refilled by the generator and the call is repeated; the recursion ends once
	// the pool yields a prefab.
	if(collObj == null) {
		switch(collType) {
		case(0):
			bGen.GenerateUpgradePool();
			coll = SpawnCollectible(spawnPos,collObj,0,disInd);
			
			coll.transform.parent = collParent.transform;
			
			return coll;
		case(1):
			bGen.GeneratePowerUpPool();
			coll = SpawnCollectible(spawnPos,collObj,1,disInd);
			
			coll.transform.parent = collParent.transform;
			
			return coll;
		}
	} else {
		
		// Instantiate the collectible at point
		coll = Instantiate(collObj, spawnPos+0.5f*Vector3.up, Quaternion.Euler(90,0,0));
		
		// Create text indicator
		if(coll != null) {
			// If flag set, add a disappearing indicator
			if(disInd) {
				// With disInd set, a localized indicator (the NewUpgrade or PowerUp key) floats
				// 0.75 above the collectible, which itself spawns 0.5 above spawnPos.
				coll.transform.parent = collParent.transform;
				
				switch(collType) {
				case 0:
					CreateIndicator(coll.transform,"NewUpgrade",true,new Vector3(0,0.75f,0));
					break;
				case 1:
						CreateIndicator(coll.transform,"PowerUp",true,new Vector3(0,0.75f,0));
					break;
				}
			}
		}
		
		
		// Every spawned collectible ends up under the Collectibles parent, whichever path it took.
		coll.transform.parent = collParent.transform;
		
		return coll;
	}
	
	return null;
}



// Spawn a text indicator
public virtual GameObject CreateIndicator(Transform target, string text, bool localize, Vector3 offset) {
	// Clones the indicator template onto the HUD panel and points it at target. With localize set,
	// text is used as a localization key; otherwise it is shown as given. The indicator also gets
	// the player and UI cameras it needs to place itself.
	GameObject indicator = NGUITools.AddChild(playerUI.HUDPanel, upgradeIndicator.gameObject);
	if(localize)
		((UILocalize)indicator.GetComponent(typeof(UILocalize))).key = text;
	else 
		((UILabel)indicator.GetComponent(typeof(UILabel))).text = text;
	
	((UIIndicator)indicator.GetComponent(typeof(UIIndicator))).offset = offset;
	((UIIndicator)indicator.GetComponent(typeof(UIIndicator))).target = target;
	((UIIndicator)indicator.GetComponent(typeof(UIIndicator))).playerCamera = GameObject.Find("Main Camera").GetComponent(typeof(Camera)) as Camera;
	((UIIndicator)indicator.GetComponent(typeof(UIIndicator))).playerUICamera = (Camera)playerUI.menuCamera.GetComponent(typeof(Camera));
	
	return indicator;
}



/// <summary>
/// Both helpers wait in scaled time, so a pause at timeScale 0 holds them back.
/// </summary>
public virtual IEnumerator HideGameObject(GameObject go, float t) {
	yield return new WaitForSeconds(t);
	go.SetActive(false);
}
public virtual IEnumerator ShowGameObject(GameObject go, float t) {
	yield return new WaitForSeconds(t);
	go.SetActive(true);
}



/// <summary>
/// Counts scaled time down, so the label does not clear while the game is paused.
/// </summary>
public virtual IEnumerator ClearComboLabel(float sec) {
	while(sec > 0) {
		sec -= Time.deltaTime;
		yield return null;
	}
	
	playerUI.comboLabel.text = string.Empty;
}



// Start special event
public virtual void StartEvent(SpecialEvent @event) {
	// Starts the given event and shows its panel with the localized event name. StopEvent later
	// stops and removes currEvents[0], so the event passed here should be that entry.
	@event.StartEvent();
	inEvent = true;
	currEventUI = null;
	eventTimer = @event.eventDur;
	playerUI.eventPanel.SetActive(true);
	currentEvent = @event;
	playerUI.eventLabel.text = Localization.Get("EventTitle") + " " + Localization.Get(@event.eventName);
	playerUI.eventTimerLabel.text = eventTimer.ToString("n0");
}



// Stop special event
public virtual void StopEvent() {
	// Stops and dequeues the head of the event queue and schedules the next offer 120 to 179
	// seconds later. Every caller here checks inEvent first or runs inside an event, so the queue
	// has an entry.
	eventTimer = 0;
	playerUI.eventPanel.SetActive(false);
	inEvent = false;
	LevelManager.currEvents[0].StopEvent();
	LevelManager.currEvents.RemoveAt (0);
	
	// Wait for next event start
	eventStartTimer = UnityEngine.Random.Range(120,180);
}

/// <summary>
/// Re-localizes the running event's title, for example after a language change.
/// </summary>
public virtual void UpdateEventLabel() {
	if(inEvent)
		playerUI.eventLabel.text = Localization.Get("EventTitle") + " " + Localization.Get(currentEvent.eventName);
}



// Initializes the UI elements for the next game mode
public virtual void StartGameMode(GameMode gm) {
	// Resets the level clock, shows the score panel and, for every mode but 0, a pre-game card for
	// 5 seconds; it then adds this level's best possible contribution to currMaxScore and builds
	// the mode's score UI.
	currGameState = GameStates.MAIN;
	durTimer = 0;
	playerUI.scorePanel.SetActive(true);
	playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
	 
	if(gm.mode != 0) {
		playerUI.preGame.SetActive(true);
		StartCoroutine(HideGameObject(playerUI.preGame,5));
		
		if(isTutorial) {
			playerUI.tutInputBG.SetActive(false);
			StartCoroutine(ShowGameObject(playerUI.tutInputBG,5));
		}
	}
	
	switch(gm.mode) {
	// Timer
	case(2):
		// Modes 2 and 6 add targetNum plus startTimer minus 15. Example: targetNum 50 with
		// startTimer 120 adds 155.
		LevelManager.currMaxScore = (int)(LevelManager.currMaxScore + gm.targetNum + (LevelManager.startTimer - 15));
		break;
	
	// Money
	case(3):
		// Mode 3 scales money by integer division, as EndGame scores it: targetNum 25000 gives 25,
		// plus startTimer minus 15.
		LevelManager.currMaxScore = (int)(LevelManager.currMaxScore + gm.targetNum/1000 + (LevelManager.startTimer - 15));
		break;
	
	// Litterbox
	case(4):
		// Mode 4 doubles targetNum, matching EndGame's x2 scoring.
		LevelManager.currMaxScore = (int)(LevelManager.currMaxScore + gm.targetNum*2 + (LevelManager.startTimer - 15));
		break;
	
	// Anti-Monotony
	case(6):
		LevelManager.currMaxScore = (int)(LevelManager.currMaxScore + gm.targetNum + (LevelManager.startTimer - 15));
		break;
	}
	
	SetScoreUI(gm,true);
}

/// <summary>
/// Fills the pre-game card and the score label for the mode; firstTime matters only for mode 5,
/// whose tutorial grid is built once.
/// </summary>
public virtual void SetScoreUI(GameMode gm, bool firstTime) {
	switch(gm.mode) {
	// Score
	case(0):
		playerUI.scoreLabel.text = objectsHit.ToString();
		playerUI.shopTitle.SetActive(false);
		break;
	// Points
	case(1):
		playerUI.preGameLabel.text = "Get " + gm.targetScore.ToString ("n0") + " points";
		playerUI.preGameLabel.alignment = NGUIText.Alignment.Center;
		
		playerUI.scoreLabel.text = LevelManager.currGameMode.currScore.ToString("n0") + "/" + LevelManager.currGameMode.targetScore.ToString("n0");
		playerUI.shopTitle.SetActive(false);
		break;
	// Timed variants
	case(2):
	case(6):
		switch(gm.missionVariant) {
		// Normal
		case(1):
			break;
		// High Value
		case(2):
			playerUI.preGameLabel.text = Localization.Get ("ObjGet").Replace("#",gm.targetNum.ToString ("n0"));
			// Singular wording for a target of 1, applied only when the localized text contains
			// the word objects.
			if(gm.targetNum == 1)
				playerUI.preGameLabel.text = playerUI.preGameLabel.text.Replace("objects","object");
			playerUI.preGameLabel.alignment = NGUIText.Alignment.Center;
			break;
		}
		playerUI.scoreLabel.text = LevelManager.currGameMode.currNum + "/" + gm.targetNum;
		playerUI.shopTitle.SetActive(false);
		break;
	// Money
	case(3):
		playerUI.preGameLabel.text = Localization.Get ("ObjGetMoney").Replace("#",gm.targetNum.ToString ("n0"));
		playerUI.preGameLabel.alignment = NGUIText.Alignment.Center;
		playerUI.scoreLabel.text = Localization.Get("ScoreCurrency").Replace("#",LevelManager.currGameMode.currNum.ToString ("n0")) + "\n" + "/" + Localization.Get ("ScoreCurrency").Replace("#",gm.targetNum.ToString ("n0"));
		playerUI.shopTitle.SetActive(false);
		break;
	// Litterbox shopping
	case(4):
		playerUI.scoreLabel.gameObject.SetActive(false);
		playerUI.shopTitle.SetActive(true);
		playerUI.progressBar.gameObject.SetActive(false);
		
		// Mode 4 builds two items per target: an icon on the pre-game grid and a shop-list row
		// whose label CountObj updates. Keys must stay unique after (Clone) is stripped, since
		// shopLabelList.Add throws on a repeat, and the stripped name must also be a key of
		// targetObjDict.
		List<string> ks = LevelManager.currGameMode.targetObjDict.Keys.ToList(); 
		
		for(int i=0;i<LevelManager.currGameMode.targetObjDict.Keys.Count;i++) {
			
			string objName = null;
			if(!ks[i].Contains("(Clone)"))
				objName = ks[i];
			else
				objName = ks[i].Substring(0,ks[i].IndexOf("(Clone)"));
			
			tickerSprite.spriteName = objName;
			tickerSprite.depth = 14;
			GameObject tickerObj = NGUITools.AddChild(playerUI.preGameGrid.gameObject, tickerSprite.gameObject);
			
			PhysObjSprite objSprite = (PhysObjSprite)tickerObj.GetComponent(typeof(PhysObjSprite));
			
			objSprite.SetPoints(-1);
			objSprite.SetMulti(-1);
			objSprite.UpdateLabels();
			
			GameObject shopItem = NGUITools.AddChild(playerUI.shopListGrid.gameObject, playerUI.shopListItem.gameObject);
			((UISprite)shopItem.transform.GetChild(0).GetComponent(typeof(UISprite))).spriteName = objName;
			UILabel sl = ((UILabel)shopItem.transform.GetChild(1).GetComponent(typeof(UILabel)));
			sl.text = "x" + LevelManager.currGameMode.targetObjDict[objName];
			
			shopLabelList.Add(objName,sl);
			
			playerUI.preGameGrid.Reposition();
		}
		
		playerUI.preGameLabel.text = Localization.Get ("ObjGetList");
		playerUI.preGameLabel.alignment = NGUIText.Alignment.Left;
		playerUI.preGameLabel.fontSize = 40;
		
		break;
	case(5):
		playerUI.preGameLabel.text = Localization.Get ("TutObjective");
		playerUI.preGameLabel.alignment = NGUIText.Alignment.Center;
		playerUI.scoreLabel.text = LevelManager.currGameMode.currNum + "/" + gm.targetNum;

		if(firstTime) {
			GameObject tutObj = null;
			foreach(string s in LevelManager.currGameMode.targetObjDict.Keys) {
				tickerSprite.spriteName = s;
				tickerSprite.depth = 14;
				// Each tutorial icon is named after its key so CountObj can find it by name;
				// SetMulti shows how many are left.
				tutObj = NGUITools.AddChild(playerUI.tutGrid.gameObject, tickerSprite.gameObject);
				tutObj.name = s;
				PhysObjSprite objSprite = (PhysObjSprite)tutObj.GetComponent(typeof(PhysObjSprite));
				
				objSprite.SetPoints(-1);
				objSprite.SetMulti(LevelManager.currGameMode.targetObjDict[s]);
				objSprite.UpdateLabels();
			}
			
			playerUI.tutGrid.Reposition();
			
			playerUI.shopTitle.SetActive(false);
		}
		
		break;
	}
	
}



///Checks if the goal has been reached for a given game mode
public virtual bool CheckGoal() {
	// Mode 1 compares the banked score; modes 2, 3, 5 and 6 compare currNum; mode 4 sums the
	// per-object tallies; mode 0 and any other value never report the goal here. Example for mode
	// 4: targets {Cup: 2, Vase: 1} give targetNum 3, reached once the tallies are 2 and 1.
	bool done = false;
	switch(LevelManager.currGameMode.mode) {
	// Time Attack
	case(1):
		done = LevelManager.currGameMode.currScore >= LevelManager.currGameMode.targetScore;
		break;
		
	// Timed
	case(2):
	case(6):
	case(3):
	case(5):
		done = (LevelManager.currGameMode.currNum >= LevelManager.currGameMode.targetNum);
		break;
		
	// Litterbox (shopping list)
	case(4):
		int checkNum = 0;
		foreach(string s in LevelManager.currGameMode.currObjDict.Keys) {
			checkNum += LevelManager.currGameMode.currObjDict[s];
		}
		// Counts as done when the per-object tallies sum to targetNum, the sum of the list's targets.
		done = checkNum == LevelManager.currGameMode.targetNum;
		break;
		
	default:
		done = false;
		break;
	}
	
	return done;
}



// Begin wrap-up after goal is reached
public virtual void GoalReached() {
	// Set transition box indicator
	if(tBoxText == string.Empty)
		tBoxText =  !isTutorial ? Localization.Get("BoxIndicator") : Localization.Get("TutBoxInd");
	// Marks the level done: the box gets its meshes (bonus ones if set) and is unlocked, any event
	// stops, done halts the clock, the remaining time becomes a bonus and the state moves to
	// INTERMISSION. Only VIVE mode goes straight on to PreEndGame from here.
	if(LevelManager.currVRMode != LevelManager.VRModes.VIVE)
		tBoxInd = CreateIndicator(tBox.transform, tBoxText, false, new Vector3(0,3,0));
	((MeshFilter)tBox.GetComponent(typeof(MeshFilter))).mesh = tBoxMesh;
	((MeshFilter)tBox.transform.Find("ObjOutline").gameObject.GetComponent(typeof(MeshFilter))).mesh = tBoxOutline;
	((TransitionBox)tBox.transform.Find("BoxTrigger").gameObject.GetComponent(typeof(TransitionBox))).UnlockBox(tBoxOpenMesh,tBoxOpenOutline);
	
	if(inEvent)
		StopEvent();
	done = true;
	
	audioSourceMusic.pitch = 1;
	playerUI.timerLabel.text = Localization.Get("Complete");
	playerUI.timerLabel.color = new Color(0.96f,0.96f,0.96f,1);
	StartCoroutine(ShowRoomComplete());
	
	// Afford time bonus
	if(!isTutorial) {
		// The bonus equals the remaining seconds, rounded: 42.6 seconds left gives 43 points.
		AddTimeBonus(gameTimer);
		playerUI.secObjBG.gameObject.SetActive(false); 
	}

	currGameState = GameStates.INTERMISSION;
	
	// Clear out preGameGrid child labels
	while(playerUI.preGameGrid.transform.childCount > 0) {
		// NGUITools.Destroy detaches the child before destroying it, so childCount drops each pass
		// and the loop ends.
		NGUITools.Destroy (playerUI.preGameGrid.transform.GetChild(0).gameObject);
	}
	
	// Hide the tutorial UI
	if(isTutorial) {
		playerUI.scorePanel.SetActive(false);
		playerUI.tutGrid.transform.parent.gameObject.SetActive(false);
	}
	
	// Check for 90 objective speedcat
	if(!isTutorial && durTimer <= 90) {
		// durTimer was reset in StartGameMode, so this is the time spent on this level in scaled
		// seconds.
		if(GameManager.saveData.statInts["A_OBJECTIVE_COMPLETE_90"] == 0) {
			GameManager.saveData.statInts["A_OBJECTIVE_COMPLETE_90"] = 1;
			GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[23]); // A_OBJECTIVE_COMPLETE_90;
		}
		
		if (SteamManager.Initialized && SteamStatsManager.statsValid) {
			if(!SteamStatsManager.AchievementList[23].achievementAchieved) {
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[23]);
			}
		}
	}
	
	// Check for "No paws swatted" - don't count for VIVE
	if(LevelManager.currVRMode != LevelManager.VRModes.VIVE) {
		// pawsSwatted on the non-VR paw object decides the no-swat achievement; its child path has
		// to match the player prefab.
		if(!((SwatPaw)playerObj.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent(typeof(SwatPaw))).pawsSwatted) {
			if(GameManager.saveData.statInts["A_NO_PAWS"] == 0) {
				GameManager.saveData.statInts["A_NO_PAWS"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[26]); // A_NO_PAWS;
				GameManager.UnlockRandomCat();
			}
			
			if (SteamManager.Initialized && SteamStatsManager.statsValid) {
				if(!SteamStatsManager.AchievementList[26].achievementAchieved) {
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[26]);
				}
			}
		}
	}
	
	// Start the end game right away in VR
	if(LevelManager.currVRMode == LevelManager.VRModes.VIVE) StartCoroutine(PreEndGame(1));
}

// Start the endgame preview by moving the camera and playing an animation
public virtual IEnumerator PreEndGame(int type) {
	// Starts the end of a level: type 0 means time ran out and 1 that the level was completed. It
	// adds the level's score to the run total currScore, stops events, hides the HUD and shows a
	// pre-end banner, then reaches EndGame after a short sequence, or at once in VIVE mode.
	gameOver = true;
	endGameResult = type == 0 ? false : true;
	// A held object is dropped first, if the player has the grab script.
	MeowthButton meowthScr = (MeowthButton)playerObj.transform.GetChild (0).GetChild (0).gameObject.GetComponent(typeof(MeowthButton));
	if(meowthScr != null && meowthScr.holdingObj)
		meowthScr.DropObject();
	
	switch(LevelManager.currGameMode.mode) {
	// Time Attack
	case(0):
		// Run total per mode: the tally plus the time bonus, money divided by 1000 with integer
		// division, and mode 4 doubled; mode 1 adds nothing here. Example: mode 3 with 25400
		// collected and a 43 bonus adds 25 + 43 = 68.
		LevelManager.currScore = LevelManager.currScore + LevelManager.currGameMode.currNum + bonusScore;
		break;
	
	// Timed
	case(2):
		LevelManager.currScore = LevelManager.currScore +  LevelManager.currGameMode.currNum + bonusScore;
		break;
		
	// Money
	case(3):
		LevelManager.currScore = LevelManager.currScore + LevelManager.currGameMode.currNum/1000 + bonusScore;
		break;
		
	// Litterbox Shopping
	case(4):
		LevelManager.currScore = LevelManager.currScore + LevelManager.currGameMode.currNum*2 + bonusScore;
		break;
		
	// Tutorial
	case(5):
		// Mode 5 records tutorial completion and its achievement instead of a score.
		GameManager.saveData.statInts["TutorialComplete"] = 1;

		if(GameManager.saveData.statInts["A_TUTORIAL_COMPLETE"] == 0) {
			GameManager.saveData.statInts["A_TUTORIAL_COMPLETE"] = 1;
			GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[0]); // A_TUTORIAL_COMPLETE;
		}
		if(SteamManager.Initialized && SteamStatsManager.statsValid) {
			if(!SteamStatsManager.AchievementList[0].achievementAchieved) {
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[0]);
			}
		}
		break;
		
	// Anti-Monotony
	case(6):
		LevelManager.currScore = LevelManager.currScore + LevelManager.currGameMode.currNum + bonusScore;
		break;
	}

	if(inEvent)
		StopEvent();
	
	// Hide HUD elements
	HideHUD(false, false);
	playerUI.timerObj.SetActive(false);
	currGameState = GameStates.PREEND;
	// Determine message
	switch(type) {
	case 0:
		playerUI.preEndGameLabel.text = Localization.Get("TimeUp");
		break;
	case 1:
		playerUI.preEndGameLabel.text = Localization.Get("Complete");
		break;
	}
	playerUI.preEndGame.SetActive(true);

	if(LevelManager.currVRMode == LevelManager.VRModes.VIVE) {
		currGameState = GameStates.END;
		EndGame(type);
	} else {
		// Completed level outside VR: the player body is frozen and its controls disabled, the paw
		// model removed, and the player moved over the box with a sleeping cat in it, while the
		// camera eases upward before EndGame.
		if(type == 1) {
			playerRB.isKinematic = true;
			playerRB.useGravity = false;
			// Stop player control and place camera facing towards the transition box, also stop audio
			if(PlayerPrefs.GetInt("VRMode",0) == 0) {
				((SimpleSmoothMouseLook)playerObj.transform.GetChild (0).GetChild (0).gameObject.GetComponent(typeof(SimpleSmoothMouseLook))).enabled = false;
				((RigidbodyFPS)playerObj.GetComponent(typeof(RigidbodyFPS))).enabled = false;
				// This child path is the paw renderer that InitializeGame textured.
				Destroy(playerObj.transform.GetChild (0).GetChild (0).GetChild (0).GetChild (0).gameObject);
				
				playerObj.transform.position = new Vector3(tBox.transform.position.x,playerObj.transform.position.y,tBox.transform.position.z);
				
				SpawnCatAnimation(tBox.transform.position + 0.25f*Vector3.up, Quaternion.Euler(0,-90,0),"sleep");
			}
			// Tutorial levels pass 5, so EndGame shows the tutorial ending.
			StartCoroutine(EndGameCamera(playerObj.transform.position+3*Vector3.up,!isTutorial ? type : 5));
		} else if(type == 0) {
			// Time up: quarter-speed slow motion, with the physics step quartered to match.
			// WaitForSeconds counts scaled time, so 1.25 seconds lasts about 5 real seconds before
			// everything freezes.
			Time.timeScale = 0.25f;
			Time.fixedDeltaTime /= 4;
			yield return new WaitForSeconds(1.25f);
			currGameState = GameStates.END;
			Time.timeScale = 0;
			if(isTutorial)
				EndGame(5);
			else
				EndGame(type);
		}
	}
}


// Active camera (or VR cameras) that point at the transition box
public virtual IEnumerator EndGameCamera(Vector3 target, int type) {
	// Hand over camera control to the TransitionBox script
	if(PlayerPrefs.GetInt("VRMode",0) == 0) {
		// Moves the player at 5 units per second toward target, turning the camera toward the box
		// every frame, until within 0.001; then waits 5 scaled seconds and ends the level with
		// type. The move is skipped when the PlayerPrefs VRMode value is not 0.
		while (Vector3.Distance(playerObj.transform.position,target) > 0.001f) {
			playerObj.transform.GetChild (0).GetChild (0).LookAt(tBox.transform.position);
			playerObj.transform.position = Vector3.MoveTowards(playerObj.transform.position,target,5 * Time.deltaTime);
			yield return null;
		}
	}

	yield return new WaitForSeconds(5);
	currGameState = GameStates.END;
	EndGame(type);
}



// End game, called upon reaching goal
public virtual void EndGame(int type) {
	// Builds the end screen: clears a running power-up, shows the level score, updates run
	// progress in LevelManager (completedBuildings, levelScores, progInd, currProg), fills the
	// object summary and saves stats and achievements. type is 0 for time up, 1 for completed and
	// 5 for the tutorial's close.
	playerUI.preEndGame.SetActive(false);
	
	// Revert power ups
	if(hasPowerUp)
	{
		hasPowerUp = false;
		powerUpTimer = 0;
		LevelManager.RevertMods();
		LevelManager.currTimeScale = 1;
		
		if(LevelManager.currPowerUpEffect != null) {
			if(LevelManager.currPowerUpEffect.GetComponent(typeof(PowerUpEffect)) != null) {
				((PowerUpEffect)LevelManager.currPowerUpEffect.GetComponent(typeof(PowerUpEffect))).StopEffect();
			}
			Destroy (LevelManager.currPowerUpEffect);
		}
		
		Time.timeScale = 1;
		
		UpdatePawseStats();
	}
	
	if(ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource") {
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
	}
	ShowEndGame();
	
	string scoreText = string.Empty;
	int score = 0;
	
	// Calculate score for room
	switch(LevelManager.currGameMode.mode) {
	case(0):
		// Level score, computed the same way PreEndGame computed the run total; modes 1 and 5
		// score 0 here.
		score = LevelManager.currGameMode.currNum + bonusScore;
		break;
	case(2):
		score = LevelManager.currGameMode.currNum + bonusScore;
		break;
	case(3):
		score = LevelManager.currGameMode.currNum/1000 + bonusScore;
		break;
	case(4):
		score = LevelManager.currGameMode.currNum*2 + bonusScore;
		break;
	case(6):
		score = LevelManager.currGameMode.currNum + bonusScore;
		break;
	}
	
	scoreText = score.ToString("n0");

	// Normal builds have three outcomes: a failed regular level ends the run, a completed level or
	// any bonus level continues it, and the tutorial and demo have their own screens.
	if(!LevelManager.demoBuild && !isTutorial) {
		// Failed level
		if(type == 0 && !LevelManager.currBuilding.bonusLevel) {
			// Failing a regular level ends the run: the button goes to the main menu, and the run
			// total is offered to the leaderboard and to HighestObjective.
			playerUI.endGameLabel.text = Localization.Get("EndGameFailure");
			if(LevelManager.isLitterbox) {
				playerUI.tallyLabel.transform.parent.gameObject.SetActive(true);
				playerUI.newTallyWidget.SetActive(false);
				playerUI.tallyLabel.text = Localization.Get("Score") + ": " + scoreText + "\n[f6f06d]" + Localization.Get("EndGameFinalScore") + ": " + LevelManager.currScore.ToString("n0") + "[-]";
			} else {
				playerUI.tallyLabel.transform.parent.gameObject.SetActive(false);
				playerUI.newTallyWidget.SetActive(true);
				playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": " + scoreText;
				playerUI.newTallyTotalLabel.text = "[f6f06d]" + Localization.Get("EndGameFinalScore") + ": " + LevelManager.currScore.ToString("n0") + "[-]";
				// levelScores is indexed by completedBuildings, which has not been advanced for a
				// failed level.
				LevelManager.levelScores[LevelManager.completedBuildings] = score;
				UpdateEndGameScores();
			} 
			playerUI.endGameNextButtonLabel.text = Localization.Get("Continue");
			UIEventListener.Get(playerUI.endGameNextButton).onClick = go => MainMenuClicked();
			
			// Set selected game object if nothing else is
			if(UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject)) {
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = playerUI.endGameNextButton;
			}
			
			// Check highest objective score
			if(LevelManager.currGameMode.mode != 0) if(LevelManager.currScore > GameManager.saveData.statInts["HighestObjective"]) GameManager.saveData.statInts["HighestObjective"] = LevelManager.currScore;
			UpdateLeaderboard();
		// Bonus level completed or failed (progress through normally)
		} else if((type == 0 && LevelManager.currBuilding.bonusLevel) || type == 1) {
			// Litterbox
			if(LevelManager.isLitterbox) {
				playerUI.tallyLabel.transform.parent.gameObject.SetActive(true);
				playerUI.newTallyWidget.SetActive(false);
				playerUI.tallyLabel.fontSize = 50;
				playerUI.tallyLabel.text = "[f6f06d]" + Localization.Get("Score") + ": " + LevelManager.currScore.ToString("n0") + "[-]";
				if(LevelManager.currScore > GameManager.saveData.statInts["HighestLitterbox"]) GameManager.saveData.statInts["HighestLitterbox"] = LevelManager.currScore;
			// Objectives
			} else {
				switch(LevelManager.currGameMode.mode) {
				case(0):
					playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": " + LevelManager.currGameMode.currNum.ToString("n0") + " + " + bonusScore.ToString("n0") + " = " + scoreText;
					break;
				case(2):
					playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": " + LevelManager.currGameMode.currNum.ToString("n0") + " + " + bonusScore.ToString("n0") + " = " + scoreText;
					break;
				case(3):
					playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": $" + LevelManager.currGameMode.currNum.ToString("n0") + " ÷ 1000 + " + bonusScore.ToString("n0") + " = " + scoreText;
					break;
				case(4):
					playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": " + LevelManager.currGameMode.currNum.ToString("n0") + " x 2 + " + bonusScore.ToString("n0") + " = " + scoreText;
					break;
				case(6):
					playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": " + LevelManager.currGameMode.currNum.ToString("n0") + " + " + bonusScore.ToString("n0") + " = " + scoreText;
					break;
				}
				
				// The level counts as completed before its score is stored, so the score goes in
				// at completedBuildings - 1. Example: finishing the first level makes
				// completedBuildings 1 and fills levelScores[0].
				LevelManager.completedBuildings += 1;
				Debug.Log ("Completed building: " + LevelManager.completedBuildings);
				
				LevelManager.levelScores[LevelManager.completedBuildings-1] = score;
				
				playerUI.tallyLabel.transform.parent.gameObject.SetActive(false);
				playerUI.newTallyWidget.SetActive(true);
				
				// Last level
				if(LevelManager.completedBuildings == LevelManager.numLevelsInProg) {
					// Finishing the last level also ends the run, using the same EndGameFailure
					// heading as the failure screen.
					playerUI.endGameLabel.text = Localization.Get("EndGameFailure");
					playerUI.newTallyTotalLabel.text = "[f6f06d]" + Localization.Get("EndGameFinalScore") + ": " + LevelManager.currScore.ToString("n0") + "[-]";
					playerUI.endGameNextButtonLabel.text = Localization.Get("Continue");
					UIEventListener.Get(playerUI.endGameNextButton).onClick = go => MainMenuClicked();
					// Check highest objective score

					if(LevelManager.currGameMode.mode != 0) if(LevelManager.currScore > GameManager.saveData.statInts["HighestObjective"]) GameManager.saveData.statInts["HighestObjective"] = LevelManager.currScore;
					UpdateLeaderboard();
				} else {
					// Otherwise the next button keeps the replay handler set in InitializeGame,
					// which loads the next building.
					if(bonusLevelUnlocked)
						playerUI.endGameLabel.text = Localization.Get("BonusBoxText").Replace("#",Localization.Get (endBuildText));
					else
						playerUI.endGameLabel.text = Localization.Get("EndGameSuccess");
					
					playerUI.newTallyTotalLabel.text = "[f6f06d]" + Localization.Get("ScoreTotal") + ": " + LevelManager.currScore.ToString("n0") + "[-]";
					playerUI.endGameNextButtonLabel.text = Localization.Get("Next");
				}
				
				UpdateEndGameScores();
			}

			// Update various other progresses - iterate progress through required levels for Steam achievements
			if(!LevelManager.currBuilding.bonusLevel) {
				// Regular levels advance progInd; past the last entry it wraps to 0 and a fresh
				// key order is shuffled. A bonus level is removed from currProg instead, so
				// progInd already points at the entry after it, wrapping the same way.
				GameManager.saveData.statInts["LevelsCompleted"] += 1;
				if(LevelManager.progInd == LevelManager.currProg.Count-1) {
					LevelManager.currKeys2 = new List<string>(ShuffleList(bonusKeys2));
					LevelManager.progInd = 0;
				} else LevelManager.progInd++;
			// If a bonus level, destroy it
			} else {
				LevelManager.currProg.RemoveAt(LevelManager.progInd);
				if(LevelManager.progInd >= LevelManager.currProg.Count) {
					LevelManager.currKeys2 = new List<string>(ShuffleList(bonusKeys2));
					LevelManager.progInd = 0;
				}
			}
			
			// Set selected game object if nothing else is
			if(UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject)) {
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = playerUI.endGameNextButton;
			}
			
			// Handle unlocking "Museum unlocked", "Supermarket unlocked" (objectives only)
			if(LevelManager.currGameMode.mode != 0 && LevelManager.currBuilding.buildingName.Contains("Museum")) {
				if(GameManager.saveData.statInts["A_MEWSEUM_COMPLETE"] == 0) {
					GameManager.saveData.statInts["A_MEWSEUM_COMPLETE"] = 1;
					GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[10]); // A_MEWSEUM_COMPLETE;
				}
				if (SteamStatsManager.statsValid) {
					if(!SteamStatsManager.AchievementList[10].achievementAchieved)
						SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[10]);
				}
			}
			
			if(LevelManager.currGameMode.mode != 0 && LevelManager.currBuilding.buildingName.Contains("Supermarket")) {
				if(GameManager.saveData.statInts["A_SUPERMARKAT_COMPLETE"] == 0) {
					GameManager.saveData.statInts["A_SUPERMARKAT_COMPLETE"] = 1;
					GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[11]); // A_SUPERMARKAT_COMPLETE;
				}
				if (SteamStatsManager.statsValid) {
					if(!SteamStatsManager.AchievementList[11].achievementAchieved)
						SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[11]);
				}
			}
		}
	// Tutorial
	} else if(isTutorial) {
		playerUI.tallyLabel.transform.parent.gameObject.SetActive(true);
		playerUI.newTallyWidget.SetActive(false);

		playerUI.endGameLabel.text = Localization.Get("TutEndMessage1");
		playerUI.tallyLabel.text = Localization.Get("TutEndMessage2");
		playerUI.endGameNextButtonLabel.text = Localization.Get("Continue");

		if(UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject)) {
			UICamera.currentScheme = UICamera.ControlScheme.Controller;
			UICamera.selectedObject = playerUI.endGameNextButton;
		}
	// Demo
	} else if(LevelManager.demoBuild) {
		// Demo: the next button appears after 3 real seconds, the progression is reset for a fresh
		// run, and the menu loads by itself after 30 real seconds.
		playerUI.endGameLabel.text = "Thanks for playing!";
		playerUI.tallyLabel.text = "Score: " + scoreText;
		playerUI.endGameNextButtonLabel.text = Localization.Get ("Continue");
		playerUI.endGameNextButton.SetActive(false);
		StartCoroutine(ShowDemoNextButton());
		
		((UIKeyNavigation)playerUI.endGameNextButton.GetComponent(typeof(UIKeyNavigation))).onDown = playerUI.endGameNextButton;
		((UIKeyNavigation)playerUI.endGameNextButton.GetComponent(typeof(UIKeyNavigation))).onUp = playerUI.endGameNextButton;
		
		if(ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
			UICamera.selectedObject = playerUI.endGameNextButton;

		LevelManager.doSetup = true;
		LevelManager.currProg.Clear();
		LevelManager.ResetMods();
		LevelManager.currUpgrades.Clear();

		StartCoroutine(DemoLoadMenu());
		
	}
	
	
	// Generate the type list
	string fav = string.Empty;
	int favNum = 0;
	// The favorite is the name with the most hits; on a tie the one met first while enumerating
	// the dictionary stays, since only a strictly higher count replaces it. Every hit name also
	// gets an icon with its count.
	foreach(string s in objHitDict.Keys) {
		if(objHitDict[s] > favNum) {
			fav = s;
			favNum = objHitDict[s];
		}
		
		tickerSprite.spriteName = s;
		PhysObjSprite objSprite = (PhysObjSprite)NGUITools.AddChild(playerUI.endGameGrid.gameObject, tickerSprite.gameObject).GetComponent(typeof(PhysObjSprite));
		
		objSprite.SetMulti(objHitDict[s]);
		objSprite.SetPoints(-1);

		// If new to building, add sticker overlay
		objSprite.isNew = LevelManager.newPhysObjsBuilding.Contains(s) ? true : false;

		objSprite.UpdateLabels();
		
		playerUI.endGameGrid.Reposition();
	}
	
	// Reset for next call
	LevelManager.newPhysObjsBuilding.Clear();
	
	// Set favorite
	playerUI.endGameFavSpr.spriteName = fav;
	// With no hits, the favorite label is blanked.
	if(fav == string.Empty)
		playerUI.endGameFavLabel.text = string.Empty;
	
	// Type top three
	List<string> objTypeList = objTypeDict.OrderByDescending(kp => kp.Value).Select(kp => kp.Key).ToList();
	
	string typeString = string.Empty;
	// Up to three most-hit types with their rounded share of objectsHit; shares that round to 0%
	// are skipped. Example: 11 of 20 hits gives 55%.
	for(int i=0;i<Mathf.Min(3,objTypeList.Count);i++) {
		if(Mathf.Round(((1f*objTypeDict[objTypeList[i]])/objectsHit)*1.0f*100) <= 0)
			continue;
		typeString += (i+1) + ". " + Localization.Get("Type" + objTypeList[i]) + " (" + Mathf.Round(((1f*objTypeDict[objTypeList[i]]/objectsHit)*1.0f*100)) + "%)";
		if(i != Mathf.Min(3,objTypeList.Count)-1)
			typeString += "\n";
	}
	
	playerUI.endGameTypeList.text = typeString;
	if(typeString == string.Empty) playerUI.endGameTypeLabel.text = string.Empty;
	
	
	// Unlock Steam cat achievements
	GameManager.saveData.statFloats["TotalPlaytime"] = GameManager.saveData.statFloats["TotalPlaytime"] + durTimer;
	// Level time is added to total playtime and then to either the mode 0 bucket or the objective
	// bucket; 3600 seconds in mode 0 earns the hour achievement.
	if(LevelManager.currGameMode.mode == 0) {
		GameManager.saveData.statFloats["LitterboxPlaytime"] = GameManager.saveData.statFloats["LitterboxPlaytime"] + durTimer;
		if(GameManager.saveData.statFloats["LitterboxPlaytime"] >= 3600) { // 60 minutes
			if(GameManager.saveData.statInts["A_LITTERBOX_60_MINUTES"] == 0) {
				GameManager.saveData.statInts["A_LITTERBOX_60_MINUTES"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[8]); // A_LITTERBOX_60_MINUTES;
				GameManager.UnlockRandomCat();
			}
			if (SteamManager.Initialized && SteamStatsManager.statsValid) {
				if(!SteamStatsManager.AchievementList[8].achievementAchieved)
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[8]);
			}
		}
	} else GameManager.saveData.statFloats["ObjectivePlaytime"] = GameManager.saveData.statFloats["ObjectivePlaytime"] + durTimer;
	GameManager.SaveData();
	
	// 2000 objective points
	if(LevelManager.currGameMode.mode != 0 && LevelManager.currScore >= 2000) {
		if(GameManager.saveData.statInts["A_OBJECTIVE_2000"] == 0) {
			GameManager.saveData.statInts["A_OBJECTIVE_2000"] = 1;
			GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[4]); // A_OBJECTIVE_2000;
			GameManager.UnlockRandomCat();
		}
		if (SteamManager.Initialized && SteamStatsManager.statsValid) {
			if(!SteamStatsManager.AchievementList[4].achievementAchieved)
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[4]);
		}
	}
	
	// 2000 litter box points
	if(LevelManager.currGameMode.mode == 0 && LevelManager.currScore >= 2000) {
		if(GameManager.saveData.statInts["A_LITTERBOX_2000"] == 0) {
			GameManager.saveData.statInts["A_LITTERBOX_2000"] = 1;
			GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[5]); // A_LITTERBOX_2000;
			GameManager.UnlockRandomCat();
		}
		if (SteamManager.Initialized && SteamStatsManager.statsValid) {
			if(!SteamStatsManager.AchievementList[5].achievementAchieved)
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[5]);
		}
	}
	
	if(LevelManager.currGameMode.mode != 0 && GameManager.saveData.statInts["LevelsCompleted"] >= 10) {
		if(GameManager.saveData.statInts["A_OBJECTIVE_10_LEVELS"] == 0) {
			GameManager.saveData.statInts["A_OBJECTIVE_10_LEVELS"] = 1;
			GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[6]); // A_OBJECTIVE_10_LEVELS;
			GameManager.UnlockRandomCat();
		}
		
		if (SteamManager.Initialized && SteamStatsManager.statsValid) {
			if(!SteamStatsManager.AchievementList[6].achievementAchieved)
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[6]);
		}
	}
	
	// At exactly 25 completed levels, Steam shows progress toward the 50-level achievement.
	if(LevelManager.currGameMode.mode != 0 && GameManager.saveData.statInts["LevelsCompleted"] == 25) {
		if (SteamManager.Initialized && SteamStatsManager.statsValid) {
			if(!SteamStatsManager.AchievementList[7].achievementAchieved)
				SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[7].achievementID.ToString(),25,50);
		}
	}

	// Cheeky alternate for above
	if(LevelManager.currGameMode.mode != 0 && GameManager.saveData.statInts["LevelsCompleted"] >= 50) {
		if(GameManager.saveData.statInts["A_OBJECTIVE_50_LEVELS"] == 0) {
			GameManager.saveData.statInts["A_OBJECTIVE_50_LEVELS"] = 1;
			GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[7]); // A_OBJECTIVE_50_LEVELS;
		}
		
		if (SteamManager.Initialized && SteamStatsManager.statsValid) {
			if(!SteamStatsManager.AchievementList[7].achievementAchieved)
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[7]);
		}
	}

	// Onely / Only
	if(objectsHit == 1) {
		// objectsHit counts this level only; exactly one or zero toppled objects earn these two
		// achievements.
		if(GameManager.saveData.statInts["A_ONLY_ONE"] == 0) {
			GameManager.saveData.statInts["A_ONLY_ONE"] = 1;
			GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[30]); // A_ONLY_ONE;
		}
		
		if (SteamManager.Initialized && SteamStatsManager.statsValid) {
			if(!SteamStatsManager.AchievementList[30].achievementAchieved)
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[30]);
		}
	}

	// Pacifist
	if(objectsHit == 0) {
		if(GameManager.saveData.statInts["A_NONE_TOPPLED"] == 0) {
			GameManager.saveData.statInts["A_NONE_TOPPLED"] = 1;
			GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[31]); // A_NONE_TOPPLED;
		}
		
		if (SteamManager.Initialized && SteamStatsManager.statsValid) {
			if(!SteamStatsManager.AchievementList[31].achievementAchieved)
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[31]);
		}
	}

	// Pushes the lifetime topple count to Steam.
	StoreSteamStats();

	Resources.UnloadUnusedAssets();
}



/// <summary>
/// Builds the two columns of the run tally: level names with # replaced by their 1-based position,
/// and their scores, one per line with no trailing newline. currProgNames and levelScores must both
/// hold numLevelsInProg entries, and AddBonusLevel keeps them in step.
/// </summary>
public virtual void UpdateEndGameScores() {
	string t1 = string.Empty;
	string t2 = string.Empty;
	
	for(int i=0;i<LevelManager.numLevelsInProg;i++) {
		t1 += LevelManager.currProgNames[i].Replace("#",(i+1).ToString()) + ": ";
		t2 += LevelManager.levelScores[i].ToString("n0");
		
		if(i < LevelManager.numLevelsInProg-1) {
			t1 += "\n";
			t2 += "\n";
		}
	}
	
	playerUI.newTallyLabel1.text = t1;
	playerUI.newTallyLabel2.text = t2;
}



// Called at the end of a demo game; shows the next button after 3 seconds
public virtual IEnumerator ShowDemoNextButton() {
	// Uses real time because EndGame can run with timeScale at 0.
	float start = Time.realtimeSinceStartup;
	while(Time.realtimeSinceStartup < start + 3f) {
		yield return null;
	}
	
	playerUI.endGameNextButton.SetActive(true);
	UICamera.selectedObject = playerUI.endGameNextButton;
}



// Demo = return to menu after 30s
public virtual IEnumerator DemoLoadMenu() {
	// Also real time, so the 30-second return to the menu works while the game is frozen.
	float start = Time.realtimeSinceStartup;
	while(Time.realtimeSinceStartup < start + 30f) {
		yield return null;
	}

	MainMenuClicked();
}

// Show upgrade taken notification
public virtual void ShowUpgradeText(string upText, string collName, int collType) {
	// Adjust time depending on message
	if(collType == 99)
		upgradeTimer = 5;
	else upgradeTimer = 3;
	
	// If the panel is already up, the new text is appended after a comma and the timer reset above
	// keeps the single running HideUpgradeLabel open longer; otherwise the panel opens and that
	// coroutine starts.
	if(playerUI != null) {
		if(playerUI.upgradePanel.activeSelf) {
			playerUI.upgradeLabel.text += ", " + upText;
		} else {
			playerUI.upgradeLabel.text = upText;
			playerUI.upgradePanel.SetActive(true);
			StartCoroutine(HideUpgradeLabel());
		}
	}
	
	// Update pawse
	if (collType == 0 || collType == 5) {
		// Types 0 and 5 also refresh the pause-screen gauges.
		UpdatePawseStats();
	}
	
	// Types 0 to 4 add an icon to the pause screen's upgrade list; type 99, used for key notices,
	// adds none.
	if(collType >= 0 && collType <= 4) {
		GameObject tickerSpriteObj = NGUITools.AddChild(playerUI.upgradeGrid.gameObject, upgradeSprite.gameObject);
		UISprite ts = (UISprite)tickerSpriteObj.GetComponent(typeof(UISprite));
		
		ts.spriteName = collName;
		
		playerUI.upgradeGrid.Reposition();
	}
}

/// <summary>
/// Unlocks a bonus building: changes the box's look and text, and inserts a fresh copy of the
/// building right after the current progression entry, with its name and a zero score right after
/// the completed count. Example: at progInd 1 with one building completed, the copy becomes
/// currProg[2] and its name and score go in at index 2. numLevelsInProg grows by one so the tally
/// lists stay the same length.
/// </summary>
public virtual void AddBonusLevel(Building bld) {
	bonusLevelUnlocked = true;
	bonusLevelBld = bld;
	tBoxText = Localization.Get("BonusBoxText").Replace("#",Localization.Get ("Lv" + bld.buildingName));
	tBoxMesh = bld.tBoxMesh;
	tBoxOutline = bld.tBoxOutline;
	tBoxOpenMesh = bld.tBoxOpenMesh;
	tBoxOpenOutline = bld.tBoxOpenOutline;
	endBuildText = "Lv" + bld.buildingName;

	// Before the goal outside litterbox, the box keeps its closed look with the new meshes; once
	// done, or in litterbox where the box starts open, it shows the open meshes and the existing
	// indicator gets the new text.
	if(!LevelManager.isLitterbox && !done) {
		((MeshFilter)tBox.GetComponent(typeof(MeshFilter))).mesh = tBoxMesh;
		((MeshFilter)tBox.transform.Find("ObjOutline").gameObject.GetComponent(typeof(MeshFilter))).mesh = tBoxOutline;
	} else {
		((MeshFilter)tBox.GetComponent(typeof(MeshFilter))).mesh = tBoxOpenMesh;
		((MeshFilter)tBox.transform.Find("ObjOutline").gameObject.GetComponent(typeof(MeshFilter))).mesh = tBoxOpenOutline;
		if(!LevelManager.isLitterbox) ((UILabel)tBoxInd.GetComponent(typeof(UILabel))).text = tBoxText;
	}

	LevelManager.currProg.Insert(LevelManager.progInd+1,CreateBuilding(bld));
	LevelManager.currProgNames.Insert(LevelManager.completedBuildings+1,Localization.Get("Lv" + bld.buildingName));
	LevelManager.levelScores.Insert(LevelManager.completedBuildings+1,0);
	LevelManager.numLevelsInProg++;
}

/// <summary>
/// Re-localizes the indicator text, for example after a language change, preferring the bonus text
/// and otherwise using the default once the goal is reached; nothing happens before the indicator
/// exists.
/// </summary>
public virtual void UpdateTransitionBoxIndicator() {
	if(tBoxInd) {
		// Only change the text if it existed already
		if(bonusLevelUnlocked)
			tBoxText = Localization.Get("BonusBoxText").Replace("#",Localization.Get ("Lv" + bonusLevelBld.buildingName));
		else if(done && tBoxText == string.Empty)
			tBoxText = !isTutorial ? Localization.Get("BoxIndicator") : Localization.Get("TutBoxInd");
		((UILabel)tBoxInd.GetComponent(typeof(UILabel))).text = tBoxText;
	}
}



// Update the 3 gauges on the pawse screen
public virtual void UpdatePawseStats() {
	// Each gauge is the stat's level as a fraction of modIncr. Example: modMove 3 with modIncr 10
	// fills the bar to 0.3.
	playerUI.statMoveBar.value = (LevelManager.modMove*1f)/(LevelManager.modIncr*1f);
	playerUI.statJumpBar.value = (LevelManager.modJump*1f)/(LevelManager.modIncr*1f);
	playerUI.statSwatBar.value = (LevelManager.modSPower*1f)/(LevelManager.modIncr*1f);
}



// Hide upgrade notification
public virtual IEnumerator HideUpgradeLabel() {
	// Counts upgradeTimer down in scaled time; ShowUpgradeText resets it, which keeps the panel up
	// longer.
	while(upgradeTimer > 0) {
		upgradeTimer -= Time.deltaTime;
		yield return null;
	}
	
	playerUI.upgradePanel.SetActive(false);
}

/// <summary>
/// Makes the selected cat stand in for the catObj template: the template supplies position,
/// rotation and capsule collider settings, then is destroyed. The cat gets the shared animator
/// controller, its fur material and texture, ten times its own scale, and either a random state
/// from catAnimStates at a random point in its cycle or the named state.
/// </summary>
public virtual GameObject SpawnCatAnimation(Vector3 pos, Quaternion rot, string forceAnim) {
	GameObject go = Instantiate(catObj,pos,rot);

	GameObject newCat = Instantiate(LevelManager.currCat.catPrefab);
	CapsuleCollider oldCollider = (CapsuleCollider)go.GetComponent(typeof(CapsuleCollider));
	CatAnimationManager oldManager = (CatAnimationManager)go.GetComponent(typeof(CatAnimationManager));

	// newCat takes the template's parent and local transform; the template has no parent, so this
	// places the cat at pos and rot.
	newCat.transform.parent = go.transform.parent;
	newCat.transform.localPosition = go.transform.localPosition;
	newCat.transform.localRotation = go.transform.localRotation;
	newCat.transform.localScale = go.transform.localScale;

	CapsuleCollider col = newCat.AddComponent(typeof(CapsuleCollider)) as CapsuleCollider;
	col.center = oldCollider.center;
	col.radius = oldCollider.radius;
	col.height = oldCollider.height;
	col.direction = oldCollider.direction;

	CatAnimationManager man = newCat.AddComponent(typeof(CatAnimationManager)) as CatAnimationManager;
	man.thisAnimator = (Animator)newCat.GetComponent(typeof(Animator));
	Destroy (go);
	go = newCat;
	go.name = "MenuCat";

	//Determine skinned mesh renderer, animator
	SkinnedMeshRenderer rend = (SkinnedMeshRenderer)newCat.GetComponentInChildren(typeof(SkinnedMeshRenderer));
	Animator anim = (Animator)newCat.GetComponent(typeof(Animator));
	anim.runtimeAnimatorController = this.catAnimController;
	
	//Set scale etc.
	go.transform.localScale = 10*new Vector3(LevelManager.currCat.scale,LevelManager.currCat.scale,LevelManager.currCat.scale);
	
	//Apply fur mat, tex
	((SkinnedMeshRenderer)go.transform.GetChild(0).GetComponent(typeof(SkinnedMeshRenderer))).material = LevelManager.currCat.furMat;
	((SkinnedMeshRenderer)go.transform.GetChild(0).GetComponent(typeof(SkinnedMeshRenderer))).material.mainTexture = LevelManager.currCat.furTex;
	
	//Assign a random animation state to start
	if(forceAnim == string.Empty) {
		((Animator)go.GetComponent(typeof(Animator))).Play(LevelManager.catAnimStates[UnityEngine.Random.Range(0,LevelManager.catAnimStates.Count)], 0, UnityEngine.Random.Range(0.0f, 1.0f));
	} else {
		((Animator)go.GetComponent(typeof(Animator))).Play(forceAnim);
		
		// If sleeping cat, add sleep particles
		if(forceAnim == "sleep") {
			// The sleep effect sits 0.4 above the cat, turned by the player camera's rotation and
			// then 180 degrees about its up axis, so playerCamera has to be set by InitializeGame
			// before a sleep spawn.
			GameObject zzz = Instantiate(sleepParticles, go.transform.position + 0.4f*Vector3.up, playerCamera.transform.rotation);
			zzz.transform.RotateAround(zzz.transform.position, playerCamera.transform.up, 180.0f);
		}
	} 
	
	return go;
}

// Update the Steam leaderboard for the current higest score reached in a 'real' game mode
public virtual void UpdateLeaderboard() {
	// Objective modes only. A run total at or below currMaxScore is uploaded with keep-best; a
	// total above it is sent as 0 with force-update.
	if(SteamManager.Initialized) {
		if(LevelManager.currGameMode.mode != 0) {
			if(LevelManager.currScore <= LevelManager.currMaxScore) // Don't upload highscores less than those achieved since the game was started
				SteamUserStats.UploadLeaderboardScore(SteamStatsManager.objectiveLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, LevelManager.currScore, null, 0);
			else SteamUserStats.UploadLeaderboardScore(SteamStatsManager.objectiveLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, 0, null, 0);
		}
	}
}

// Store statistic progress on Steam (for achievements and such)
public virtual void StoreSteamStats() {
	// Sends the lifetime topple count and stores it, only when Steam is running and its stats were
	// loaded.
	if (SteamManager.Initialized && SteamStatsManager.statsValid) {
		SteamUserStats.SetStat("TotalObjsToppled", GameManager.saveData.statInts["TotalObjectsHit"]);
		SteamUserStats.StoreStats();
	}
}



// Hide game UI
public virtual void HideHUD(bool timer, bool hideNotifs) {
	// Always hides the HUD panel, and the notifications and timer only on request; PauseGame keeps
	// the timer, and PreEndGame keeps the notifications and hides the timer separately.
	playerUI.HUDPanel.SetActive(false);
	if(hideNotifs)
		playerUI.notifyPanel.SetActive(false);
	if(timer)
		playerUI.timerObj.SetActive(false);
}



// Show game UI
public virtual void ShowHUD(bool timer) {
	playerUI.HUDPanel.SetActive(true);
	playerUI.notifyPanel.SetActive(true);
	if(timer)
		playerUI.timerObj.SetActive(true);
}



// Hide pause menu
public virtual void HidePause() {
	playerUI.pausePanel.SetActive(false);
}



// Show pause menu
public virtual void ShowPause() {
	// Selects resume for controller navigation unless a visible object is already selected, and
	// always opens on the button list with options closed.
	playerUI.pausePanel.SetActive(true);
	
	// Set selected game object if nothing else is selected
	if(UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject)) {
		UICamera.currentScheme = UICamera.ControlScheme.Controller;
		UICamera.selectedObject = playerUI.resumeButton;
	}
	
	ShowPauseButtons();
	HideOptions();
}

// Hide pause buttons
public virtual void HidePauseButtons() {
	playerUI.pauseButtons.SetActive(false);
}


// Show pause buttons
public virtual void ShowPauseButtons() {
	playerUI.pauseButtons.SetActive(true);
}

// Hide options panel
public virtual void HideOptions() {
	optionsPanel.SetActive(false);
}


// Show options panel
public virtual void ShowOptions() {
	optionsPanel.SetActive(true);
	((OptionsPanel)optionsPanel.GetComponent(typeof(OptionsPanel))).Show();
}



// Hide end game container
public virtual void HideEndGame() {
	playerUI.endGamePanel.SetActive(false);
}



// Show end game tally
public virtual void ShowEndGame() {
	playerUI.endGamePanel.SetActive(true);
}



// Shows the "Room Complete" text and hides it
public virtual IEnumerator ShowRoomComplete() {
	// The banner shows for 1.25 scaled seconds.
	playerUI.roomComplete.SetActive(true);
	
	yield return new WaitForSeconds(1.25f);
	
	playerUI.roomComplete.SetActive(false);
}



// Resume game on button click
public virtual void ResumeClicked() {
	UnpauseGame();
}



// Restart room on button click
public virtual void RestartClicked() {
	// Stops any event, resets run variables and reloads this scene with doSetup set, so Start
	// builds a new run with new seeds.
	if(LevelManager.currVRMode == LevelManager.VRModes.NONE) Cursor.visible = false;
	if(inEvent) {
		StopEvent();
	}
	LevelManager.ResetAllVars();
	LevelManager.doSetup = true;
	Application.LoadLevel(Application.loadedLevel);
}



// Options menu open on button click
public virtual void OptionsClicked() {
	HidePauseButtons();
	
	ShowOptions();
}



// Options back button on button click
public virtual void OptionsBackClicked() {
	HideOptions();
	
	ShowPauseButtons();
	
	// Set next selected game object
	UICamera.selectedObject = playerUI.resumeButton;
}



// Quit to select screen on button click
public virtual void QuitClicked() {
	// Chooses which menu screen opens next: litterbox options after a litterbox run, the options
	// screen after a tutorial whose loadGameAfterTutorial is false, otherwise the main screen.
	// Playtime is banked as in EndGame before the menu scene loads.
	if(!LevelManager.isLitterbox)
		if(isTutorial && !LevelManager.loadGameAfterTutorial)
			LevelManager.currGUIState = LevelManager.GUIStates.OPTIONS;
		else
			LevelManager.currGUIState = LevelManager.GUIStates.MAIN;
	else
		LevelManager.currGUIState = LevelManager.GUIStates.LITTERBOXOPTIONS;
	
	if(inEvent) {
		StopEvent();
	}
	
	GameManager.saveData.statFloats["TotalPlaytime"] = GameManager.saveData.statFloats["TotalPlaytime"] + durTimer;
	if(LevelManager.currGameMode.mode == 0) {
		GameManager.saveData.statFloats["LitterboxPlaytime"] = GameManager.saveData.statFloats["LitterboxPlaytime"] + durTimer;
		if(GameManager.saveData.statFloats["LitterboxPlaytime"] >= 3600) { // 60 minutes
			if(GameManager.saveData.statInts["A_LITTERBOX_60_MINUTES"] == 0) {
				GameManager.saveData.statInts["A_LITTERBOX_60_MINUTES"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[8]); // A_LITTERBOX_60_MINUTES;
				GameManager.UnlockRandomCat();
			}
			if (SteamManager.Initialized && SteamStatsManager.statsValid) {
				if(!SteamStatsManager.AchievementList[8].achievementAchieved)
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[8]);
			}
		}
	} else GameManager.saveData.statFloats["ObjectivePlaytime"] = GameManager.saveData.statFloats["ObjectivePlaytime"] + durTimer;
	GameManager.SaveData();

	StoreSteamStats();

	LevelManager.ResetAllVars();
	if(!LevelManager.demoBuild)
		Application.LoadLevel("MainMenuNewTest");
	else
		Application.LoadLevel("MainMenuDemo");
}



// Return to the main menu from the endgame screen
public virtual void MainMenuClicked() {
	// Makes the same menu-screen choice as QuitClicked, but without saving playtime, and loads
	// scene index 0.
	if(!LevelManager.isLitterbox)
		if(isTutorial && !LevelManager.loadGameAfterTutorial)
			LevelManager.currGUIState = LevelManager.GUIStates.OPTIONS;
		else
			LevelManager.currGUIState = LevelManager.GUIStates.MAIN;
	else
		LevelManager.currGUIState = LevelManager.GUIStates.LITTERBOXOPTIONS;
	LevelManager.ResetAllVars();
	Application.LoadLevel(0);
}



/// <summary>
/// Reloads the scene for the next building, since EndGame has already moved progInd; a tutorial
/// instead starts the game scene or returns to the options screen, depending on
/// loadGameAfterTutorial.
/// </summary>
public virtual void ReplayClicked() {
	if(!isTutorial)
		Application.LoadLevel(Application.loadedLevel);
	else if(LevelManager.loadGameAfterTutorial)
		Application.LoadLevel("ProceduralGeneration");
	else {
		LevelManager.currGUIState = LevelManager.GUIStates.OPTIONS;
		Application.LoadLevel("MainMenuNewTest");
	}
		
}

// Save the current level data
public virtual void SaveCurrentLevel() {
	// Stores the building index and seed captured in InitializeGame, then disables the button so
	// the level is saved only once.
	GameManager.AddNewSavedLevel(currLevelData.levelType, currLevelData.levelSeed);
	UICamera.selectedObject = playerUI.resumeButton;
	((UILabel)playerUI.saveLevelButton.transform.GetChild(0).gameObject.GetComponent(typeof(UILabel))).text = Localization.Get("Saved");
	((UIButton)playerUI.saveLevelButton.GetComponent(typeof(UIButton))).isEnabled = false;
	((UIKeyNavigation)playerUI.saveLevelButton.GetComponent(typeof(UIKeyNavigation))).enabled = false;
	levelSaved = true;
}


// Required since NGUI throws an error for non-wait for end of frame calls
public virtual IEnumerator HighlightResumeButton() {
	// The selection is set again after the end of the frame, and the hover along with it.
	UICamera.selectedObject = playerUI.resumeButton;
	yield return new WaitForEndOfFrame();
	UICamera.selectedObject = playerUI.resumeButton;
	UICamera.hoveredObject = playerUI.resumeButton;
}



// Opens a URL to a survey for bug reports
public virtual void BugButtonClicked() {
	// Opens the page in the Steam overlay when Steam is running, otherwise in the system browser;
	// the feedback button below does the same.
	if(SteamManager.Initialized)
		SteamFriends.ActivateGameOverlayToWebPage("http://feedback.example/bug-report");
	else
		Application.OpenURL("http://feedback.example/bug-report");
}

// Opens a URL to the Steam forums for player feedback
public virtual void FeedbackButtonClicked() {
	if(SteamManager.Initialized)
		SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/app/YOUR_APP_ID/discussions/1/YOUR_THREAD_ID/");
	else
		Application.OpenURL("http://steamcommunity.com/app/YOUR_APP_ID/discussions/1/");
}


// Adds a time bonus for finishing the level
public virtual void AddTimeBonus(float timeRem) {
	// Sets the template label's text before cloning it onto the HUD, nudges the clone 0.1 up and
	// slides it to the score after 3 seconds.
	bonusScore = (int)Mathf.Round(timeRem);
	bonusTimeLabel.text = Localization.Get("Bonus") + " +" + bonusScore;
	bonusTimeObj = NGUITools.AddChild(playerUI.HUDPanel, bonusTimeLabel.gameObject);
	bonusTimeObj.transform.position = new Vector3(bonusTimeObj.transform.position.x,bonusTimeObj.transform.position.y+0.1f,bonusTimeObj.transform.position.z);
	StartCoroutine(MoveBonusTime(bonusTimeObj,3));
}

// Slides the bonus score indicator over to the total score, then removes it
public virtual IEnumerator MoveBonusTime(GameObject bTO, float tm) {
	// Gives up if the level has ended, both before and after the wait. Otherwise it slides the
	// label at 5 units per second until within 0.1 of ScoreBG, removes it and shows currNum plus
	// the bonus.
	if(gameOver)
		yield break;

	yield return new WaitForSeconds(tm);

	if(gameOver)
		yield break;

	GameObject scoreObj = GameObject.Find ("ScoreBG");
	while (Vector3.Distance(scoreObj.transform.position,bTO.transform.position) > 0.1f) {
		bTO.transform.position = Vector3.MoveTowards(bTO.transform.position,scoreObj.transform.position, 5 * Time.deltaTime);
		yield return null;
	}
	
	Destroy (bTO);
	playerUI.scoreLabel.text = LevelManager.currGameMode.currNum.ToString("n0") + " +" + bonusScore;
}

// Removes the time bonus indicator early if needed
public virtual void DestroyBonusTimeObj() {
	Destroy(bonusTimeObj);
}



// Displays the key spawn text
public virtual IEnumerator HideDebugReadout(string ro) {
	// Shows ro for 15 scaled seconds; a later call overwrites it, and the earlier coroutine's
	// clear can blank it sooner.
	debugReadout = ro;
	yield return new WaitForSeconds(15);
	debugReadout = string.Empty;
}



/// <summary>
/// Keeps the callback registered in OnEnable referenced by this object.
/// </summary>
protected Callback<GameOverlayActivated_t> gameOverlayActivated;

public virtual void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
	// Opening the Steam overlay pauses and closing it unpauses, until the level has ended;
	// m_bActive is nonzero while the overlay is open.
	if(!gameOver) {
		if (pCallback.m_bActive != 0) {
			PauseGame();
		} else {
			UnpauseGame();
		}
	}
}

// Ticker text for when the player has the key in the room
public virtual IEnumerator DisplayKeyNotification(string keyName, string roomName, string furnName) {
	// Waits until InitializeGame assigns playerUI, so this can be started before the player
	// exists.
	while(playerUI == null) {
		yield return null;
	}
	
	// Takes Length - 7 characters from just after the first underscore, so Substring stays in
	// range only while that underscore sits at index 6 or lower; furnName must contain (Clone).
	// Type 99 keeps the panel up 5 seconds and adds no icon.
	keyName = keyName.Substring (keyName.IndexOf ("_")+1, keyName.Length-7);
	furnName = furnName.Substring(0, furnName.IndexOf("(Clone)"));
	
	// Grammar notes: if keyName = 7, 8, 11, etc. "There's a" instead of "There's an"
	ShowUpgradeText("There's a " + keyName + " key on the " + furnName + " in the " + roomName + "!", string.Empty, 99);
}



// Return a mm:ss:00.00 timestring
public virtual string GetTimeString(float t) {
	// Minutes come from the whole seconds within the hour, and seconds from t modulo 60. Above 30
	// seconds the result is mm:ss; at 30 or below it adds hundredths. Examples: 95.5 gives 01:35,
	// and 25.3 gives 00:25.30.
	int minutes = (int)(t%3600) / 60;
	float seconds = t%60;
	
	string timeString = string.Empty;
	if(t > 30) timeString = minutes.ToString("00") + ":" + Mathf.FloorToInt(seconds).ToString("00");
	else timeString = minutes.ToString("00") + ":" + seconds.ToString("00.00");
	
	return timeString;
}

// Update timer display with current gameTimer variable
public virtual void UpdateTimerLabel() {
	playerUI.timerLabel.text = Localization.Get("Time") + ": " + GetTimeString(gameTimer);
}

#endregion
}
