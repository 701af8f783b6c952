/*
 * Runs a laser-pointer chase. StartEvent scatters numTargets targets across the room floor, links
 * each target back to this script, aims at the first target and marks it with an indicator. Update
 * keeps the pointer aimed at the current target, easing across when the target changes. Each
 * NextTarget call moves on to the next target. After the last one, it spawns a treasure box, plays
 * doneSound, reports to GameManager and calls roomManager.StopEvent.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public partial class LaserPointerEvent : EventObject {
	public int numTargets;

	public LayerMask rayLayers;

	public GameObject targetPrefab;

	public GameObject treasureBox;

	public AudioClip doneSound;

	private List<GameObject> targetList;

	private int listInd;

	[HideInInspector]
	public GameObject currTarget;

	private Vector3 nextPos;

	private Vector3 aimPos;

	private bool moving;

	private GameObject indicator;

	public LaserPointerEvent() {
		numTargets = 5;
		targetList = new List<GameObject>();
	}

	public virtual void Update() {
		if(!moving)
			transform.LookAt(targetList[listInd].transform);
		else {
			// Each frame, the aim moves 1.5 times deltaTime of the remaining distance. At 60 fps
			// that is 2.5 percent, so the sweep slows as it nears the target.
			aimPos = Vector3.Lerp(aimPos, nextPos, 1.5f * Time.deltaTime);
			transform.LookAt(aimPos);
		}
		// Within 0.3 units, the eased sweep ends and the pointer locks onto the target directly.
		if(Vector3.Distance(aimPos, targetList[listInd].transform.position) < 0.3f)
			moving = false;
	}

	public override void StartEvent() {
		Vector3 newPos = new Vector3();
		RaycastHit hit;
		for(int i = 0; i < numTargets; i++) {
			newPos.x = UnityEngine.Random.Range(roomBounds.min.x, roomBounds.max.x);
			newPos.z = UnityEngine.Random.Range(roomBounds.min.z, roomBounds.max.z);
			newPos.y = -0.5f;
			// A target point is picked inside the room's X and Z bounds at a height of -0.5. If a
			// rayLayers collider blocks the line from the pointer, the target is placed at the hit
			// point so the pointer can reach it.
			if(Physics.Raycast(transform.position, (newPos - transform.position).normalized, out hit, Vector3.Distance(transform.position, newPos), rayLayers))
				targetList.Add(Instantiate(targetPrefab, hit.point, Quaternion.identity));
			else
				targetList.Add(Instantiate(targetPrefab, newPos, Quaternion.identity));
			((SwitchLaserTarget) targetList[targetList.Count - 1].GetComponent(typeof(SwitchLaserTarget))).laserPointerScript = this;
		}
		currTarget = targetList[listInd];
		transform.LookAt(currTarget.transform);
		// The first indicator sits 0.5 units above the target, and later indicators sit 1 unit
		// above.
		indicator = LevelManager.roomManager.CreateIndicator(currTarget.transform, "LaserGet", true, new Vector3(0, 0.5f, 0));
	}

	public override void StopEvent() {
		// Destroying numTargets entries matches the list, because StartEvent adds exactly one
		// target per loop pass.
		for(int i = 0; i < numTargets; i++)
			Destroy(targetList[i]);
		Destroy(indicator);
		// The event destroys its own GameObject here instead of calling the base StopEvent.
		Destroy(gameObject);
	}

	public virtual void NextTarget() {
		if(listInd < (targetList.Count - 1)) {
			listInd++;
			currTarget = targetList[listInd];
			Destroy(indicator);
			indicator = LevelManager.roomManager.CreateIndicator(currTarget.transform, "LaserGet", true, new Vector3(0, 1, 0));
			nextPos = targetList[listInd].transform.position;
			// Starting the aim at the previous target makes the pointer sweep from the old target
			// to the new one.
			aimPos = targetList[listInd - 1].transform.position;
			moving = true;
		} else {
			// The treasure box appears 3 units above the final target with a random rotation.
			Instantiate(treasureBox, (currTarget.transform.position + (Vector3.up * 3)), UnityEngine.Random.rotation);
			LevelManager.roomManager.audioSourceSFX.PlayOneShot(doneSound);
			GameManager.LaserPointerCaught();
			LevelManager.roomManager.StopEvent();
		}
	}
}
