/*
 * When a VRPaws paw enters the trigger, instantly changes the wheel's angular velocity about world
 * X by the paw's speed, signed by its vertical velocity.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



using UnityEngine.UI;



public class VRLevelSelectWheel : MonoBehaviour{

	public Rigidbody thisRB;



	public virtual void OnTriggerEnter(Collider col){
		if(col.gameObject.CompareTag("Paw") && (VRPaws)col.gameObject.GetComponent(typeof(VRPaws)) != null){
			Vector3 torqueAxis = new Vector3(Mathf.Sign(((VRPaws)col.gameObject.GetComponent(typeof(VRPaws))).thisVel.y) * ((VRPaws)col.gameObject.GetComponent(typeof(VRPaws))).thisVel.magnitude, 0, 0);
			thisRB.AddTorque(torqueAxis, ForceMode.VelocityChange);

        	Debug.Log("Torque added: " + torqueAxis);
    	}
	}
}
