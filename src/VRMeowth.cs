using UnityEngine;
using UnityEngine.SceneManagement;



using UnityEngine.UI;



public class VRMeowth : MonoBehaviour{

	public Rigidbody thisRB;



	private bool holdingObj;

	private SpringJoint objJoint;


	public virtual void OnTriggerEnter(Collider col){
		// Only picks up rigidbodies on layer 11 lighter than 8 and only one at a time.
		if(!holdingObj && col.gameObject.layer == 11 && col.attachedRigidbody && col.attachedRigidbody.mass < 8){		//not heavier than 8kg 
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


			// A low break force lets a small tug drop the object; OnJointBreak then clears
			// holdingObj.
			objJoint.breakForce = 5;	


			holdingObj = true;

			Debug.Log("Picking up " + col.gameObject.name);

		}

	}

	/// <summary>
	/// Unity calls this on the object owning the joint, so this script must live on that same
	/// object.
	/// </summary>
	public virtual void OnJointBreak(float bF){
		//joint is already destroyed on this event
		holdingObj = false;
	}
}
