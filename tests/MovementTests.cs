using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The desktop cat's movement (RigidbodyFPS, SetGrounded, ControlManager's keys) and
// room visibility (EnterRoom).
public class MovementTests {
	// Seed 4: a fixed house of three rooms, each next to the other two.
	static RoomManager Level(bool vr = false) {
		Play.Level(4, vr);
		Play.Frames(20);
		return LevelManager.roomManager;
	}

	// The cat on a wide floor away from the house, settled.
	static RigidbodyFPS Open() {
		RigidbodyFPS fps = Level().playerObj.GetComponent<RigidbodyFPS>();
		GameObject floor = new GameObject("OpenFloor", typeof(BoxCollider));
		floor.layer = LayerMask.NameToLayer("Level");
		floor.tag = "Floor";
		floor.transform.position = new Vector3(100, -0.1f, 0);
		floor.GetComponent<BoxCollider>().size = new Vector3(120, 0.2f, 120);
		fps.transform.position = new Vector3(100, 0.5f, 0);
		Play.Frames(20);
		Assert.Equal(States.STANDING, fps.currState);
		return fps;
	}

	static float Speed(RigidbodyFPS fps) { Vector3 v = fps.thisRB.velocity; v.y = 0; return v.magnitude; }

	[Fact]
	public void ForwardWalksAndSprintBuildsToTheCap() {
		RigidbodyFPS fps = Open();
		Vector3 start = fps.transform.position;
		Input.SetKey(KeyCode.W, true);
		Play.Seconds(0.5f);
		Assert.Equal(States.WALKING, fps.currState);
		Assert.InRange(Speed(fps), 4f, 6.5f);
		Play.Seconds(5.5f);
		// speed × (1 + sprint/6) capped at maxSpeed - 1
		Assert.InRange(Speed(fps), 8.3f, 9.01f);
		Assert.True(Vector3.Dot(fps.transform.position - start, fps.transform.forward) > 30);
		Play.NoErrors();
	}

	static float JumpPeak(RigidbodyFPS fps, int holdFrames) {
		float y0 = fps.transform.position.y, peak = y0;
		Input.SetKey(KeyCode.Space, true);
		for(int i = 0; i < 150; i++) {
			if(i == holdFrames) Input.SetKey(KeyCode.Space, false);
			Play.Frames(1);
			peak = Mathf.Max(peak, fps.transform.position.y);
			if(i == 3 || fps.transform.position.y > y0 + 0.2f) Assert.Equal(States.JUMPING, fps.currState);
		}
		Input.SetKey(KeyCode.Space, false);
		Play.Frames(1);
		Assert.Equal(States.STANDING, fps.currState);
		Assert.InRange(fps.transform.position.y, y0 - 0.05f, y0 + 0.05f);
		return peak - y0;
	}

	// In the house (inside a room trigger) the jump lasts until SetGrounded lands it; letting go
	// early halves the rise speed.
	[Fact]
	public void JumpLandsAndEarlyReleaseJumpsLower() {
		RigidbodyFPS fps = Level().playerObj.GetComponent<RigidbodyFPS>();
		float full = JumpPeak(fps, 150), cut = JumpPeak(fps, 8);
		Assert.True(full > 3, "full jump " + full);
		Assert.InRange(cut, 0.4f * full, 0.75f * full);
		Play.NoErrors();
	}

	[Fact]
	public void CrouchLowersColliderAndCeilingKeepsItDown() {
		RigidbodyFPS fps = Open();
		float camY = fps.FPSCamera.transform.localPosition.y;
		Input.SetKey(KeyCode.LeftControl, true);
		Play.Frames(10);
		Assert.Equal(States.CROUCHING, fps.currState);
		Assert.Equal(0.5f, fps.thisCollider.height);
		Assert.True(fps.FPSCamera.transform.localPosition.y < camY - 0.4f);
		GameObject ceiling = new GameObject("Ceiling", typeof(BoxCollider));
		ceiling.layer = LayerMask.NameToLayer("Level");
		ceiling.transform.position = fps.transform.position + new Vector3(0, 0.2f, 0);
		ceiling.GetComponent<BoxCollider>().size = new Vector3(2, 0.1f, 2);
		Input.SetKey(KeyCode.LeftControl, false);
		Play.Frames(10);
		Assert.Equal(States.CROUCHING, fps.currState);
		Assert.Equal(0.5f, fps.thisCollider.height);
		Object.Destroy(ceiling);
		Play.Frames(10);
		Assert.Equal(States.STANDING, fps.currState);
		Assert.Equal(1f, fps.thisCollider.height);
		Assert.Equal(camY, fps.FPSCamera.transform.localPosition.y, 3);
		Play.NoErrors();
	}

