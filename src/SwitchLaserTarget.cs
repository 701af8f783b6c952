using UnityEngine;

// A laser pointer target: a paw touching the current target moves the pointer to the next one.
[System.Serializable]
public class SwitchLaserTarget : MonoBehaviour {
	[HideInInspector]
	public LaserPointerEvent laserPointerScript;
	private bool caught;

	public virtual void OnTriggerEnter(Collider col) {
		if(!caught && col.CompareTag("Paw") && laserPointerScript != null && laserPointerScript.currTarget == gameObject) {
			caught = true;
			laserPointerScript.NextTarget();
		}
	}
}
