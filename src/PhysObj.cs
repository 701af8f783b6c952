using UnityEngine;

// A knockable object: it counts itself once, through RoomManager.CountObj, when knocked to the floor.
[System.Serializable]
public class PhysObj : MonoBehaviour {
	public string objType;
	public int points = 1;
	public int numVal = 1;
	public int dollarVal;

	[HideInInspector]
	public bool hasBeenCounted;

	private Vector3 startPos;
	private Rigidbody thisRB;

	public virtual void Start() {
		startPos = transform.position;
		thisRB = GetComponent<Rigidbody>();
	}

	// Resting objects may be kinematic; the player, a paw or a moving body sets them loose.
	public virtual void OnTriggerEnter(Collider col) {
		if(col.CompareTag("Paw"))
			Wake();
	}

	public virtual void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.CompareTag("Player") || (collision.rigidbody != null && !collision.rigidbody.isKinematic))
			Wake();
		// Counts only after leaving its resting place, so an object placed on the floor is not counted at start.
		if(!hasBeenCounted && collision.gameObject.CompareTag("Floor") && Vector3.Distance(startPos, transform.position) > 0.25f)
			CountObject(1f);
	}

	void Wake() {
		if(thisRB != null && thisRB.isKinematic)
			thisRB.isKinematic = false;
	}

	// Counts the object with its points scaled by mult.
	public virtual void CountObject(float mult) {
		if(hasBeenCounted || LevelManager.roomManager == null)
			return;
		hasBeenCounted = true;
		LevelManager.roomManager.CountObj(gameObject.name, objType, (int)Mathf.Round(points*mult), numVal, dollarVal, transform.position, transform.rotation);
	}

	public virtual void BreakObject(GameObject obj, float delay) {
		Destroy(obj, delay);
	}
}
