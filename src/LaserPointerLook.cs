/*
 * Aims this object at a list of targets given in the inspector, one at a time. NextTarget advances
 * to the next target and eases the aim across, using the same 1.5 times deltaTime lerp and
 * 0.3-unit lock as LaserPointerEvent. At the last target, NextTarget does nothing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public partial class LaserPointerLook : MonoBehaviour {
	public List<GameObject> targetList;

	private int listInd;

	[HideInInspector]
	public GameObject currTarget;

	private Vector3 nextPos;

	private Vector3 aimPos;

	private bool moving;

	public virtual void Start() {
		transform.LookAt(targetList[listInd].transform);
		currTarget = targetList[listInd];
	}

	public virtual void Update() {
		if(!moving)
			transform.LookAt(targetList[listInd].transform);
		else {
			// The aim covers a fixed fraction of the remaining gap each frame, so it slows as it
			// nears the new target.
			aimPos = Vector3.Lerp(aimPos, nextPos, 1.5f * Time.deltaTime);
			transform.LookAt(aimPos);
		}
		// Within 0.3 units, the sweep ends and direct aiming resumes.
		if(Vector3.Distance(aimPos, targetList[listInd].transform.position) < 0.3f)
			moving = false;
	}

	public virtual void NextTarget() {
		if(listInd < (targetList.Count - 1)) {
			listInd++;
			currTarget = targetList[listInd];
			nextPos = targetList[listInd].transform.position;
			aimPos = targetList[listInd - 1].transform.position;
			moving = true;
		}
	}
}
