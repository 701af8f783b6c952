/*
 * Runs on the trigger object, whose parent is the visible box. SetMeshes and UnlockBox swap the
 * meshes on that parent and on its ObjOutline child. OnTriggerEnter starts RoomManager's
 * PreEndGame at most once.
 */
using UnityEngine;

// The trigger of the transition box: once unlocked, the player entering it ends the level.
[System.Serializable]
public class TransitionBox : MonoBehaviour {
	[HideInInspector]
	public bool unlocked;
	private bool used;

	public virtual void SetMeshes(Mesh mesh, Mesh outline) {
		Transform box = transform.parent;
		((MeshFilter)box.GetComponent(typeof(MeshFilter))).mesh = mesh;
		((MeshFilter)box.Find("ObjOutline").GetComponent(typeof(MeshFilter))).mesh = outline;
	}

	public virtual void UnlockBox(Mesh openMesh, Mesh openOutline) {
		SetMeshes(openMesh, openOutline);
		unlocked = true;
	}

	public virtual void OnTriggerEnter(Collider col) {
		RoomManager rm = LevelManager.roomManager;
		if(!unlocked || used || !col.CompareTag("Player") || rm == null || rm.gameOver)
			return;
		// used is set before the coroutine starts, so a second collider entering the trigger
		// cannot start PreEndGame again.
		used = true;
		rm.StartCoroutine(rm.PreEndGame(1));
	}
}
