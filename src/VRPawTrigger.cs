/*
 * Adds feel to a paw's trigger: disabled for 0.5 seconds after Awake, it then rumbles every 0.5
 * seconds while layer 10, 14 or 15 objects stay inside. When the paw enters a layer 11 or 20
 * object faster than speed 1, it rumbles by speed and pushes the object's rigidbody.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;



using UnityEngine.UI;



public class VRPawTrigger : MonoBehaviour{

	public VRPaws pawScript;
	public BoxCollider thisTrigger;

	private float hapticTimer;



	public virtual void Awake(){
		thisTrigger.enabled = false;
		StartCoroutine(ReenableTrigger());

		hapticTimer = 0.5f;			//small amount of time non-volatile object must stay inside trigger to get haptic feedback
	}

	public virtual IEnumerator ReenableTrigger(){
		yield return new WaitForSeconds(0.5f);
		thisTrigger.enabled = true;
	}



	public virtual void OnTriggerStay(Collider col){
		if(col.gameObject.layer == 10 || col.gameObject.layer == 14 || col.gameObject.layer == 15){

			if(hapticTimer > 0){
				hapticTimer -= Time.deltaTime;
			}else{
				SteamVR_Controller.Input((int)pawScript.trackedObj.index).TriggerHapticPulse(750, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);

				hapticTimer = 0.5f;
			}
		}
	}

	public virtual void OnTriggerEnter(Collider col){
		if(col.gameObject.layer == 11 || col.gameObject.layer == 20){
			// Pulse strength grows with speed, e.g. speed 2 gives 360 times 2 plus 1000, which is
			// 1720.
			if(pawScript.thisVel.magnitude > 1f){

				//add haptic rumble
				SteamVR_Controller.Input((int)pawScript.trackedObj.index).TriggerHapticPulse((ushort)(360f * pawScript.thisVel.magnitude + 1000f), Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);


				//add force w/ clamped mass multiplier
				if(col.attachedRigidbody != null){

					if(col.gameObject.layer == 11){
						// Layer 11 bodies are made non-kinematic so the force below can move them.
						col.attachedRigidbody.isKinematic = false;
					}
					

					// The upward part is mass clamped to 0 to 20, e.g. mass 30 adds 20; a
					// SpinnerBall gets 15 times that.
					if(col.CompareTag("SpinnerBall")){
						//extra oomph
						col.attachedRigidbody.AddForce(pawScript.thisVel + 15 * Vector3.up * Mathf.Clamp(col.attachedRigidbody.mass, 0, 20), ForceMode.VelocityChange);

					}else{
						col.attachedRigidbody.AddForce(pawScript.thisVel + Vector3.up * Mathf.Clamp(col.attachedRigidbody.mass, 0, 20), ForceMode.VelocityChange);						
					}	
								
				}
			}
		}
		

	}

}
