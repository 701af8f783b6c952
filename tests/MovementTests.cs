using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs 9 and 10: the desktop cat's movement (RigidbodyFPS, SetGrounded, ControlManager's keys) and
// room visibility (EnterRoom).
public class MovementTests {
	// Seed 4: the spawn room (0) and room 1 share a wall with a doorway straight ahead of the cat.
	static RoomManager Level(bool vr = false) {
		Play.Start("ProceduralGeneration", vr);
		LevelManager.setSeed = true;
		LevelManager.litterboxSeed = 4;
		for(int i = 0; i < 2000 && (LevelManager.roomManager == null || !LevelManager.roomManager.initialized); i++)
			EngineHost.Step(0.02f);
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
		floor.GetComponent<BoxCollider>().size = new Vector3(80, 0.2f, 80);
		fps.transform.position = new Vector3(100, 0.5f, -30);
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

	// Entering room 1 shows it and its neighbours; the room left behind hides as the cat exits it.
	[Fact]
	public void WalkingIntoTheNextRoomShowsItAndItsNeighbours() {
		RoomManager rm = Level();
		Assert.Equal(LevelManager.roomTransforms[0], LevelManager.currRoomTransform);
		AssertShown(0, 1, 2);
		Input.SetKey(KeyCode.W, true);
		for(int i = 0; i < 300 && LevelManager.currRoomTransform == LevelManager.roomTransforms[0]; i++) Play.Frames(1);
		Play.Seconds(0.5f);
		Input.SetKey(KeyCode.W, false);
		Play.Frames(10);
		Assert.Equal(LevelManager.roomTransforms[1], LevelManager.currRoomTransform);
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
