/*
 * Pulls out a chain of hinged paper sheets each time a paw touches the roll, spinning the roll as
 * it goes. After maxSheets sheets, the next trigger entry finishes the toy. Outside Vive mode that
 * also drops a treasure box and plays the level-up sound.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ToiletPaper : MonoBehaviour {

	public Rigidbody paperRollRB;
	public GameObject paperSheet;
	public GameObject lastSheet;
	public GameObject treasureBox;
	public int maxSheets = 15;
	private int numSheets;
	private bool done;

	public GameObject interactParticles;
	public Rigidbody thisRB;

	public virtual void Awake () {
	}

	public virtual void OnTriggerEnter (Collider col){
		if (!done) {
			if (col.gameObject.CompareTag("Paw") && numSheets < maxSheets) {
				// Each new sheet appears 0.4 units in front of the roll and is hinged to this body
				// at the same offset.
				GameObject newSheet = Instantiate (paperSheet, transform.position+(transform.forward*0.4f), Quaternion.Euler (-90, 0, transform.eulerAngles.y));
				newSheet.transform.parent = transform;
				HingeJoint newHJoint = newSheet.GetComponent<HingeJoint>();
				newHJoint.connectedBody = thisRB;
				newHJoint.connectedAnchor = transform.InverseTransformVector(transform.forward)*0.4f;

				// The previous sheet is moved onto the new sheet's second child and re-hinged
				// there. New sheets therefore enter at the roll and push older ones further down
				// the chain.
				if (lastSheet != null) {
					lastSheet.GetComponent<Rigidbody>().MovePosition(newSheet.transform.GetChild(1).position);
					lastSheet.GetComponent<HingeJoint>().connectedBody =  newSheet.GetComponent<Rigidbody>();
					lastSheet.GetComponent<HingeJoint>().connectedAnchor = newSheet.transform.GetChild(1).localPosition;
				}


				lastSheet = newSheet;
				paperRollRB.AddTorque (transform.right * 3, ForceMode.Impulse);
				numSheets += 1;
			} else if(numSheets >= maxSheets){
				// Setting done makes every later trigger entry do nothing.
				done = true;
	            if (LevelManager.currVRMode != LevelManager.VRModes.VIVE)
	            {
	                Instantiate(treasureBox, transform.position + Vector3.up * 3, Random.rotation);
	                LevelManager.roomManager.RequestAudioObject(transform.position, LevelManager.roomManager.levelUpSound);
	            }
				GameManager.CatToyPlayedWith();
				if(interactParticles != null)
					interactParticles.SetActive(false);
			}
		}

	}

	public virtual IEnumerator WaitABit () {
		Time.timeScale = 0.01f;
		yield return new WaitForSeconds(2);
		Time.timeScale = 1;
	}
}
