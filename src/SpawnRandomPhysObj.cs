/*
 * Spawns up to objLimit physics objects at random points inside a collider's bounds, one each time
 * a random countdown runs out. Start builds the prefab pool, keeping only prefabs whose Rigidbody
 * mass is under 4. Update runs the countdown that calls SpawnNewObj.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpawnRandomPhysObj : MonoBehaviour {

	public List<ObjList> objLists = new List<ObjList>();
	public int objLimit = 200;
	public Vector2 timerLimits = new Vector2(0, 1.0f);
	public Collider thisCollider;

	private List<GameObject> spawnList = new List<GameObject> ();
	private float timer;
	private int objsSpawned;
	private GameObject objParent;

	public virtual void Start(){
		objParent = new GameObject("Objects");
		timer = Random.Range(timerLimits.x, timerLimits.y);
		foreach(ObjList l in objLists){
			for(int i = 0; i < l.objList.Length; i ++){
				// Each listed prefab must carry a Rigidbody; for example, mass 3.5 is kept and
				// mass 4 is skipped.
				if (l.objList[i].GetComponent<Rigidbody>().mass < 4)
					spawnList.Add(l.objList[i]);
			}
		}
	}

	public virtual void Update(){
		// Once objLimit spawns have happened, the timer stops too.
		if (objsSpawned < objLimit) {
			if (timer <= 0) {
				SpawnNewObj();
				objsSpawned += 1;
				timer = Random.Range(timerLimits.x, timerLimits.y);
			} else {
				timer -= Time.deltaTime;
			}
		}
	}

	public virtual void SpawnNewObj(){
		float thisX = Random.Range(thisCollider.bounds.min.x, thisCollider.bounds.max.x);
		float thisY = Random.Range(thisCollider.bounds.min.y, thisCollider.bounds.max.y);
		float thisZ = thisCollider.bounds.min.z;
		Vector3 spawnPos = new Vector3(thisX,thisY,Random.Range(thisZ, thisCollider.bounds.max.z));

		// Random.Range with int arguments excludes the maximum, so any index from 0 to Count-1 can
		// be picked.
		GameObject newObj = Instantiate (spawnList[Random.Range(0, spawnList.Count)], spawnPos, Random.rotation);
		newObj.transform.parent = objParent.transform;
		Rigidbody newObjRB = newObj.GetComponent<Rigidbody>();
        newObjRB.isKinematic = false;
		// Spawned copies are made non-kinematic and lose their PhysObj component, so they fall as
		// plain rigidbodies.
		Destroy (newObj.GetComponent<PhysObj> ());
	}
}
