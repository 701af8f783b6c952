/*
 * Spins this object about its Z axis at 50 degrees per second. It counts how long a Player-tagged
 * collider stays inside and sets triggered once that time reaches sitDur.
 */
using System;
using UnityEngine;

[Serializable]
public partial class SitTrigger : MonoBehaviour {
	public float sitDur;

	[HideInInspector]
	public bool inTrigger;

	[HideInInspector]
	public bool triggered;

	private float sitTimer;

	public virtual void Start() {

	}

	public virtual void Update() {
		transform.Rotate(0, 0, -50 * Time.deltaTime);
		// triggered is never cleared here, and leaving the trigger resets only the timer and
		// inTrigger.
		if(sitTimer >= sitDur && !triggered) {
			triggered = true;
		}
	}

	public virtual void OnTriggerStay(Collider collider) {
		if(collider.CompareTag("Player") && !triggered) {
			sitTimer += Time.deltaTime;
		}
	}

	public virtual void OnTriggerEnter(Collider collider) {
		if(collider.CompareTag("Player")) {
			inTrigger = true;
		}
	}

	public virtual void OnTriggerExit(Collider collider) {
		if(collider.CompareTag("Player")) {
			inTrigger = false;
			sitTimer = 0;
		}
	}
}
