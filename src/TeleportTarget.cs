/*
 * Each physics step, checks whether ground on the trajectory's hit layers lies within maxHeight
 * directly below this marker. It shows the result by swapping materials and setting validTarget.
 */
using UnityEngine;

[System.Serializable]
public class TeleportTarget : MonoBehaviour {

	[Header ("Visuals")]
	public MeshRenderer thisRend;
	public Material validMat;
	public Material invalidMat;

	[Header ("Teleport Values")]
	public TrajectoryController trajCtrl;
	public float maxHeight;

	public bool validTarget;

	public virtual void Start () {
	}

	public virtual void FixedUpdate () {
		// For example, with maxHeight 2, a marker hovering 3 units above the floor is flagged
		// invalid.
		if (Physics.Raycast (transform.position, Vector3.down, maxHeight, trajCtrl.hitLayers)) {
			thisRend.material = validMat;
			validTarget = true;
		} else {
			thisRend.material = invalidMat;
			validTarget = false;
		}
	}
}
