/*
 * Draws a throw arc for a VR controller while its touchpad is held and places throwThing along the
 * arc. Update picks the start transform when exactly one pad is pressed and hides the arc when
 * neither is. Show computes the points with Trajectory and copies them into the LineRenderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TrajectoryController : MonoBehaviour {

	public Transform trajectoryStart;
	public float trajectoryStrength = 1f;
	public int trajectoryMaxCollisions = 10;
	public int trajectoryResolution = 5;
	public float trajectoryDecrement;

	public LayerMask hitLayers;

	public List<Vector3> trajectoryCurve = new List<Vector3>();

	public GameObject throwThing;

	public SteamVR_TrackedController trackedControllerRight;
	public SteamVR_TrackedController trackedControllerLeft;

	public Transform startTransformRight;
	public Transform startTransformLeft;

	[HideInInspector]
	public bool isFading;

	bool isMovingToTarget;
	bool isReachedTarget;

	Trajectory traj = new Trajectory();

	public virtual void Start () {

	}
	
	public virtual void Update () {
		// With both pads pressed, neither branch runs, so the last arc stays on screen unchanged.
		if((trackedControllerRight.padPressed && !trackedControllerLeft.padPressed) || (trackedControllerLeft.padPressed && !trackedControllerRight.padPressed)) {
			if (trackedControllerRight.padPressed)
				trajectoryStart = startTransformRight;
			else if(trackedControllerLeft.padPressed)
				trajectoryStart = startTransformLeft;
			Show (trajectoryStrength, trajectoryMaxCollisions, throwThing.GetComponent<Collider>());
		}

		if(!trackedControllerRight.padPressed && !trackedControllerLeft.padPressed)
			Hide();
	}

	public virtual void Show (float strength, int bounces, Collider collider) {
		trajectoryStrength = strength;
		trajectoryMaxCollisions = bounces;
		trajectoryCurve = traj.calc(trajectoryStart, trajectoryStrength, trajectoryMaxCollisions, trajectoryResolution, trajectoryDecrement, collider, hitLayers);
		GetComponent<LineRenderer>().SetVertexCount(trajectoryCurve.Count);

		int r = 0;
		foreach(Vector3 v in trajectoryCurve){
			GetComponent<LineRenderer>().SetPosition(r, v);
			r ++;
			// r has already been advanced here, so this matches the second-to-last point; with
			// five points, throwThing lands on index 3.
			if(r == trajectoryCurve.Count-1){
				throwThing.transform.position = v;
			}
		}
	}

	public virtual RaycastHit getTarget () {
		return traj.getTarget();
	}


	public virtual void Hide () {
		trajectoryCurve = new List<Vector3>();
		GetComponent<LineRenderer>().SetVertexCount(0);
	}

	// Hides the arc and stops updating it.
	public virtual IEnumerator TurnOff () {
		isFading = true;
		Hide();
		enabled = false;
		// isFading stays true only until the next frame.
		yield return null;
		isFading = false;
	}
}
