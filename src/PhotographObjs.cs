/*
 * Pauses time at start, then on each left click raycasts up to 10000 units from the main camera
 * and saves a screenshot named after the hit object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



using UnityEngine.UI;



public class PhotographObjs : MonoBehaviour{

	private string lastObj;

	public virtual void Start(){
		Time.timeScale = 0;
	}

	public virtual void Update(){
		if(Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			RaycastHit hit;

			if(Physics.Raycast(ray, out hit, 10000)){
				Application.CaptureScreenshot("Assets/GUI/PhysObjSprites/" + hit.transform.gameObject.name + ".png");
				Debug.Log("Screenshot '" + hit.transform.gameObject.name + ".png' saved at Assets/GUI/PhysObjSprites.");
			}

		}
	}
}
