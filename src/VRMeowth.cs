using UnityEngine;
using UnityEngine.SceneManagement;



using UnityEngine.UI;



public class VRMeowth : MonoBehaviour{

	public Rigidbody thisRB;



	private bool holdingObj;

	private SpringJoint objJoint;


	public virtual void OnTriggerEnter(Collider col){
		// Only picks up rigidbodies on layer 11 lighter than 8 and only one at a time.
		if((!holdingObj || objJoint == null) && col.gameObject.layer == 11 && col.attachedRigidbody && col.attachedRigidbody.mass < 8){		//not heavier than 8kg 
			//set up the joint

			objJoint = (SpringJoint)col.gameObject.AddComponent(typeof(SpringJoint));
			objJoint.enablePreprocessing = false;
			objJoint.minDistance = 0;
			// Near-zero distance and a strong spring keep the object stuck to this body.
			objJoint.maxDistance = 0.01f;
			objJoint.spring = 5000;
			objJoint.damper = 50;
			objJoint.autoConfigureConnectedAnchor = false;
			objJoint.anchor = Vector3.zero;
			objJoint.connectedAnchor = Vector3.zero;
			objJoint.connectedBody = thisRB; 


			// A low break force lets a small tug drop the object; the broken joint is gone, so the
			// next object can be taken.
			objJoint.breakForce = 5;	


			holdingObj = true;

			Debug.Log("Picking up " + col.gameObject.name);

		}

	}

	/// <summary>
	/// Unity sends this only to the held object, which owns the joint, so it does not reach this
	/// script; the check on objJoint above notices the break.
	/// </summary>
	public virtual void OnJointBreak(float breakForce){
		//joint is already destroyed on this event
		holdingObj = false;
	}
}
