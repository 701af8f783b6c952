using UnityEngine;

// The desktop cat's mouth: the Meow action picks up a light object in front (grabLayers) and carries
// it, or drops the one held, or meows when there is nothing to take.
[System.Serializable]
public class MeowthButton : MonoBehaviour {
	public float reach = 1.5f;
	public float holdDistance = 0.8f;
	public float maxMass = 8f;
	public LayerMask grabLayers;
	public AudioSource meowSource;

	[HideInInspector]
	public bool holdingObj;
	private Rigidbody heldRB;

	public virtual void Update() {
		if(ControlManager.currActions == null || (LevelManager.roomManager != null && LevelManager.roomManager.paused))
			return;
		if(ControlManager.currActions.Meow.WasPressed) {
			RaycastHit hit;
			if(holdingObj)
				DropObject();
			else if(Physics.Raycast(transform.position, transform.forward, out hit, reach, grabLayers) && hit.rigidbody != null && hit.rigidbody.mass < maxMass) {
				heldRB = hit.rigidbody;
				heldRB.isKinematic = true;
				holdingObj = true;
			} else if(meowSource != null && LevelManager.currCat != null && LevelManager.currCat.meowAudios.Count > 0) {
				meowSource.clip = LevelManager.currCat.meowAudios[Random.Range(0, LevelManager.currCat.meowAudios.Count)];
				meowSource.Play();
			}
		}
		if(holdingObj) {
			if(heldRB == null) holdingObj = false;
			else heldRB.transform.position = transform.position + transform.forward * holdDistance;
		}
	}

	public virtual void DropObject() {
		if(heldRB != null) {
			heldRB.isKinematic = false;
			heldRB.velocity = Vector3.zero;
		}
		heldRB = null;
		holdingObj = false;
	}
}
