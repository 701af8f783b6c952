using UnityEngine;
using System.Collections.Generic;

// The desktop cat's paw (a trigger tagged "Paw", live only during a swat): a swat action thrusts it out,
// and each body it touches is knocked in the swat direction with a force set by LevelManager.modSPower
// (a resting object on layer 11 is woken first, as VRPawTrigger does).
[System.Serializable]
public class SwatPaw : MonoBehaviour {
	public float minForce = 3f;
	public float maxForce = 10f;
	public float swatTime = 0.15f;
	public float swatReach = 0.8f;

	[HideInInspector]
	public bool pawsSwatted;

	private Vector3 restPos;
	private Vector3 swatDir;
	private float swatTimer;
	private List<Rigidbody> swatted = new List<Rigidbody>();
	private Collider thisCollider;

	public virtual void Start() {
		restPos = transform.localPosition;
		thisCollider = GetComponent<Collider>();
		thisCollider.enabled = false;
	}

	public virtual void Update() {
		if(ControlManager.currActions == null || (LevelManager.roomManager != null && LevelManager.roomManager.paused))
			return;
		CatActions a = ControlManager.currActions;
		float angle = float.NaN;
		if(a.SwatForward.WasPressed) angle = 0;
		else if(a.SwatForwardL.WasPressed) angle = -20;
		else if(a.SwatForwardR.WasPressed) angle = 20;
		else if(a.SwatLeft.WasPressed) angle = -60;
		else if(a.SwatRight.WasPressed) angle = 60;
		if(!float.IsNaN(angle) && swatTimer <= 0) {
			pawsSwatted = true;
			swatTimer = swatTime;
			swatted.Clear();
			Transform eye = transform.parent != null ? transform.parent : transform;
			swatDir = Quaternion.AngleAxis(angle, eye.up) * eye.forward;
		}
		thisCollider.enabled = swatTimer > 0;
		if(swatTimer > 0) {
			swatTimer -= Time.deltaTime;
			// Out and back over swatTime, along the swat direction in the parent's space.
			float t = Mathf.Max(swatTimer, 0) / swatTime;
			Vector3 local = transform.parent != null ? transform.parent.InverseTransformDirection(swatDir) : swatDir;
			transform.localPosition = restPos + local * swatReach * Mathf.Sin(t * Mathf.PI);
		}
	}

	public virtual void OnTriggerEnter(Collider col) { Swat(col); }
	public virtual void OnTriggerStay(Collider col) { Swat(col); }

	void Swat(Collider col) {
		Rigidbody rb = col.attachedRigidbody;
		if(swatTimer <= 0 || rb == null || col.CompareTag("Player") || swatted.Contains(rb))
			return;
		swatted.Add(rb);
		if(col.gameObject.layer == 11)
			rb.isKinematic = false;
		float force = minForce + LevelManager.modSPower * ((maxForce - minForce) / LevelManager.modIncr);
		rb.AddForce((swatDir + 0.3f * Vector3.up).normalized * force, ForceMode.Impulse);
	}
}
