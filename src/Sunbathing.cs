/*
 * Sets catSunbathing once a Player-tagged collider has stayed in the trigger for 3 seconds.
 * Leaving the trigger clears both the flag and the timer.
 */
using System;
using UnityEngine;

[Serializable]
public partial class Sunbathing : MonoBehaviour {
	public bool catSunbathing;

	private float bathingTimer;

	public virtual void Start() {

	}

	public virtual void Update() {
		if(bathingTimer >= 3 && !catSunbathing) {
			catSunbathing = true;
		}
	}

	public virtual void OnTriggerStay(Collider collider) {
		// The timer stops counting once the flag is set and restarts from zero only after the
		// player leaves.
		if(collider.CompareTag("Player") && !catSunbathing) {
			bathingTimer += Time.deltaTime;
		}
	}

	public virtual void OnTriggerExit(Collider collider) {
		if(collider.CompareTag("Player")) {
			catSunbathing = false;
			bathingTimer = 0;
		}
	}
}
