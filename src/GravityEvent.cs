/*
 * Replaces Physics.gravity with newGravity for the event's duration, by default (0, -1.622, 0),
 * and restores the saved value on stop.
 */
using System;

using UnityEngine;

[Serializable]
public partial class GravityEvent : EventObject {
	public Vector3 newGravity;

	public GravityEvent() {
		newGravity = new Vector3(0, -1.622f, 0);
	}

	private Vector3 startGravity;

	public override void StartEvent() {
		startGravity = Physics.gravity;
		// A zero newGravity leaves gravity unchanged.
		Physics.gravity = (newGravity == Vector3.zero) ? Physics.gravity : newGravity;
	}

	public override void StopEvent() {
		Physics.gravity = startGravity;
		base.StopEvent();
	}
}
