using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScoringTests {
	readonly ITestOutputHelper o;
	public ScoringTests(ITestOutputHelper o) { this.o = o; }

	static RoomManager Level(int mode, int seed = 7) {
		Play.Start("ProceduralGeneration");
		foreach(BuildingType bt in Enum.GetValues(typeof(BuildingType))) ((Building)Resources.Load("Buildings/" + bt)).forceMode = mode;
		LevelManager.setSeed = true; LevelManager.litterboxSeed = seed;
		for(int i = 0; i < 2000 && (LevelManager.roomManager == null || !LevelManager.roomManager.initialized); i++) Play.Frames(1);
		return LevelManager.roomManager;
	}

	[Fact]
	public void Explore() {
		RoomManager rm = Level(2);
		o.WriteLine("mode " + LevelManager.currGameMode.mode + " target " + LevelManager.currGameMode.targetNum + " player " + rm.playerObj.transform.position);
		var objs = EngineHost.Objects.Where(g => g.GetComponent<PhysObj>() != null && g.activeInHierarchy).ToList();
		foreach(var g in objs) o.WriteLine(g.name + " " + g.transform.position + " room " + g.transform.parent?.name);
		foreach(var g in objs.Take(8)) {
			Knock(g.GetComponent<PhysObj>());
			o.WriteLine(g.name + " now " + g.transform.position + " counted " + g.GetComponent<PhysObj>().hasBeenCounted + " player " + rm.playerObj.transform.position + " score " + rm.playerUI.scoreLabel.text);
		}
		foreach(var e in EngineHost.Errors) o.WriteLine(e.ToString());
	}

	// The cat stands on the furniture behind the object, faces it and swats it off (key F).
	static void Knock(PhysObj obj) {
		Vector3 p = obj.transform.position;
		RaycastHit hit;
		Physics.Raycast(p + Vector3.up * 0.05f, Vector3.down, out hit, 1f, 1 << LayerMask.NameToLayer("Level"));
		Vector3 d = obj.transform.parent.position - p;
		d = Mathf.Abs(d.x) > Mathf.Abs(d.z) ? new Vector3(Mathf.Sign(d.x), 0, 0) : new Vector3(0, 0, Mathf.Sign(d.z));
		GameObject player = LevelManager.roomManager.playerObj;
		player.transform.position = new Vector3(p.x, hit.collider.bounds.max.y + 0.5f, p.z) - d * 0.5f;
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		player.GetComponentInChildren<SimpleSmoothMouseLook>().targetCharacterDirection = new Vector2(0, Quaternion.LookRotation(d).eulerAngles.y);
		Play.Frames(2);
		Input.SetKey(KeyCode.F, true); Play.Frames(2);
		Input.SetKey(KeyCode.F, false); Play.Seconds(1.5f);
	}
}
