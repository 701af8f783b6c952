/*
 * Generates one level's house. Generate is a coroutine. It seeds Random, then clears
 * LevelManager's room lists and this component's own lists. It splits the floor plan into one
 * rectangle per room, joins neighbours with doorways, and builds floors, walls with gaps and room
 * triggers. It then places the spawn point, furniture and objects, derives the game mode, reserves
 * a transition box spot and ends with rm.PreInitialize. The walls and occupied lists are shared
 * with PlaceFurniturePiece as its collision record, and roomInner gives it each room's usable
 * area. The coroutine yields once after the spawn point and once after each room's furniture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Builds the house of the current level from its Building: rooms with floors, walls, doorways and
// room triggers, furniture with knockable objects on it, the spawn point and the game mode.
[System.Serializable]
public class BuildingGenerator : MonoBehaviour {
	public float wallHeight = 3f;
	public float wallThickness = 0.2f;
	// Floor spots the transition box may be placed on
	[HideInInspector]
	public List<Vector3> spawnTB = new List<Vector3>();
	/// <summary>
	/// The floor spot of the most recent successful PlaceFurniturePiece; Generate reads it right
	/// after the transition box probe.
	/// </summary>
	private Vector3 lastSpot;

	// Walls and doorways (nothing may overlap them), furniture and the spawn point (kept apart by padding)
	private List<Bounds> walls = new List<Bounds>();
	/// <summary>
	/// Stored unpadded; padding is added only to the candidate piece while testing. The latest
	/// placement is always the last entry, which the transition box code relies on.
	/// </summary>
	private List<Bounds> occupied = new List<Bounds>();
	/// <summary>
	/// The room rectangle less the wall thickness on each side. PlaceFurniturePiece needs an entry
	/// for any room it is given.
	/// </summary>
	private Dictionary<Transform, Bounds> roomInner = new Dictionary<Transform, Bounds>();

	public virtual IEnumerator Generate() {
		Building bld = LevelManager.currProg[LevelManager.progInd];
		RoomManager rm = LevelManager.roomManager;
		// A saved or chosen seed rebuilds its house; the first house of a run uses the run's seed
		LevelManager.actualSeed = LevelManager.setSeed ? LevelManager.litterboxSeed : (LevelManager.completedBuildings == 0 ? LevelManager.startSeed : Random.Range(1, int.MaxValue));
		// Seeding before any other draw makes room order, textures, furniture and mode all repeat
		// for the same seed.
		Random.seed = LevelManager.actualSeed;
		// These lists are indexed by room index i and must stay in step, so all are emptied before
		// a new house is built.
		LevelManager.roomTransforms.Clear();
		LevelManager.adjRooms.Clear();
		LevelManager.roomsActive.Clear();
		LevelManager.roomRendererDicts.Clear();
		walls.Clear();
		occupied.Clear();
		roomInner.Clear();
		spawnTB.Clear();

		GameObject root = new GameObject("Building");
		GameObject doors = new GameObject("Doors");
		doors.transform.parent = root.transform;
		if(bld.backgroundObj != null)
			Instantiate(bld.backgroundObj).transform.parent = root.transform;

		// Lay the rooms out in random order by splitting the floor plan in proportion to their areas
		int n = bld.rooms.Count;
		List<int> order = new List<int>();
		// Inserting each index at a random position yields a uniformly random order. For example,
		// index 1 lands before or after 0 with equal chance.
		for(int i=0; i<n; i++) order.Insert(Random.Range(0, i+1), i);
		List<float> areas = new List<float>();
		// Areas follow the shuffled order, so rects[i] belongs to bld.rooms[order[i]]. Max(1, ...)
		// keeps a zero area from getting an empty rectangle.
		foreach(int o in order) areas.Add(Mathf.Max(1, bld.roomAreas[o]));
		float[][] rects = new float[n][];
		List<int> ids = new List<int>();
		for(int i=0; i<n; i++) ids.Add(i);
		// The plan is centred on the origin, with width along x and height along z.
		Split(ids, areas, -bld.width/2f, -bld.height/2f, bld.width/2f, bld.height/2f, rects);

		// Rooms sharing enough wall are neighbours joined by a doorway
		for(int i=0; i<n; i++) LevelManager.adjRooms.Add(new List<int>());
		for(int i=0; i<n; i++) {
			for(int j=i+1; j<n; j++) {
				bool alongZ; float line, lo, hi;
				if(!Shared(rects[i], rects[j], out alongZ, out line, out lo, out hi))
					continue;
				LevelManager.adjRooms[i].Add(j);
				LevelManager.adjRooms[j].Add(i);
				// The doorway is doorLength wide, but capped to leave 0.2 of wall at each end. For
				// example, a shared span of 1.2 with doorLength 2 gives 0.8.
				float w = Mathf.Min(bld.doorLength, hi-lo-0.4f);
				Vector3 c = alongZ ? new Vector3(line, wallHeight/2, (lo+hi)/2) : new Vector3((lo+hi)/2, wallHeight/2, line);
				GameObject door = new GameObject("Doorway");
				door.transform.parent = doors.transform;
				door.transform.position = c;
				// Doorway bounds are 2 deep across the wall and go into walls, so furniture also
				// keeps out of door openings.
				walls.Add(new Bounds(c, alongZ ? new Vector3(2, wallHeight, w) : new Vector3(w, wallHeight, 2)));
			}
		}

		// Floors, walls with doorway gaps, and the room triggers
		float t = wallThickness;
		List<List<Vector3>> spots = new List<List<Vector3>>();
		for(int i=0; i<n; i++) {
			float[] r = rects[i];
			Room room = bld.rooms[order[i]];
			GameObject roomObj = new GameObject(room.roomName);
			roomObj.transform.parent = root.transform;
			roomObj.transform.position = new Vector3((r[0]+r[2])/2, 0, (r[1]+r[3])/2);
			Transform rt = roomObj.transform;
			List<Renderer> rends = new List<Renderer>();
			Texture2D wallTex = bld.wallTexs.Count > 0 ? bld.wallTexs[Random.Range(0, bld.wallTexs.Count)] : null;
			// The 0.2-thick floor is centred at -0.1, which puts its top at y 0, where furniture
			// spots lie.
			Box("RoomFloor", rt, new Vector3(rt.position.x, -0.1f, rt.position.z), new Vector3(r[2]-r[0], 0.2f, r[3]-r[1]), "Level", rends, bld.floorTex).tag = "Floor";
			for(int s=0; s<4; s++) {
				bool alongZ = s < 2;
				// Sides 0 and 1 are the x lines r[0] and r[2]; sides 2 and 3 are the z lines r[1]
				// and r[3].
				float line = r[s < 2 ? s*2 : (s-2)*2+1];
				// Each wall is moved inward by half its thickness, so two neighbours each build
				// their own wall on either side of the shared line.
				float pos = line + (s%2 == 0 ? t/2 : -t/2);
				List<Vector2> gaps = new List<Vector2>();
				foreach(int j in LevelManager.adjRooms[i]) {
					bool az; float l, lo, hi;
					Shared(r, rects[j], out az, out l, out lo, out hi);
					float w = Mathf.Min(bld.doorLength, hi-lo-0.4f);
					// Only neighbours on this side's line give a gap here.
					if(az == alongZ && Mathf.Abs(l - line) < 0.01f)
						gaps.Add(new Vector2((lo+hi-w)/2, (lo+hi+w)/2));
				}
				gaps.Sort((a, b) => a.x.CompareTo(b.x));
				// A sentinel at the side's far end makes the loop emit the last wall segment.
				gaps.Add(new Vector2(alongZ ? r[3] : r[2], 0));
				float cur = alongZ ? r[1] : r[0];
				foreach(Vector2 gap in gaps) {
					float len = gap.x-cur;
					// Segments shorter than 0.01 are skipped, such as when a gap starts at a
					// corner. For example, on a side from 0 to 6 with one gap from 2 to 3, walls
					// run 0–2 and 3–6.
					if(len > 0.01f) {
						float mid = cur + len/2;
						Vector3 c = alongZ ? new Vector3(pos, wallHeight/2, mid) : new Vector3(mid, wallHeight/2, pos);
						Vector3 size = alongZ ? new Vector3(t, wallHeight, len) : new Vector3(len, wallHeight, t);
						Box("Wall", rt, c, size, "Wall", rends, wallTex);
						walls.Add(new Bounds(c, size));
					}
					cur = gap.y;
				}
			}
			GameObject trig = new GameObject("Trigger");
			trig.transform.parent = rt;
			trig.transform.position = rt.position + Vector3.up*wallHeight/2;
			// Layer 2 is Unity's Ignore Raycast layer.
			trig.layer = 2;
			BoxCollider tc = trig.AddComponent<BoxCollider>();
			tc.isTrigger = true;
			tc.size = new Vector3(r[2]-r[0], wallHeight, r[3]-r[1]);
			// The trigger gets the room index i, the same index used by roomTransforms.
			trig.AddComponent<EnterRoom>().Init(room.roomName, i);

			Bounds inner = new Bounds(new Vector3(rt.position.x, wallHeight/2, rt.position.z), new Vector3(r[2]-r[0]-2*t, wallHeight, r[3]-r[1]-2*t));
			roomInner[rt] = inner;
			List<Vector3> sp = new List<Vector3>();
			// Spots form a grid 0.5 apart, kept 0.3 inside the inner bounds. For example, inner x
			// from -2 to 2 gives x values -1.7, -1.2 and so on up to 1.3.
			for(float x = inner.min.x+0.3f; x <= inner.max.x-0.3f; x += 0.5f)
				for(float z = inner.min.z+0.3f; z <= inner.max.z-0.3f; z += 0.5f)
					sp.Add(new Vector3(x, 0, z));
			spots.Add(sp);
			LevelManager.roomTransforms.Add(rt);
			LevelManager.roomsActive.Add(true);
			// Key 0 holds the room's floor and walls; key 1 is filled with furniture and object
			// renderers below.
			Dictionary<int, List<Renderer>> dict = new Dictionary<int, List<Renderer>>();
			dict.Add(0, rends);
			dict.Add(1, new List<Renderer>());
			LevelManager.roomRendererDicts.Add(dict);
		}

		// The player starts in the middle of the first room
		Transform spawnRoom = LevelManager.roomTransforms[0];
		GameObject spawn = new GameObject("PlayerSpawn");
		spawn.transform.parent = root.transform;
		spawn.transform.position = spawnRoom.position + Vector3.up*0.5f;
		// A random quarter turn, replaced below when a reachable object is found.
		spawn.transform.rotation = Quaternion.Euler(0, 90*Random.Range(0, 4), 0);
		spawn.AddComponent<MeshRenderer>();
		// The spawn's bounds go into occupied, so furniture keeps clear of the start point.
		occupied.Add(new Bounds(spawn.transform.position, new Vector3(1.5f, 1, 1.5f)));
		LevelManager.spawnObj = spawn;
		LevelManager.currRoomTransform = spawnRoom;
		yield return null;

		// Furniture, and the knockable objects on top of it
		List<GameObject> pieces = new List<GameObject>();
		List<GameObject> objs = new List<GameObject>();
		for(int i=0; i<n; i++) {
			Room room = bld.rooms[order[i]];
			Transform rt = LevelManager.roomTransforms[i];
			foreach(Room.Furniture f in room.furniture) {
				for(int k=0; k<f.maxNum; k++) {
					// Range(0, 100) gives 0 to 99, so chance acts as a percentage per try: 30
					// places about 30% of maxNum tries, and 100 places on every try.
					if(Random.Range(0, 100) >= f.chance)
						continue;
					GameObject p = PlaceFurniturePiece(f, spots[i], rt, 50);
					if(p == null)
						continue;
					pieces.Add(p);
					LevelManager.roomRendererDicts[i][1].AddRange(p.GetComponentsInChildren<Renderer>());
					if(room.physObjs.Count > 0)
						PlaceObjects(p, room.physObjs, rt, objs);
				}
			}
			// objs gathers objects from all rooms; the parent check adds only this room's objects.
			foreach(GameObject o in objs)
				if(o.transform.parent == rt) LevelManager.roomRendererDicts[i][1].AddRange(o.GetComponentsInChildren<Renderer>());
			// The spawn room's spots are left out of the transition box spots unless it is the
			// only room.
			if(i > 0 || n == 1)
				spawnTB.AddRange(spots[i]);
			yield return null;
		}

		// The player faces the nearest object in its room that a paw reaches from the floor
		GameObject near = null;
		foreach(GameObject o in objs)
			if(o.transform.parent == spawnRoom && o.transform.position.y < 1.05f && (near == null || Vector3.Distance(o.transform.position, spawn.transform.position) < Vector3.Distance(near.transform.position, spawn.transform.position)))
				near = o;
		if(near != null)
			spawn.transform.rotation = Quaternion.Euler(0, Quaternion.LookRotation(near.transform.position - spawn.transform.position).eulerAngles.y, 0);

		Vector2 heights = new Vector2(0, 0);
		for(int i=0; i<objs.Count; i++) {
			float y = objs[i].transform.position.y;
			// Holds the lowest and highest object height, and stays (0, 0) when nothing was
			// placed.
			heights = i == 0 ? new Vector2(y, y) : new Vector2(Mathf.Min(heights.x, y), Mathf.Max(heights.y, y));
		}
		rm.objHeightBounds = heights;

		LevelManager.currGameMode = CreateGameMode(bld, objs);
		LevelManager.startTimer = LevelManager.currGameMode.gameTimer;
		LevelManager.currBuilding = bld;
		LevelManager.currBuildingBounds = new Bounds(new Vector3(0, wallHeight/2, 0), new Vector3(bld.width, wallHeight+2, bld.height));

		// A key to a bonus level, hidden on a piece of furniture
		if(bld.hasKey && LevelManager.currKeys2.Count > 0 && pieces.Count > 0) {
			// Only the first listed key is placed.
			GameObject keyObj = Resources.Load("Keys/" + LevelManager.currKeys2[0]) as GameObject;
			if(keyObj != null) {
				GameObject furn = pieces[Random.Range(0, pieces.Count)];
				Bounds fb = BoundsOf(furn);
				// The key sits 0.3 above the centre of the furniture's top.
				GameObject key = Instantiate(keyObj, new Vector3(fb.center.x, fb.max.y+0.3f, fb.center.z), Quaternion.Euler(-90, 0, 0));
				key.transform.parent = furn.transform.parent;
				rm.StartCoroutine(rm.DisplayKeyNotification(key.name, furn.transform.parent.name, furn.name));
			}
		}

		// Keep a spot the transition box fits on: outside the spawn room where there is one, else anywhere
		Room.Furniture tbFurn = new Room.Furniture(rm.transitionBox, 10, false, 100, 1);
		// With no room given, there is no wall snapping or clamping; only walls and occupied limit
		// the box.
		GameObject probe = PlaceFurniturePiece(tbFurn, spawnTB, null, 1000);
		if(probe == null) {
			// Spots of rooms already in spawnTB now appear twice, so those rooms are picked twice
			// as often.
			spots.ForEach(spawnTB.AddRange);
			probe = PlaceFurniturePiece(tbFurn, spawnTB, null, 1000);
		}
		// Where no floor keeps the box's padding free, it keeps clear of the pieces alone, and they
		// are let go so the padded placement fits there too
		if(probe == null) {
			tbFurn.padding = 0;
			probe = PlaceFurniturePiece(tbFurn, spawnTB, null, 1000);
			// Only the probe's own bounds, the last entry, stay. The spawn and furniture bounds
			// are dropped so later padded placements of the box at this spot can succeed.
			if(probe != null) occupied.RemoveRange(0, occupied.Count-1);
		}
		if(probe != null) {
			// The spot list shrinks to the single spot the probe used, and the probe's bounds and
			// object are discarded because it was only a test.
			spawnTB = new List<Vector3> { lastSpot };
			occupied.RemoveAt(occupied.Count-1);
			Destroy(probe);
		}

		Debug.Log("Generated " + bld.buildingName + " (seed " + LevelManager.actualSeed + "): rooms " + string.Join(", ", LevelManager.roomTransforms.ConvertAll(r => r.name)) + "; " + objs.Count + " objects; mode " + LevelManager.currGameMode.mode + ", target " + (LevelManager.currGameMode.mode == 1 ? LevelManager.currGameMode.targetScore : LevelManager.currGameMode.targetNum) + ", timer " + LevelManager.currGameMode.gameTimer + " s");
		rm.PreInitialize();
	}

	// Splits the rectangle x0,z0-x1,z1 across its longer side so each part holds about half the area
	void Split(List<int> ids, List<float> areas, float x0, float z0, float x1, float z1, float[][] rects) {
		// A single id receives the whole rectangle.
		if(ids.Count == 1) {
			rects[ids[0]] = new float[] {x0, z0, x1, z1};
			return;
		}
		float total = 0;
		foreach(int i in ids) total += areas[i];
		// Ids are taken in order while adding the next brings the sum closer to half. For areas 4,
		// 3, 3 (total 10), the sum 4 stays because 7 is further from 5. The first part then gets
		// 0.4, so a 10×6 rectangle splits at x0+4. k stops at Count-1, which keeps the second part
		// from being empty.
		int k = 1;
		float acc = areas[ids[0]];
		while(k < ids.Count-1 && Mathf.Abs(acc + areas[ids[k]] - total/2) < Mathf.Abs(acc - total/2))
			acc += areas[ids[k++]];
		float f = acc/total;
		List<int> a = ids.GetRange(0, k), b = ids.GetRange(k, ids.Count-k);
		// A square rectangle is cut along x.
		if(x1-x0 >= z1-z0) {
			float xm = x0 + (x1-x0)*f;
			Split(a, areas, x0, z0, xm, z1, rects);
			Split(b, areas, xm, z0, x1, z1, rects);
		} else {
			float zm = z0 + (z1-z0)*f;
			Split(a, areas, x0, z0, x1, zm, rects);
			Split(b, areas, x0, zm, x1, z1, rects);
		}
	}

	// The wall two rooms share: a line at x (running along z) or at z, from lo to hi; true when a doorway fits
	static bool Shared(float[] a, float[] b, out bool alongZ, out float line, out float lo, out float hi) {
		// alongZ means a's right edge meets b's left edge or the reverse, so the shared wall is an
		// x line running along z.
		alongZ = Mathf.Abs(a[2]-b[0]) < 0.01f || Mathf.Abs(b[2]-a[0]) < 0.01f;
		bool alongX = Mathf.Abs(a[3]-b[1]) < 0.01f || Mathf.Abs(b[3]-a[1]) < 0.01f;
		line = alongZ ? (Mathf.Abs(a[2]-b[0]) < 0.01f ? a[2] : a[0]) : (Mathf.Abs(a[3]-b[1]) < 0.01f ? a[3] : a[1]);
		lo = alongZ ? Mathf.Max(a[1], b[1]) : Mathf.Max(a[0], b[0]);
		hi = alongZ ? Mathf.Min(a[3], b[3]) : Mathf.Min(a[2], b[2]);
		// Rectangles that do not touch, or meet only at a corner, give hi-lo ≤ 0 and return false,
		// as do overlaps shorter than 1.
		return (alongZ || alongX) && hi-lo >= 1f;
	}

	GameObject Box(string name, Transform parent, Vector3 pos, Vector3 size, string layer, List<Renderer> rends, Texture2D tex) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = pos;
		go.layer = LayerMask.NameToLayer(layer);
		go.AddComponent<BoxCollider>().size = size;
		// Reading mr.material gives each renderer its own material instance before the texture is
		// set.
		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		if(tex != null)
			mr.material.mainTexture = tex;
		rends.Add(mr);
		return go;
	}

	// World bounds of an object's solid colliders (else its renderers)
	static Bounds BoundsOf(GameObject go) {
		// Used when there are no solid colliders and no renderers: a half-unit cube at the
		// object's position.
		Bounds b = new Bounds(go.transform.position, Vector3.one*0.5f);
		bool any = false;
		foreach(Collider c in go.GetComponentsInChildren<Collider>()) {
			// Triggers are skipped, so trigger volumes do not enlarge the footprint.
			if(c.isTrigger) continue;
			if(any) b.Encapsulate(c.bounds); else b = c.bounds;
			any = true;
		}
		if(!any) {
			foreach(Renderer r in go.GetComponentsInChildren<Renderer>()) {
				if(any) b.Encapsulate(r.bounds); else b = r.bounds;
				any = true;
			}
		}
		return b;
	}

	static float Push(float min, float max, float lo, float hi) {
		// Returns the shift that moves [min, max] inside [lo, hi]. For example, min -0.5 with lo 0
		// gives +0.5. An interval wider than the range is aligned to lo.
		return min < lo ? lo-min : (max > hi ? hi-max : 0);
	}

	// Places a piece at a free floor spot (against the nearest wall if it asks to), inside the room if one
	// is given; returns null when no try finds room for it
	public virtual GameObject PlaceFurniturePiece(Room.Furniture furn, List<Vector3> spots, Transform room, int tries) {
		if(furn.furnObj == null || spots == null || spots.Count == 0)
			return null;
		GameObject go = Instantiate(furn.furnObj);
		// Padding is in tenths: padding 5 adds 0.25 on every side of the piece.
		float pad = furn.padding*0.1f;
		for(int t=0; t<tries; t++) {
			Vector3 p = spots[Random.Range(0, spots.Count)];
			int wall = -1;
			float yaw = 90*Random.Range(0, 4);
			Bounds r = room != null ? roomInner[room] : new Bounds();
			if(furn.againstWall && room != null) {
				float[] dist = {p.x-r.min.x, r.max.x-p.x, p.z-r.min.z, r.max.z-p.z};
				wall = 0;
				// Picks the nearest of the four inner walls. The yaw table turns the piece to
				// match that wall.
				for(int d=1; d<4; d++) if(dist[d] < dist[wall]) wall = d;
				yaw = new float[] {90, 270, 0, 180}[wall];
			}
			go.transform.rotation = Quaternion.Euler(0, yaw, 0);
			go.transform.position = p;
			Bounds b = BoundsOf(go);
			// Lifts the piece so its bottom rests at the spot's height.
			Vector3 shift = new Vector3(0, p.y-b.min.y, 0);
			if(wall == 0) shift.x = r.min.x-b.min.x;
			if(wall == 1) shift.x = r.max.x-b.max.x;
			if(wall == 2) shift.z = r.min.z-b.min.z;
			if(wall == 3) shift.z = r.max.z-b.max.z;
			if(room != null) {
				shift.x += Push(b.min.x+shift.x, b.max.x+shift.x, r.min.x, r.max.x);
				shift.z += Push(b.min.z+shift.z, b.max.z+shift.z, r.min.z, r.max.z);
			}
			b.center += shift;
			// Shrinking by 0.02 keeps a piece flush against a wall from counting as overlap, since
			// Intersects treats touching as intersecting.
			Bounds inside = new Bounds(b.center, b.size - Vector3.one*0.02f);
			Bounds padded = new Bounds(b.center, b.size + Vector3.one*2*pad);
			if(walls.Exists(w => w.Intersects(inside)) || occupied.Exists(o => o.Intersects(padded)))
				continue;
			go.transform.position = p+shift;
			go.transform.parent = room;
			lastSpot = p;
			// The unpadded bounds are stored, so each pair of pieces is kept one candidate's
			// padding apart.
			occupied.Add(b);
			return go;
		}
		Destroy(go);
		return null;
	}

	// Puts a few random objects on the top of a piece of furniture, apart from each other
	void PlaceObjects(GameObject piece, List<GameObject> prefabs, Transform room, List<GameObject> placed) {
		Bounds fb = BoundsOf(piece);
		// Range's upper bound is exclusive. For example, a 1×0.8 top gives (int)1.6 = 1, so
		// Range(1, 3) yields 1 or 2 objects; the most is 5.
		int count = Random.Range(1, 2 + Mathf.Min(4, (int)(fb.size.x*fb.size.z*2)));
		List<Bounds> here = new List<Bounds>();
		for(int k=0; k<count; k++) {
			GameObject go = Instantiate(prefabs[Random.Range(0, prefabs.Count)]);
			go.transform.rotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
			bool ok = false;
			for(int t=0; t<4 && !ok; t++) {
				go.transform.position = Vector3.zero;
				Bounds ob = BoundsOf(go);
				Vector3 e = ob.extents;
				// An object wider than the top is centred instead.
				float x = fb.size.x > 2*e.x ? Random.Range(fb.min.x+e.x, fb.max.x-e.x) : fb.center.x;
				float z = fb.size.z > 2*e.z ? Random.Range(fb.min.z+e.z, fb.max.z-e.z) : fb.center.z;
				Vector3 shift = new Vector3(x-ob.center.x, fb.max.y+0.01f-ob.min.y, z-ob.center.z);
				ob.center += shift;
				// Overlap is checked only against objects on this same piece, and the rotation
				// stays fixed across the four tries.
				ok = !here.Exists(h => h.Intersects(ob));
				if(ok) {
					go.transform.position = shift;
					here.Add(ob);
				}
			}
			if(!ok) {
				Destroy(go);
				continue;
			}
			go.transform.parent = room;
			placed.Add(go);
		}
	}

	// The level's goal, from the Building and the objects placed
	GameMode CreateGameMode(Building bld, List<GameObject> objs) {
		GameMode gm = ScriptableObject.CreateInstance<GameMode>();
		// Modes 1, 5 and 6 come only from forceMode; otherwise the mode is litterbox or one of 2,
		// 3 and 4.
		gm.mode = LevelManager.isLitterbox ? 0 : (bld.forceMode > 0 ? bld.forceMode : new int[] {2, 3, 4}[Random.Range(0, 3)]);
		gm.gameTimer = bld.gameTimer;
		Dictionary<string,int> counts = new Dictionary<string,int>();
		int total = 0, pts = 0, num = 0, dol = 0;
		foreach(GameObject o in objs) {
			PhysObj po = o.GetComponent<PhysObj>();
			if(po == null) continue;
			// Objects are counted by prefab name: Instantiate appends "(Clone)". Objects without
			// PhysObj are ignored.
			string name = o.name.Replace("(Clone)", "");
			counts[name] = (counts.ContainsKey(name) ? counts[name] : 0) + 1;
			total++;
			pts += po.points;
			num += po.numVal;
			dol += po.dollarVal;
		}
		List<string> names = new List<string>(counts.Keys);
		gm.valObjs = new List<string>(names);
		gm.valMultiplier = 5;
		if(names.Count > 0) {
			gm.highValObj = names[Random.Range(0, names.Count)];
			gm.valObjs.Remove(gm.highValObj);
			// secTarget is drawn from every name and can equal highValObj. Its count is 2 to 5,
			// capped by how many of that kind exist.
			gm.secTarget = names[Random.Range(0, names.Count)];
			gm.secTargetNum = Mathf.Min(counts[gm.secTarget], Random.Range(2, 6));
		}
		switch(gm.mode) {
		case 0:
		case 5:
			gm.targetNum = Mathf.Max(1, total);
			gm.targetObjDict = new Dictionary<string,int>(counts);
			break;
		case 1:
			// Integer maths: 53 points gives 106/5 = 21.
			gm.targetScore = Mathf.Max(1, pts*2/5);
			break;
		case 2:
		case 6:
			gm.missionVariant = 2;
			gm.targetNum = Mathf.Max(1, num/2);
			break;
		case 3:
			// For example, dol 120 over 30 objects gives a multiplier of 20 and a target of 48.
			gm.valMultiplier = Mathf.Max(1, 5*dol/Mathf.Max(1, total));
			gm.targetNum = Mathf.Max(1, dol*2/5);
			break;
		case 4:
			// A shopping list of up to four kinds; each hit moves currNum by one, and the goal is met
			// when every listed object is knocked
			for(int i=0; i<names.Count && gm.targetObjDict.Count < 4; i++) {
				string s = names[Random.Range(0, names.Count)];
				if(gm.targetObjDict.ContainsKey(s)) continue;
				gm.targetObjDict[s] = Mathf.Min(counts[s], Random.Range(1, 4));
				gm.currObjDict[s] = 0;
				gm.targetNum += gm.targetObjDict[s];
			}
			gm.valMultiplier = 1;
			gm.highValObj = string.Empty;
			break;
		}
		return gm;
	}

	public virtual void GenerateUpgradePool() {
		LevelManager.upgradePoolCommon = Shuffled(LevelManager.roomManager.upgradeList.upgradesCommon);
	}

	public virtual void GeneratePowerUpPool() {
		LevelManager.powerUpPool = Shuffled(LevelManager.roomManager.upgradeList.powerUps);
	}

	static List<GameObject> Shuffled(List<GameObject> list) {
		List<GameObject> l = new List<GameObject>();
		// Inserting at random positions builds a shuffled copy and leaves the source list
		// unchanged. The order depends on Random's state at call time.
		foreach(GameObject g in list) l.Insert(Random.Range(0, l.Count+1), g);
		return l;
	}
}
