/*
 * Breaks the attached object when a paw reaches this trigger with no physics geometry in between.
 * It counts the object first if it hasn't been counted yet.
 */
using UnityEngine;

[System.Serializable]
public class StarwhalHeart : MonoBehaviour {

	public PhysObj physObjScr;
	public GameObject destroyObj;

	public virtual void OnTriggerEnter (Collider collider) {
		// The line is cast to the paw's parent, so a paw reaching through a wall on the layer mask
		// does nothing.
		if (collider.gameObject.CompareTag ("Paw") && !Physics.Linecast(transform.position, collider.transform.parent.position, LevelManager.roomManager.physLayerMask)) {
            if (!physObjScr.hasBeenCounted)
                physObjScr.CountObject (1f);
			physObjScr.BreakObject(destroyObj, 2.5f);
		}
	}
}
