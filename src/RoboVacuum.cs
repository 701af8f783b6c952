/*
 * Each physics step, pulls any rigidbody inside this trigger to a point 0.5 units above the
 * object.
 */
using System;

using UnityEngine;

[Serializable]
public partial class RoboVacuum : MonoBehaviour {
	public virtual void OnTriggerStay(Collider col) {
		if(col.attachedRigidbody != null)
			col.attachedRigidbody.MovePosition(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z));
	}
}
