/*
 * Empty event subclass whose StopEvent, unlike the base, destroys nothing.
 */
using System;

using UnityEngine;

[Serializable]
public partial class EventScriptTemplate : EventObject {
	public virtual void Update() {

	}

	public override void StartEvent() {
	}

	public override void StopEvent() {
	}
}
