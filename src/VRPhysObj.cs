using UnityEngine;
using UnityEngine.SceneManagement;



using UnityEngine.UI;



public class VRPhysObj : MonoBehaviour{

	//type denotes what kind of function it performs when hit
    public VRMenuItem menuItem;
	public VRMainMenu VRMenu;
	public Rigidbody thisRB;


	//check to see if we are on the floor
	public Transform floorTransform;


	//if we travel too far away from the start, count it as a hit
	private Vector3 startPos;
	private float startTimer;


	public virtual void Start(){
		startPos = transform.position;
	}


	/// <summary>
	/// An object knocked more than 3 units from its start counts as hit even without touching the
	/// floor.
	/// </summary>
	public virtual void Update(){
		if(Vector3.Distance(startPos, transform.position) > 3f){
			VRMenu.ObjectHit((int)menuItem);
		}
	}

	public virtual void OnCollisionEnter(Collision collision){
		
		if(collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("PhysObj") || collision.gameObject.layer == 20){
			thisRB.isKinematic = false;
		}

		// A hit counts on landing on the floor, or on another contact within 1 unit of floor
		// height.
		if(!collision.gameObject.CompareTag("Floor")){
			//it's not the floor, and we are too far above it
			if(Mathf.Abs(transform.position.y - floorTransform.position.y) >= 1f){
				return;
			}
		}


		if(VRMenu != null){
			VRMenu.ObjectHit((int)menuItem);
		}
	}
}
