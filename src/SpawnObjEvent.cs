/*
 * Spawns objectPrefab at the event's position, optionally with an indicator. The event ends,
 * through roomManager.StopEvent, once the spawned object no longer exists. StopEvent destroys the
 * spawned object and the indicator, then destroys the event itself.
 */
using System;

using UnityEngine;

[Serializable]
public partial class SpawnObjEvent : EventObject {
	public GameObject objectPrefab;

	public bool spawnIndicator;

	public string indicatorText;

	private GameObject spawnedObject;

	private GameObject spawnedInd;

	public virtual void Update() {
		// Unity's overloaded null check is also true for a destroyed object, so destroying the
		// spawned object elsewhere ends the event.
		if(spawnedObject == null)
			LevelManager.roomManager.StopEvent();
	}

	public override void StartEvent() {
		spawnedObject = Instantiate(objectPrefab, transform.position, Quaternion.identity);
		if(spawnIndicator)
			spawnedInd = LevelManager.roomManager.CreateIndicator(spawnedObject.transform, indicatorText, false, new Vector3(0, 0.5f, 0));
	}

	public override void StopEvent() {
		Destroy(spawnedObject);
		if(spawnIndicator)
			Destroy(spawnedInd);
		base.StopEvent();
	}
}
