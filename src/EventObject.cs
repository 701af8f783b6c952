/*
 * Base class for room events. StartEvent does nothing here, and the base StopEvent destroys the
 * event's GameObject.
 */
using System;

using UnityEngine;

[Serializable]
public partial class EventObject : MonoBehaviour {
	[HideInInspector]
	public Transform roomTransform;

	[HideInInspector]
	public Bounds roomBounds;

	[HideInInspector]
	public float eventDur;

	public virtual void StartEvent() {
	}

	public virtual void StopEvent() {
		Destroy(gameObject);
	}
}