	[Fact]
	public void PauseStopsInputMovingTheCat() {
		RigidbodyFPS fps = Level().playerObj.GetComponent<RigidbodyFPS>();
		Play.Key(KeyCode.Escape);
		Vector3 at = fps.transform.position;
		Input.SetKey(KeyCode.W, true);
		Play.Seconds(1);
		Assert.Equal(States.STANDING, fps.currState);
		Assert.Equal(at, fps.transform.position);
		Play.Key(KeyCode.Escape);
		Play.Seconds(0.5f);
		Assert.Equal(States.WALKING, fps.currState);
		Assert.True(Vector3.Distance(at, fps.transform.position) > 1);
		Play.NoErrors();
	}

	static void AssertShown(params int[] on) {
		for(int r = 0; r < LevelManager.roomTransforms.Count; r++) {
			bool want = System.Array.IndexOf(on, r) >= 0;
			Assert.Equal(want, LevelManager.roomsActive[r]);
			foreach(List<Renderer> rends in LevelManager.roomRendererDicts[r].Values)
				foreach(Renderer rend in rends) Assert.Equal(want, rend.enabled);
		}
	}

	// A room's trigger box, a little grown so the doorways on its walls lie inside
	static Bounds Room(int i) {
		Bounds b = LevelManager.roomTransforms[i].Find("Trigger").GetComponent<Collider>().bounds;
		return new Bounds(b.center, b.size + Vector3.one * 0.4f);
	}

	// Steers the cat with the movement keys until it stands at the target, noting room changes.
	static void WalkTo(Vector3 target, List<Transform> seen) {
		Transform cat = LevelManager.roomManager.playerObj.transform;
		for(int i = 0; i < 300; i++) {
			Vector3 d = cat.InverseTransformDirection(target - cat.position);
			d.y = 0;
			if(d.magnitude < 0.3f) break;
			Input.SetKey(KeyCode.W, d.z > 0.15f); Input.SetKey(KeyCode.S, d.z < -0.15f);
			Input.SetKey(KeyCode.D, d.x > 0.15f); Input.SetKey(KeyCode.A, d.x < -0.15f);
			Play.Frames(1);
			if(LevelManager.currRoomTransform != seen[seen.Count - 1]) seen.Add(LevelManager.currRoomTransform);
		}
		foreach(KeyCode k in new[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D }) Input.SetKey(k, false);
	}

	// Entering room 1 shows it and its neighbours; the room left behind hides as the cat exits it.
	[Fact]
	public void WalkingIntoTheNextRoomShowsItAndItsNeighbours() {
		Level();
		Assert.Equal(LevelManager.roomTransforms[0], LevelManager.currRoomTransform);
		AssertShown(0, 1, 2);
		// Through the doorway the two rooms' triggers share; the room changes once: neither the paw
		// nor the ground check leaving a room brings it back
		Bounds b0 = Room(0), b1 = Room(1);
		Transform door = EngineHost.Objects.First(g => g.name == "Doorway" && b0.Contains(g.transform.position) && b1.Contains(g.transform.position)).transform;
		List<Transform> seen = new List<Transform> { LevelManager.currRoomTransform };
		WalkTo(door.position, seen);
		WalkTo(LevelManager.roomTransforms[1].position, seen);
		Play.Frames(10);
		Assert.Equal(new[] { LevelManager.roomTransforms[0], LevelManager.roomTransforms[1] }, seen);
		Assert.Equal(new List<int> { 0, 2 }, LevelManager.adjRooms[1]);
		AssertShown(1, 2);
		Play.NoErrors();
	}

	[Fact]
	public void InVrOnlyTheRoomTheHeadIsInIsShown() {
		RoomManager rm = Level(true);
		Transform room = LevelManager.roomTransforms[2];
		rm.playerObj.transform.position = room.position;
		Play.Frames(3);
		Assert.Equal(room, LevelManager.currRoomTransform);
		AssertShown(2);
		Play.NoErrors();
	}
}
